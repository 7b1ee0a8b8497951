/*
 * Keeps the guidance Model in step with a file-manager server. It polls design files, device
 * assignments and devices, replaces the model's collections with what the server returns, and
 * uploads or deletes design files and assignments. Design files travel gzip-compressed, and
 * downloaded ones are unpacked into a per-site cache folder named by file id, then read as
 * projects. Every server call except the raw content download goes through
 * InterruptableRequestAsync, which shares one CancellationTokenSource and discards results if the
 * active site changed mid-request. Changing the site or proxy rebuilds the FileManager and clears
 * the model, so the next polls refill it.
 */
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.IO;
using iFileManager.Client;
using iFileManager.Data;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.MachineGuidance.Exceptions;
using System.IO.Compression;
using System.Threading;
using System.Diagnostics;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class MachineGuidanceClient : IMachineGuidanceClient
    {
        private readonly Root _root;
        private readonly Model _model;
        private readonly IStatusService _statusService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Content type stamped on every upload and used as the filter when listing, so only files
        /// uploaded with it are seen as design files.
        /// </summary>
        private static readonly string _designFileContentType = "application/vnd.valtazo.guidance.tp3";
        /// <summary>
        /// Rebuilt by ConfigureService whenever site settings or the proxy change, and each request
        /// uses whichever instance is current at that moment.
        /// </summary>
        private FileManager fileManagerClient;
        /// <summary>
        /// Shared by every interruptable request, so cancelling it aborts all in-flight work; it is
        /// replaced afterwards so later requests start with an uncancelled token.
        /// </summary>
        private CancellationTokenSource _tokenSource = new CancellationTokenSource();
        /// <summary>
        /// Ids of design files whose download is under way, so overlapping polls don't fetch the
        /// same file twice.
        /// </summary>
        private readonly HashSet<int> _downloading = new HashSet<int>();

        public MachineGuidanceClient(Root root, Model model, IStatusService statusService, IEventAggregator eventAggregator)
        {
            _root = root;
            _model = model;
            _model.SiteSettingsChanged += ServerRoot_SiteSettingsChanged;
            _model.PropertyChanged += ServerRoot_PropertyChanged;
            _statusService = statusService;
            _eventAggregator = eventAggregator;
            // The first client is built from whatever settings the model holds now; without site
            // settings it targets localhost:2003.
            ConfigureService(model);
        }

        private void ServerRoot_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a proxy change needs a new FileManager; other property changes are ignored.
            if (e.PropertyName == "Proxy")
            {
                ConfigureService(_model);
                RefreshData();
            }
        }

        private void ServerRoot_SiteSettingsChanged(object sender, SiteSettingsChangedEventArgs e)
        {
            // An empty OldSite means the first site is being chosen, so nothing from a previous
            // site can be in flight. Otherwise pending requests for the old site are cancelled,
            // and a new source is made so later requests don't start cancelled.
            if (!string.IsNullOrEmpty(e.OldSite))
            {
                _tokenSource.Cancel();
                _tokenSource = new CancellationTokenSource();
            }
            ConfigureService(_model);
            RefreshData();
        }

        /// <summary>
        /// Empties the model so entries from the previous server or site don't linger until the
        /// next polls refill it.
        /// </summary>
        private void RefreshData()
        {
            _model.ClearDesignFiles();
            _model.ClearAssignments();
            _model.ClearDevices();
        }

        private void ConfigureService(Model serverRoot)
        {
            string url = "http://localhost:2003";

            if (serverRoot.SiteSettings != null)
            {
                var host = serverRoot.IsFileServerConfigured ? serverRoot.SiteSettings.FileServerUrl : "localhost";
                var port = serverRoot.SiteSettings.FileServerPort;
                url = $"http://{host}:{port}";
            }

            if (Properties.Settings.Default.UseSystemWebProxy && _model.Proxy != null)
                fileManagerClient = new FileManager(url, _model.Proxy, true);
            else
                fileManagerClient = new FileManager(url, null, true);
        }

        /// <summary>
        /// Runs the request on the thread pool and returns its result only if the token wasn't
        /// cancelled and the active site name is the same before and after. A site switch
        /// mid-request throws, so results for the old site never reach the model.
        /// </summary>
        private async Task<TResult> InterruptableRequestAsync<TResult>(Func<Task<TResult>> requestFunc, CancellationToken token)
        {
            // Captured before awaiting so the check after the request can tell whether the user
            // switched sites meanwhile.
            var _activeSite = Root.Instance.ActiveSite.Name;
            try
            {
                if (token.IsCancellationRequested)
                    token.ThrowIfCancellationRequested();

                var result = await Task.Run(requestFunc, token);

                if (token.IsCancellationRequested)
                    token.ThrowIfCancellationRequested();

                if (_activeSite != Root.Instance.ActiveSite.Name)
                    throw new Exception("Site changed during request, Discarding changes");

                return result;
            }
            catch (OperationCanceledException ex)
            {
                // The current source is disposed and replaced before the cancellation is rethrown
                // to the caller.
                _tokenSource.Dispose();
                _tokenSource = new CancellationTokenSource();
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uploads files one at a time, moving each file's Status from Uploading to Uploaded or
        /// Error. Returns true whenever the loop finishes, even if some files ended in Error, so
        /// callers must check each Status. Any exception stops the loop, is reported, and makes the
        /// method return false.
        /// </summary>
        public async Task<bool> UploadDesignFilesAsync(IEnumerable<DesignFile> designFiles)
        {
            try
            {
                foreach (DesignFile file in designFiles)
                {
                    //Pre-process
                    var fileContent = GetCompressedFileContent(file.FilePath);
                    // Content is compressed before the status changes, so a file that can't be
                    // read throws before being marked Uploading.
                    file.Status = DesignFileStatus.Uploading;
                    var fileUploadRequest = CreateStoreFileRequest(file);

                    //Request
                    var storeResponse = await InterruptableRequestAsync(() => fileManagerClient.SaveNewFileAsync(fileContent, fileUploadRequest), _tokenSource.Token);

                    //Post-process
                    if (storeResponse != null)
                    {
                        if (storeResponse.Status == ActionStatus.Success)
                        {
                            LogSuccess("Guidance project uploaded", new { file.FileName, file.Size, file.Metadata });
                            file.Status = DesignFileStatus.Uploaded;
                        }
                        else
                        {
                            // The server answered but didn't report success; the loop carries on
                            // with the next file.
                            file.Status = DesignFileStatus.Error;
                        }
                    }
                    else
                    {
                        // A null response counts as a failure for this file only.
                        file.Status = DesignFileStatus.Error;
                    }
                }
            }
            catch (Exception ex)
            {
                // ThrowActionException shows a dialog and publishes the error but returns
                // normally, so the cleanup below still runs.
                ThrowActionException("Error uploading Files", ex);

                // Any file not yet Uploaded, including ones already marked Error, is reset to
                // NotUploaded. For example, with three files where the second throws, the first
                // stays Uploaded and the other two become NotUploaded.
                var notUploaded = designFiles.Where(df => df.Status != DesignFileStatus.Uploaded);
                foreach (var file in notUploaded)
                    file.Status = DesignFileStatus.NotUploaded;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The stored name gets a ".gz" suffix, which SanitizeFileName strips when the list is read
        /// back. Size is the length of the file on disk before compression, not of the uploaded
        /// bytes. Line breaks in the user name become spaces. Metadata properties are added only
        /// when the metadata is valid, and ProjectName only when it is non-empty.
        /// </summary>
        private StoreFileRequest CreateStoreFileRequest(DesignFile file)
        {
            var storeFileRequest = new StoreFileRequest
            {
                Name = file.FileName + ".gz",
                Size = File.ReadAllBytes(file.FilePath).Length,
                CreatedBy = Environment.UserName.Replace('\n', ' ').Replace('\r', ' '),
                FileModifiedDate = file.UtcLastModifiedDate,
                ContentType = _designFileContentType
            };

            if (file.Metadata.IsValid)
                file.Metadata.AppendToList(storeFileRequest.Properties);

            if (!string.IsNullOrEmpty(file.ProjectName))
                storeFileRequest.ProjectName = file.ProjectName;

            return storeFileRequest;
        }

        /// <summary>
        /// Gzips the whole file in memory and returns the compressed bytes.
        /// </summary>
        private byte[] GetCompressedFileContent(string filePath)
        {
            byte[] data, fileContent = File.ReadAllBytes(filePath);

            using (var compressedStream = new MemoryStream())
            {
                using (var compressingStream = new GZipStream(compressedStream, System.IO.Compression.CompressionMode.Compress))
                {
                    using (var originalFileStream = new MemoryStream(fileContent))
                    {
                        originalFileStream.CopyTo(compressingStream);
                    }
                }
                // ToArray still works on the disposed MemoryStream, and it must run after the
                // GZipStream is disposed, since disposal flushes the last compressed block and the
                // gzip footer.
                data = compressedStream.ToArray();
            }

            if (data == null)
                throw new FileOperationException("Compression operation failed");

            return data;
        }

        /// <summary>
        /// Polls the server for active files of the design content type and replaces the model's
        /// design files with them. It then makes the local cache match: missing files are
        /// downloaded, their projects are read, and files for ids no longer listed are deleted. Any
        /// failure is published as a warning and rethrown as FileServerConnectionException.
        /// </summary>
        public async Task GetDesignFilesAsync()
        {
            var req = new GetFileInfosRequest
            {
                Status = iFileManager.Data.Status.Active,
                ContentTypeFilterExpression = _designFileContentType
            };
            var files = new List<DesignFile>();
            try
            {
                var response = await InterruptableRequestAsync(() => fileManagerClient.GetFileListAsync(req), _tokenSource.Token);

                // With a null response the list stays empty, so the sync below removes every
                // design file from the model, and pruning then deletes all id-named cache files.
                if (response != null)
                {
                    foreach (var file in response.RequestedFiles)
                    {
                        int id = file.Id;
                        // Strips the ".gz" that uploads add to the stored name.
                        string fileName = SanitizeFileName(file.Name);
                        // Files listed by the server are marked Uploaded.
                        DesignFile designFile = new DesignFile(id, fileName)
                        {
                            Size = file.Size,
                            Metadata = new Tp3Metadata(file.Properties),
                            Owner = file.ChangedBy,
                            Status = DesignFileStatus.Uploaded,
                            ProjectName = file.ProjectName
                        };
                        // Server dates arrive without a kind; they are marked as UTC without
                        // converting the value.
                        if (file.FileModifiedDate != null)
                            designFile.UtcLastModifiedDate = DateTime.SpecifyKind(file.FileModifiedDate.Value, DateTimeKind.Utc);
                        if (file.CreatedDate != null)
                            designFile.UtcCreatedDate = DateTime.SpecifyKind(file.CreatedDate.Value, DateTimeKind.Utc);
                        files.Add(designFile);
                    }
                }

                // The model must be updated before the cache steps, since both download and prune
                // work from _model.DesignFiles.
                SyncDesignFiles(files);

                //folder
                string folder = GenerateCacheFolder();
                // CreateDirectory does nothing if the folder already exists, and it also creates
                // any missing parent folders.
                Directory.CreateDirectory(folder);

                // Make sure the cache has the right files
                await SyncLocalDesignFiles(folder);

                // And remove old files
                PruneFileCache(folder);
            }
            catch (Exception ex)
            {
                ThrowConnectionException("Failure to poll guidance projects", ex);
            }
        }

        /// <summary>
        /// Removes model entries whose Id is absent from the new list, then hands the full list to
        /// the model to update. For example, model ids {1,2,3} and server ids {2,3,4} remove 1 and
        /// pass 2, 3 and 4 on.
        /// </summary>
        private void SyncDesignFiles(List<DesignFile> files)
        {
            var deletedFiles = new List<DesignFile>();
            foreach (var exfile in _model.DesignFiles)
                if (!files.Any(f => f.Id == exfile.Id))
                    deletedFiles.Add(exfile);

            if (deletedFiles.Count > 0)
                _model.RemoveDesignFiles(deletedFiles);
            _model.UpdateDesignFiles(files);
        }

        /// <summary>
        /// Asks the server to delete one file. Returns true whenever no exception occurs, even if
        /// the server didn't report success; only a success is logged. The model isn't changed
        /// here, so the file drops out at the next GetDesignFilesAsync sync.
        /// </summary>
        public async Task<bool> DeleteDesignFileAsync(DesignFile file)
        {
            var request = new DeleteFileRequest
            {
                Id = file.Id,
                DeletedBy = Environment.UserName.Replace('\n', ' ').Replace('\r', ' ')
            };

            try
            {
                var response = await InterruptableRequestAsync(() => fileManagerClient.DeleteFileAsync(request), _tokenSource.Token);

                if (response == ActionStatus.Success)
                    LogSuccess("Guidance project deleted", new { file.FileName, file.Size, file.Metadata });
                return true;
            }
            catch (Exception ex)
            {
                ThrowActionException("Error deleting projects", ex);
                return false;
            }
        }

        /// <summary>
        /// Fetches the stored gzip bytes, unpacks them into path, and returns the number of bytes
        /// written. It calls the FileManager directly, so neither the cancellation token nor the
        /// site-change check applies. A null content response throws FileOperationException.
        /// </summary>
        public async Task<long> DownloadDesignFileContent(int fileId, string path)
        {
            var content = await fileManagerClient.GetFileContentAsync(fileId) ?? throw new FileOperationException($"Design file #{fileId} could not be downloaded");
            using (var forward = new MemoryStream(content))
            using (var source = new GZipStream(forward, CompressionMode.Decompress))
            using (var dest = File.OpenWrite(path))
            {
                source.CopyTo(dest);
                return dest.Length;
            }
        }

        /// <summary>
        /// Reports a completed action as an Information issue with source "iControl"; the payload
        /// is either an anonymous object of file details or a text list.
        /// </summary>
        private void LogSuccess(string message, object payload)
        {
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this,
                message, "iControl", IssueLevel.Information, payload));
        }

        /// <summary>
        /// Drops a trailing ".gz" in any letter case: "road.tp3.gz" becomes "road.tp3" and "A.GZ"
        /// becomes "A". Other names, null and empty come back unchanged.
        /// </summary>
        private static string SanitizeFileName(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName) && Path.GetExtension(fileName).ToLower() == ".gz")
                return fileName.Remove(fileName.Length - 3);
            return fileName;
        }

        /// <summary>
        /// Sends all new file-device links in one request and logs success as lines like "road.tp3
        /// &lt;--&gt; Dozer" joined with a comma and newline. Returns false on a null or
        /// unsuccessful response. The model isn't updated here, so the links appear after the next
        /// GetAssignmentsAsync.
        /// </summary>
        public async Task<bool> UploadAssignmentsAsync(IEnumerable<Assignment> newAssignements)
        {
            var request = new ManageFileDeviceLinkRequest();
            try
            {
                foreach (var assignment in newAssignements)
                    request.Links.Add(new FileDeviceLink
                    {
                        FileId = assignment.File.Id,
                        DeviceId = assignment.Device.Id
                    });

                var response = await InterruptableRequestAsync(() => fileManagerClient.ManageFileDeviceLink(request), _tokenSource.Token);

                if (response != null)
                {
                    if (response.Status == ActionStatus.Success)
                    {
                        LogSuccess("Guidance project(s) assigned to machines", string.Join(",\n", newAssignements.Select(a => $"{a.File.FileName} <--> {a.Device.Name}")));
                        return true;
                    }
                    return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                ThrowActionException("Error setting up assignments", ex);
                return false;
            }
        }

        /// <summary>
        /// Polls assignments between active files and active devices and replaces the model's
        /// assignments. Failures are published as a warning and rethrown as
        /// FileServerConnectionException.
        /// </summary>
        public async Task GetAssignmentsAsync()
        {
            var req = new GetAssignmentsRequest
            {
                FileStatus = iFileManager.Data.Status.Active,
                DeviceStatus = iFileManager.Data.Status.Active
            };
            List<Assignment> assignments = new List<Assignment>();
            try
            {
                var response = await InterruptableRequestAsync(() => fileManagerClient.GetAssignments(req), _tokenSource.Token);

                if (response != null)
                {
                    foreach (var a in response.Assignments)
                    {
                        // This may add devices or design files to the model when an assignment
                        // names ones not seen yet.
                        CreateAndAddAssignments(a, assignments);
                    }
                }

                SyncAssignments(assignments);
            }
            catch (Exception ex)
            {
                ThrowConnectionException("Failure to poll Guidance assignments", ex);
            }
        }

        /// <summary>
        /// An assignment is identified by its file id and device id together. Pairs the server no
        /// longer returns are removed before the new list is handed to the model.
        /// </summary>
        private void SyncAssignments(List<Assignment> assignments)
        {
            var deletedFiles = new List<Assignment>();
            foreach (var exAssignment in _model.Assignments)
                if (!assignments.Any(f => f.File.Id == exAssignment.File.Id &&
                                          f.Device.Id == exAssignment.Device.Id))
                    deletedFiles.Add(exAssignment);

            if (deletedFiles.Count > 0)
                _model.RemoveAssignments(deletedFiles);
            _model.UpdateAssignments(assignments);
        }

        /// <summary>
        /// Status follows the dates: New by default, InProgress when InProgressFrom is set, and
        /// Completed when CompletedOn is set, which wins over InProgress when both are present.
        /// File and device come from the model's GetDesignFileOrAddNew and GetDeviceOrAddNew
        /// lookups.
        /// </summary>
        private void CreateAndAddAssignments(iFileManager.Data.Assignment assignmentDto, IList<Assignment> assignments)
        {
            string fileName = SanitizeFileName(assignmentDto.FileName);
            var device = _model.GetDeviceOrAddNew(assignmentDto.DeviceId, assignmentDto.DeviceName);

            Assignment assignment = new Assignment(_model.GetDesignFileOrAddNew(assignmentDto.FileId, fileName), device)
            {
                FilePercentageTransferred = assignmentDto.FilePercentageDownloaded,
                Status = AssignmentStatus.New,
                UtcLastUpdated = DateTime.SpecifyKind(assignmentDto.AssignmentChangedDate, DateTimeKind.Utc)
            };
            if (assignmentDto.InProgressFrom != null)
            {
                assignment.UtcInProgressFrom = DateTime.SpecifyKind(assignmentDto.InProgressFrom.Value, DateTimeKind.Utc);
                assignment.Status = AssignmentStatus.InProgress;
            }
            if (assignmentDto.CompletedOn != null)
            {
                assignment.UtcCompletedOn = DateTime.SpecifyKind(assignmentDto.CompletedOn.Value, DateTimeKind.Utc);
                assignment.Status = AssignmentStatus.Completed;
            }

            assignments.Add(assignment);
        }

        /// <summary>
        /// Sends every link with DeleteLink set in one request. Only on success does it remove the
        /// assignments from the model right away and log lines like "road.tp3 &lt;-//-&gt; Dozer".
        /// </summary>
        public async Task<bool> DeleteAssignmentsAsync(IEnumerable<Assignment> assignments)
        {
            var request = new ManageFileDeviceLinkRequest();
            try
            {
                foreach (var assignment in assignments)
                    request.Links.Add(new FileDeviceLink
                    {
                        FileId = assignment.File.Id,
                        DeviceId = assignment.Device.Id,
                        DeleteLink = true
                    });

                var response = await InterruptableRequestAsync(() => fileManagerClient.ManageFileDeviceLink(request), _tokenSource.Token);

                if (response != null)
                    if (response.Status == ActionStatus.Success)
                    {
                        _model.RemoveAssignments(assignments);
                        LogSuccess("Guidance project(s) unassigned from machines", string.Join(",\n", assignments.Select(a => $"{a.File.FileName} <-//-> {a.Device.Name}")));
                        return true;
                    }
                    else
                        return false;
                else
                    return false;
            }
            catch (Exception ex)
            {
                ThrowActionException("Error deleting assignments", ex);
                return false;
            }
        }

        /// <summary>
        /// Makes sure every design file in the model has a cached copy and a loaded project. Files
        /// missing on disk are downloaded one by one, with progress shown through the status
        /// service; a failed download is reported there and the loop moves on to the next file.
        /// </summary>
        private async Task SyncLocalDesignFiles(string folder)
        {
            // Make sure the cache is up-to-date with the server
            var listCopy = _model.DesignFiles.ToList();
            // The loop runs over a snapshot because the awaits below let the model's collection
            // change before the loop ends.
            foreach (var designFile in listCopy)
            {
                string path = GenerateCacheFilePath(folder, designFile.Id);

                // Download if doesn't exist
                if (!File.Exists(path))
                {
                    // Add returns false if another poll is already downloading this id, in which
                    // case this pass skips the download.
                    if (_downloading.Add(designFile.Id))
                    {
                        var status = _statusService.PushStatus($"Downloading design file #{designFile.Id}", this);
                        try
                        {
                            long bytes = await DownloadDesignFileContent(designFile.Id, path);
                            status.Finish($"{bytes} bytes downloaded");
                        }
                        catch (Exception ex)
                        {
                            status.Finish("Failed: " + ex.Message);
                        }
                    }
                }
                _downloading.Remove(designFile.Id);

                // Prepare project if we don't have a project already ready
                if (designFile.Project == null)
                {
                    // Read failures, including a missing file after a failed download, are
                    // ignored; if Project is still null, the next poll tries again.
                    try
                    {
                        designFile.ReadTP3(path);
                        // Raised only when ReadTP3 doesn't throw.
                        _model.RaiseDesignFileLoaded(designFile);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Deletes cached files whose name is a number that no longer matches a design file id. For
        /// example, "42.bin" is deleted when no file has Id 42, while a name that isn't a number,
        /// such as "notes.txt", is kept.
        /// </summary>
        private void PruneFileCache(string folder)
        {
            // Delete cached data 
            var cachedFiles = Directory.EnumerateFiles(folder).ToList();
            foreach (var f in cachedFiles)
            {
                int FileId;
                if (int.TryParse(Path.GetFileNameWithoutExtension(f), out FileId) &&
                    !_model.DesignFiles.Any(d => d.Id == FileId))
                {
                    File.Delete(f);
                    System.Diagnostics.Trace.WriteLine("Removing cached guidance data file: " + f);
                }
            }
        }

        /// <summary>
        /// Each site gets its own cache folder, so files of different sites with the same id don't
        /// collide.
        /// </summary>
        private string GenerateCacheFolder()
        {
            //{LocalDataPath}/Cache/MachineGuidance/{SiteName}
            return Path.Combine(_root.LocalDataPath, "Cache", "MachineGuidance", _root.ActiveSite.Name);
        }

        /// <summary>
        /// Cache files are named by id, so id 42 gives "42.bin" in the folder; PruneFileCache
        /// relies on this naming.
        /// </summary>
        private string GenerateCacheFilePath(string folder, int fileId)
        {
            return Path.Combine(folder, $"{fileId}.bin");
        }

        /// <summary>
        /// Polls active devices and replaces the model's device list. Failures are published as a
        /// warning and rethrown as FileServerConnectionException.
        /// </summary>
        public async Task GetDevicesAsync()
        {
            var request = new GetDevicesRequest
            {
                Status = iFileManager.Data.Status.Active
            };
            List<Device> devices = new List<Device>();
            try
            {
                var response = await InterruptableRequestAsync(() => fileManagerClient.GetDevices(request), _tokenSource.Token);

                if (response != null)
                {
                    foreach (var dev in response.Devices)
                    {
                        // A device without an id gets id 0.
                        Device d = new Device(dev.Id.GetValueOrDefault())
                        {
                            Name = dev.Name,
                            LastVisible = dev.LastVisible,
                            DeviceType = dev.DeviceType,
                            CurrentProjectName = dev.CurrentProjectName,
                            CurrentSurfaceName = dev.CurrentProjectSurfaceName,
                        };
                        if (dev.CurrentProjectStartDate.HasValue)
                            d.CurrentProjectStartDate = DateTime.SpecifyKind(dev.CurrentProjectStartDate.Value, DateTimeKind.Utc);
                        // LastVisible, already copied above, is replaced by the same value marked
                        // as UTC.
                        if (dev.LastVisible.HasValue)
                            d.LastVisible = DateTime.SpecifyKind(dev.LastVisible.Value, DateTimeKind.Utc);
                        devices.Add(d);
                    }
                }
                SyncDevices(devices);
            }
            catch (Exception ex)
            {
                ThrowConnectionException("Failure to poll Guidance machines list", ex);
            }
        }

        /// <summary>
        /// Works like SyncDesignFiles, keyed on device Id.
        /// </summary>
        private void SyncDevices(List<Device> devices)
        {
            var deletedDevices = new List<Device>();
            foreach (var exdevice in _model.Devices)
                if (!devices.Any(f => f.Id == exdevice.Id))
                    deletedDevices.Add(exdevice);

            if (deletedDevices.Count > 0)
                _model.RemoveDevices(deletedDevices);
            _model.UpdateDevices(devices);
        }

        /// <summary>
        /// Publishes the failure as a Warning with the original exception attached, then throws a
        /// FileServerConnectionException carrying only its message, so polling callers still see an
        /// error.
        /// </summary>
        private void ThrowConnectionException(string message, Exception caughtException)
        {
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, message, "iControl", IssueLevel.Warning, caughtException));
            throw new FileServerConnectionException(caughtException.Message);
        }

        /// <summary>
        /// Shows a modal error dialog that blocks until dismissed, then publishes an Error issue.
        /// It returns normally, so callers continue to their own return false.
        /// </summary>
        private void ThrowActionException(string message, Exception caughtException)
        {
            System.Windows.MessageBox.Show(message, "File Service Exception", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, message, "iControl", IssueLevel.Error, caughtException));
        }
    }
}
