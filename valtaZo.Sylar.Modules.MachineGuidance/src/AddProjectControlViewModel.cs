/*
 * Collects design files picked in a file dialog or dropped on the view, reads metadata from each
 * one, and sends the error-free files to the guidance client for upload. Paths come in through
 * AcceptFileDrop or the open command and go to AddFilesFromPaths, which rejects paths already
 * listed and names already on the server. AssignMetadata then fills in only the files that still
 * have no metadata. UploadFilesAsync and UploadFile mark files Uploading and hand them to
 * UploadFileListAsync, which asks the client for the design files again and drops files whose
 * status is now Uploaded. AnyFilesToUpload is recomputed from Files and re-announced after each
 * change.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.MachineGuidance
{
    public class AddProjectControlViewModel : NotificationObject
    {
        /// <summary>
        /// Holds the design files already on the server; IsFileInProjects compares new files
        /// against these by file name.
        /// </summary>
        private readonly Model _serverRoot;
        private readonly IMachineGuidanceClient _fileServiceClient;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Shows the open dialog; one instance is reused for every open, and MultiSelect is set
        /// again each time.
        /// </summary>
        private DesignFileImporter _fileImporter;

        public DelegateCommand DesignFileOpenCommand { get; set; }

        /// <summary>
        /// Backing list for Files; being observable, adds and removes reach the bound view at once.
        /// </summary>
        private ObservableCollection<DesignFile> _files = new ObservableCollection<DesignFile>();
        private bool _anyFilesToUpload
        {
            get;
            set;
        }

        public AddProjectControlViewModel(Model serverRoot, IEventAggregator eventAggregator, IMachineGuidanceClient machineGuidanceClient)
        {
            _serverRoot = serverRoot;
            _fileServiceClient = machineGuidanceClient;
            _eventAggregator = eventAggregator;

            _fileImporter = new DesignFileImporter();

            DesignFileOpenCommand = new DelegateCommand(ExecuteDesignFileOpen);
        }

        /// <summary>
        /// AssignMetadata only visits files whose metadata is null, so it must run after
        /// AddFilesFromPaths has added the new entries.
        /// </summary>
        public void AcceptFileDrop(string[] paths)
        {
            AddFilesFromPaths(paths);
            AssignMetadata();
        }

        private void ExecuteDesignFileOpen()
        {
            _fileImporter.MultiSelect = true;
            // Files are added only when DesignFileOpen returns true.
            if (_fileImporter.DesignFileOpen())
            {
                AddFilesFromPaths(_fileImporter.Paths);
                AssignMetadata();
            }
        }

        /// <summary>
        /// Fills metadata only for files that have none yet, so files from an earlier batch are not
        /// read again. Any file with errors, or one whose read threw, sets a single flag, and one
        /// message box is shown after the loop rather than one per file.
        /// </summary>
        void AssignMetadata()
        {
            bool anyoneHasErrors = false;

            foreach (var fileVm in Files.Where(f => f.Metadata == null))
            {
                try
                {
                    // ExtractMetadata may add messages to the file's Errors list; HasErrors is
                    // then folded into the overall flag.
                    fileVm.Metadata = Tp3DataImporter.ExtractMetadata(fileVm.FilePath, fileVm.Errors);

                    anyoneHasErrors |= fileVm.HasErrors;
                }
                catch (Exception ex)
                {
                    fileVm.Errors.Add("Unable to extract metadata");
                    anyoneHasErrors = true;
                    // Placeholder metadata keeps this file from being picked up by later
                    // AssignMetadata calls, which only select files with null metadata.
                    fileVm.Metadata = Tp3Metadata.EmptyMetadata();

                    System.Diagnostics.Trace.TraceError(ex.ToString());

                    _eventAggregator.GetEvent<ReportIssueEvent>().Publish(
                    new ReportIssueEventArgs(this,
                        $"Failed to extract metadata for Design File",
                        "iControl", //moduleName to be elegible for acquisition from operations module
                        IssueLevel.Warning, new Tuple<string, string>(fileVm.FileName, ex.ToString())));
                    // Skips the project-name step below, so ProjectName stays unchanged for a file
                    // whose read failed.
                    continue;
                }

                // ProjectName is taken from the metadata only when the name is non-empty;
                // otherwise it is left as it was.
                if (fileVm.Metadata != null && !string.IsNullOrEmpty(fileVm.Metadata.Name))
                {
                    fileVm.ProjectName = fileVm.Metadata.Name;
                }
            }

            if (anyoneHasErrors)
            {
                MessageBox.Show("At least one file has errors. You will not be able to upload this files. Hover mouse over file icon to see the errors.", "Project file error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Adds each path that is not already in Files (matched by full path) and whose file name
        /// is not among the server's design files. Example: adding C:\a\x.tp3 while the server
        /// holds x.tp3 skips it and shows the duplicates message once after the loop. Adding the
        /// same path twice keeps only the first, with no message.
        /// </summary>
        public void AddFilesFromPaths(string[] paths)
        {
            bool isNotUnique = false;

            foreach (string path in paths)
            {
                if (!IsFileExisting(path))
                {
                    
                    var designFile = new DesignFile(path); 
                    
                    if (!IsFileInProjects(designFile))
                    {
                        _files.Add(designFile);
                    }
                    else
                    {
                        isNotUnique = true; 
                    }
                }
            }

            // Raised even when nothing was added, so the upload button always matches the current
            // list.
            RaisePropertyChanged("AnyFilesToUpload");

            if (isNotUnique)
            {
                MessageBox.Show("At least one file has been omitted because a file with the same name has already been uploaded. Go to Manage Projects to remove or replace previously uploaded project files.", "Project file duplicates", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private bool IsFileInProjects(DesignFile file)
        {
            string filename = file.FileName; 
            // Compares file name only, case-sensitively with ==, so a file with the same name from
            // another folder counts as a duplicate.
            return _serverRoot.DesignFiles.Any(f => f.FileName == filename);
        }

        /// <summary>
        /// Uploads all error-free files in one batch. If any listed file is already Uploading or
        /// Uploaded, the whole call is refused, so a second click while a batch runs only shows a
        /// warning.
        /// </summary>
        public async Task UploadFilesAsync()
        {
            if (Files.Any(f => f.Status == DesignFileStatus.Uploaded || f.Status == DesignFileStatus.Uploading))
            {
                MessageBox.Show("One or more files with the same name are already uploading or uploaded", "Uploading", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Deferred query that is evaluated again by the loop below and by the client; both see
            // the same files as long as HasErrors does not change in between.
            var filteredFileList = Files.Where(f => !f.HasErrors);

            foreach (DesignFile file in filteredFileList) //used for disabling radio buttons in View
            {
                file.Status = DesignFileStatus.Uploading;
            }
            RaisePropertyChanged("AnyFilesToUpload");

            await UploadFileListAsync(filteredFileList);
        }

        /// <summary>
        /// Returns the client's success flag. Re-reading the server list, filtering and notifying
        /// run whether or not the upload succeeded.
        /// </summary>
        private async Task<bool> UploadFileListAsync(IEnumerable<DesignFile> fileList)
        {
            var success = await _fileServiceClient.UploadDesignFilesAsync(fileList);

            await _fileServiceClient.GetDesignFilesAsync();

            // Must follow the upload: only files whose status is Uploaded by this point are
            // removed.
            FilterFileList();

            RaisePropertyChanged("AnyFilesToUpload");
            return success;
        }

        private void FilterFileList()
        {
			// Copied into a list first, because removing from Files while enumerating a query over
			// it would throw.
			List<DesignFile> _uploadedFiles = Files.Where(f => (f.Status == DesignFileStatus.Uploaded)).ToList();

			foreach (DesignFile fileToRemove in _uploadedFiles)
            {
                Files.Remove(fileToRemove);
            }

            _uploadedFiles.Clear();
        }

        /// <summary>
        /// Accepts a drop only if every path is non-null, ends in .tp3 (in any case, via ToLower)
        /// and is not already listed. One bad path rejects the whole drop; an empty array returns
        /// true.
        /// </summary>
        public bool CanDrop(string[] files)
        {
            foreach (string file in files)
            {
                if (file == null)
                    return false;

                if (Path.GetExtension(file).ToLower() != ".tp3")
                    return false;

                if (IsFileExisting(file))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Single-file upload. It marks the file Uploading straight away, without the error and
        /// status checks that UploadFilesAsync makes.
        /// </summary>
        internal async Task<bool> UploadFile(DesignFile designFile)
        {
            designFile.Status = DesignFileStatus.Uploading;
            RaisePropertyChanged("AnyFilesToUpload");

            List<DesignFile> _fileList = new List<DesignFile>() { designFile };
            
            return await UploadFileListAsync(_fileList);
        }

        /// <summary>
        /// The Contains guard skips Remove for a file not in the list; the flag is re-announced
        /// either way.
        /// </summary>
        public void RemoveFile(DesignFile designFile)
        {
            if (Files.Contains(designFile))
                Files.Remove(designFile);

            RaisePropertyChanged("AnyFilesToUpload");
        }

        private bool IsFileExisting(string file)
        {
            return Files.Any(f => f.FilePath == file);
        }

        public ObservableCollection<DesignFile> Files
        { 
            get
            {
                return _files;
            }
        }

        /// <summary>
        /// True when at least one file has no errors and is neither Uploading nor Uploaded; an
        /// empty Files gives false.
        /// </summary>
        public bool AnyFilesToUpload
        {
            //include dependent validation here for enabling / disabling Upload Button
            get
            {
                return Files.Any(f => !f.HasErrors && f.Status != DesignFileStatus.Uploaded && f.Status != DesignFileStatus.Uploading);
            }
        }
    }
}
