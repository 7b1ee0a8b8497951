/*
 * Shows progress while one importer converts the source file into the destination folder, then
 * writes the layer info file there. Loading queues RunImport at background priority. RunImport
 * creates the folder, builds a fresh MapLayerInfo from the file and the importer, lets
 * command-line values override it, and runs the import either synchronously or through the async
 * importer's events. During an async import, _isBusy keeps the window open, so a close request
 * becomes a cancel; the window closes itself once completion arrives.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.SiteMap.Infrastructure;

namespace valtaZo.Sylar.ImportFile
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly ILayerDataImporter _importer;
        /// <summary>
        /// Command-line or dialog settings, used for the paths and as overrides. _info is the
        /// record that actually gets saved.
        /// </summary>
        private readonly MapLayerInfo _commandLineInfo;
        private MapLayerInfo _info;
        /// <summary>
        /// True from the start of an async import until its completion event.
        /// </summary>
        private bool _isBusy;

        public MainWindow(ILayerDataImporter importer, MapLayerInfo commandLineInfo)
        {
            _importer = importer;
            _commandLineInfo = commandLineInfo;

            InitializeComponent();

            _statusTextControl.Text = "Importing map layer content...";
            _sourceFileTextControl.Text = _commandLineInfo.SourcePath;
            _destinationTextControl.Text = commandLineInfo.Folder;

            _progressBar.Minimum = 0.0;
            _progressBar.Maximum = 100.0;

            this.Loaded += MainWindow_Loaded;
            this.Closing += MainWindow_Closing;        
        }

        /// <summary>
        /// Deletes the folder with all its contents. Failures are only traced, never thrown, so
        /// this cleanup cannot replace the outcome already being reported.
        /// </summary>
        private void TryRemoveDestinationFolder()
        {
            try
            {
                Directory.Delete(_commandLineInfo.Folder, true);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to delete destination folder ('{0}'): {1}", _commandLineInfo.Folder, ex);
            }
        }

        private void ExtractMetadata()
        {
            var sourceFileInfo = new FileInfo(_commandLineInfo.SourcePath);
            _info = new MapLayerInfo
            {
                SourcePath = _commandLineInfo.SourcePath,
                Folder = _commandLineInfo.Folder,
                SourceFileCreationTime = sourceFileInfo.CreationTime,
                SourceFileLength = sourceFileInfo.Length,
                SourceFileLastWriteTime = sourceFileInfo.LastWriteTime,
                DateImported = DateTime.Now,
                Index = int.MaxValue       // Use a high index on importing so that this is added at the far side of the list
            };
            // Order matters: the importer fills format, size and box first, then a world file
            // beside the source may adjust that box, and finally explicit command-line values win.
            _importer.ExtractMetadata(_info.SourcePath, _info);

            WorldFileHelper.TryLoadWorldFile(_info.SourcePath, _info.OriginalBitmapWidth, _info.OriginalBitmapHeight, _info.BoundingBox);

            if (_commandLineInfo.BoundingBox != null)
            {
                _info.BoundingBox = _commandLineInfo.BoundingBox;
            }

            // An SRID of 0 or less counts as not given, so the importer's value stays.
            if (_commandLineInfo.Srid > 0)
            {
                _info.Srid = _commandLineInfo.Srid;
            }

            if (_commandLineInfo.ApplyFilter)
            {
                _info.ApplyFilter = true;
            }
        }

        /// <summary>
        /// Calculate size of the files in the directory (in bytes). 
        /// </summary>
        /// <param name="path">Path to be calculated.</param>
        /// <returns>Size of the directory.</returns>
        private static long CalculateDirectorySize(string path)
        {
            // Only files directly in the folder are summed; files in subfolders are not counted.
            var files = Directory.GetFiles(path, "*.*");
            long size = 0;

            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                size += fileInfo.Length;
            }
            return size;
        }
        private void WriteInfoFile()
        {
            // Computed before saving so the saved info includes the total size of the imported
            // files.
            _info.Size = CalculateDirectorySize(_info.Folder);
            
            _info.SaveWithRetry(_info.Folder, 10);
        }

        private void ImportFile(ILayerDataImporter importer)
        {
            // Runs on the UI thread and blocks the window until the importer returns.
            importer.Import(_info.SourcePath, _info.Folder);

            WriteInfoFile();

            _progressBar.Value = 100.0;
        }

        private void AsyncImportFile(IAsyncLayerDataImporter importer)
        {
            _isBusy = true;
            _cancelButton.Visibility = Visibility.Visible;

            // Handlers are attached before the import starts, so no early progress or completion
            // event is missed.
            importer.ImportProgressChanged += _importer_ImportProgressChanged;
            importer.ImportCompleted += _importer_ImportCompleted;
            importer.ImportAsync(_info.SourcePath, _info.Folder, this);
        }

        private void RunImport()
        {
            // Recorded before the folder is created, so the catch blocks below delete only a
            // folder this run made, never one that already existed.
            bool newFolder = !Directory.Exists(_commandLineInfo.Folder);

            try
            {
                if (newFolder)
                {
                    Directory.CreateDirectory(_commandLineInfo.Folder);
                }

                ExtractMetadata();

                _sridTextControl.Text = _info.Srid.ToString();
                _boundingBoxControl.Text = string.Format("Upper left: {0:F1},{1:F1}  Lower right: {2:F1},{3:F1}",
                                                         _info.BoundingBox.UpperLeft.X,
                                                         _info.BoundingBox.UpperLeft.Y,
                                                         _info.BoundingBox.LowerRight.X,
                                                         _info.BoundingBox.LowerRight.Y);

                // Async importers keep the window open until their completion event; synchronous
                // ones close it right after writing the info file.
                if (_importer is IAsyncLayerDataImporter)
                {
                    AsyncImportFile(_importer as IAsyncLayerDataImporter);
                }
                else
                {
                    ImportFile(_importer);
                    Close();
                }
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show(this,
                                "You are not authorized to import '" + _commandLineInfo.SourcePath +
                                "' into '" + Path.GetDirectoryName(_commandLineInfo.Folder) + "'.",
                                "iControl FileImport Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Close();
                // Cleanup runs after Close and only for a folder this run created.
                if (newFolder)
                {
                    TryRemoveDestinationFolder();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                                "Failed to import '" + _commandLineInfo.SourcePath + "': " + ex.Message,
                                "iControl FileImport Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                Close();
                if (newFolder)
                {
                    TryRemoveDestinationFolder();
                }
            }
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferring to background priority lets the window render before the import, which may
            // block, begins.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                RunImport();
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // While an async import runs, closing is refused and turned into a cancel request. The
            // completion handler later clears _isBusy and closes the window for real.
            if (_importer is IAsyncLayerDataImporter && _isBusy)
            {
                e.Cancel = true;

                this.Title = "Cancelling...";
                _statusTextControl.Text = "Cancelling...";

                if (_importer is IAsyncLayerDataImporter)
                {
                    (_importer as IAsyncLayerDataImporter).CancelAsync(this);
                }
            }
        }

        private void _importer_ImportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _progressBar.Value = e.ProgressPercentage;
            this.Title = string.Format("Importing... {0} %", e.ProgressPercentage.ToString());
        }

        private void _importer_ImportCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Every outcome ends by closing the window. An error or cancel removes the destination
            // folder, while success writes the info file.
            if (e.Error != null)
            {
                MessageBox.Show("Failed to import '" + _info.SourcePath + "': " +
                                e.Error.Message, "iControl error");
                TryRemoveDestinationFolder();
            }
            else if (e.Cancelled)
            {
                TryRemoveDestinationFolder();
            }
            else
            {
                WriteInfoFile();
            }

            // Cleared before Close so the Closing handler lets the window go.
            _isBusy = false;
            Close();
        }

        /// <summary>
        /// Goes through the Closing handler, so during an async import this requests a cancel
        /// instead of closing.
        /// </summary>
        private void _cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
