/*
 * Backs the site map configuration window. It exposes the layer service's map layers, tracks the
 * selected layer, offers commands to add, edit, delete and reorder layers, and publishes zoom
 * requests. Adding launches a separate import program and does not touch the list itself. Editing
 * opens EditLayerDialog on the selected layer and saves it after OK. Reordering rewrites layer
 * Index values, saves each changed layer and then reselects the moved one. Each selection change
 * makes the edit, delete and move commands ask CanExecute again, and I/O failures go both to a
 * ReportIssueEvent and to a message box.
 */
namespace valtaZo.Sylar.Modules.SiteMap.Windows
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.ViewModel;
    using Microsoft.Practices.Unity;

    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.SiteMap.Infrastructure;

    internal class SiteMapConfigurationViewModel : NotificationObject
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILayerService _layerService;
        private readonly ICoordinateTransformService _coordinateTransformService;
        private readonly IUnityContainer _container;

        private MapLayerInfo _selectedLayer;
        private Window _parentWindow;

        public SiteMapConfigurationViewModel(IEventAggregator eventAggregator, ILayerService layerService, ICoordinateTransformService coordinateTransforService, IUnityContainer container)
        {
            _eventAggregator = eventAggregator;
            _layerService = layerService;
            _coordinateTransformService = coordinateTransforService;
            _container = container;

            AddLayerCommand = new DelegateCommand(ExecuteAddLayer);
            EditLayerCommand = new DelegateCommand(ExecuteEditLayer, CanExecuteEditLayer);
            DeleteLayerCommand = new DelegateCommand(ExecuteDeleteLayer, CanExecuteDeleteLayer);
            DeleteAllLayersCommand = new DelegateCommand(ExecuteDeleteAllLayers);

            MoveLayerUpCommand = new DelegateCommand(ExecuteMoveLayerUp, CanExecuteMovelLayerUp);
            MoveLayerDownCommand = new DelegateCommand(ExecuteMoveLayerDown, CanExecuteMovelLayerDown);
        }

        public DelegateCommand AddLayerCommand { get; private set; }

        private void ExecuteAddLayer()
        {
            TryLaunchImportFile();
        }

        /// <summary>
        /// Runs ImportFile.exe from the application base directory with the quoted maps folder,
        /// then -s and the active site's base SRID; for folder C:\Maps and SRID 4326 the arguments
        /// are "C:\Maps" -s 4326. The process is not waited on. Disposing the Process object only
        /// releases its handle, so the import keeps running on its own.
        /// </summary>
        private void TryLaunchImportFile()
        {
            try
            {
                var processInfo = new ProcessStartInfo()
                {
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    FileName = "ImportFile.exe",
                    Arguments = string.Format("\"{0}\" -s {1}", MapsFolder, Root.Instance.ActiveSite.Srs.BaseSrs.Srid)
                };
                using (var process = new Process() { StartInfo = processInfo })
                {
                    process.Start();
                }
            }
            catch (Exception x)
            {
                // Covers both building the arguments and starting the program, for example when
                // the executable is missing.
                MessageBox.Show("Failed to import file: " + x.Message, "iControl Error");
            }
        }

        public DelegateCommand EditLayerCommand { get; private set; }

        /// <summary>
        /// The dialog edits _selectedLayer in place through its bindings, so the save after OK
        /// writes whatever the user changed. Spatial reference systems are ordered by BaseName for
        /// the dialog's combo box.
        /// </summary>
        private void ExecuteEditLayer()
        {
            var srses = _coordinateTransformService.GetSpatialReferenceSystems().OrderBy(srs => srs.BaseName);
            var dialog = new EditLayerDialog(_selectedLayer, srses, ParentWindow);
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    _selectedLayer.SaveWithRetry(_selectedLayer.Folder, 10);
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("You are not authorized to edit this layer.", "iControl Error");
                }
            }
        }

        private bool CanExecuteEditLayer()
        {
            return _selectedLayer != null;
        }

        public DelegateCommand DeleteLayerCommand { get; private set; }

        private void ExecuteDeleteLayer()
        {
            try
            {
                DeleteLayer(_selectedLayer);
            }
            catch (IOException x)
            {
                ReportIOException("Failed to delete layer", x);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("You are not authorized to delete layer from " + _selectedLayer.Folder, "iControl Error");
            }
        }

        private bool CanExecuteDeleteLayer()
        {
            return _selectedLayer != null;
        }

        public DelegateCommand DeleteAllLayersCommand { get; private set; }

        private void ExecuteDeleteAllLayers()
        {
            try
            {
                // Takes a snapshot with ToArray because DeleteLayer removes items from Layers, and
                // changing an ObservableCollection during enumeration throws. A failure stops the
                // loop, so layers after the failing one remain.
                foreach (var item in Layers.ToArray())
                {
                    DeleteLayer(item);
                }
            }
            catch (IOException x)
            {
                ReportIOException("Failed to delete layers", x);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("You are not authorized to delete layers.", "iControl Error");
            }
        }

        public DelegateCommand MoveLayerUpCommand { get; private set; }

        private void ExecuteMoveLayerUp()
        {
            try
            {
                // A negative delta moves the layer toward index 0.
                MoveSelectedLayer(-1);
            }
            catch (IOException x)
            {
                ReportIOException("Failed to move selected layer up", x);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("You are not authorized to perform this operation.", "iControl Error");
            }
        }

        private bool CanExecuteMovelLayerUp()
        {
            // IndexOf returns -1 for a layer not in the list, so the > 0 test excludes that case
            // as well as the top layer.
            return (_selectedLayer != null && _layerService.MapLayers.IndexOf(_selectedLayer) > 0);
        }

        public DelegateCommand MoveLayerDownCommand { get; private set; }

        private void ExecuteMoveLayerDown()
        {
            try
            {
                MoveSelectedLayer(1);
            }
            catch (IOException x)
            {
                ReportIOException("Failed to move selected layer down", x);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("You are not authorized to perform this operation.", "iControl Error");
            }
        }

        protected virtual void OnSelectedLayerChanged()
        {
            // By this point _selectedLayer already holds the new value, which each CanExecute
            // below reads.
            RaisePropertyChanged("SelectedLayer");

            EditLayerCommand.RaiseCanExecuteChanged();
            DeleteLayerCommand.RaiseCanExecuteChanged();
            MoveLayerDownCommand.RaiseCanExecuteChanged();
            MoveLayerUpCommand.RaiseCanExecuteChanged();
        }

        private bool CanExecuteMovelLayerDown()
        {
            // With three layers, index 0 or 1 passes and index 2 fails, because 2 < 3 - 1 is
            // false. A layer not in the list (-1) fails the middle check, so a layer after the
            // selected one exists.
            return (_selectedLayer != null && _layerService.MapLayers.IndexOf(_selectedLayer) >= 0 &&
                _layerService.MapLayers.IndexOf(_selectedLayer) < _layerService.MapLayers.Count - 1);
        }

        public ObservableCollection<MapLayerInfo> Layers
        {
            get { return _layerService.MapLayers; }
        }

        public MapLayerInfo SelectedLayer
        {
            get { return _selectedLayer; }
            set
            {
                if (value != _selectedLayer)
                {
                    _selectedLayer = value;
                    OnSelectedLayerChanged();
                }
            }
        }

        public string MapsFolder
        {
            get { return _layerService.MapsFolder; }
        }

        public Window ParentWindow
        {
            get { return _parentWindow; }
            set
            {
                if (value != _parentWindow)
                {
                    _parentWindow = value;
                    RaisePropertyChanged("ParentWindow");
                }
            }
        }

        public void ZoomToBoundingBox(MapLayerInfo info)
        {
            // The layer's SRID is resolved to a spatial reference system and sent with its
            // bounding box, so subscribers know which coordinate system the box uses.
            var srs = _coordinateTransformService.GetSpatialReferenceSystem(info.Srid);

            _eventAggregator.GetEvent<ZoomToBoundingBoxEvent>().Publish(new ZoomToBoundingBoxEventArgs
            {
                Sender = this,
                BoundingBox = info.BoundingBox,
                Srs = srs
            });
        }

        private void DeleteLayer(MapLayerInfo info)
        {
            // The info file is deleted synchronously, so a failure there reaches the caller and
            // the layer stays listed. The folder is removed on a pool thread with its errors
            // ignored, so the folder can remain on disk after the layer has left the list.
            var infoXmlPath = Path.Combine(info.Folder, MapLayerInfo.FileName);
            if (File.Exists(infoXmlPath))
            {
                File.Delete(infoXmlPath);

                Layers.Remove(info);

                var folder = info.Folder;
                Task.Run(() =>
                {
                    try
                    {
                        Directory.Delete(folder, true);
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                });
            }
            else
            {
                // We could not find the info.xml file.
                Layers.Remove(info);
            }
        }

        /// <summary>
        /// Expects the selected layer to have a neighbour at index + positionDelta, which is
        /// exactly what the move commands' CanExecute checks test. An out-of-range neighbour makes
        /// the indexer throw ArgumentOutOfRangeException.
        /// </summary>
        private void MoveSelectedLayer(int positionDelta)
        {
            var selectedLayerFolder = _selectedLayer.Folder;
            var index = _layerService.MapLayers.IndexOf(_selectedLayer);
            var selectedLayer = _layerService.MapLayers[index];
            var otherLayer = _layerService.MapLayers[index + positionDelta];
            // Layers still at their import index (int.MaxValue) first take their list positions, so the swap moves no other layer.
            foreach (var layer in _layerService.MapLayers.Where(l => l.Index != _layerService.MapLayers.IndexOf(l)).ToList())
            {
                // Example: A has Index 0 at position 0, and B and C have int.MaxValue at positions
                // 1 and 2. Moving C up sets and saves B.Index = 1 and C.Index = 2; the swap below
                // then gives C 1 and B 2.
                layer.Index = _layerService.MapLayers.IndexOf(layer);
                layer.SaveWithRetry(layer.Folder, 10);
            }
            // The two layers trade Index values and are saved again, even if normalization just
            // saved them, because their Index has changed once more.
            selectedLayer.Index = index + positionDelta;
            otherLayer.Index = index;

            selectedLayer.SaveWithRetry(selectedLayer.Folder, 10);
            otherLayer.SaveWithRetry(otherLayer.Folder, 10);

            // Reselection is queued on the dispatcher so it runs after the current work. It looks
            // the layer up by its folder captured before the move, so it still finds it if the
            // collection holds a different object for that folder by then; if none is found, the
            // selection is cleared.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SelectedLayer = _layerService.MapLayers.FirstOrDefault(l => l.Folder == selectedLayerFolder);
            }));
        }

        private void ReportIOException(string message, IOException ex)
        {
            // The issue report gets the full exception text including the stack trace, while the
            // message box shows only the message.
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, message + ":" + ex.Message, "iControl", IssueLevel.Error, ex.ToString()));
            MessageBox.Show(message + ": " + ex.Message, "iControl Error");
        }
    }
}
