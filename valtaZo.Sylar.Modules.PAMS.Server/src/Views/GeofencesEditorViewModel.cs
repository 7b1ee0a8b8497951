/*
 * A tree-editing view model for geofences built on TreeEditorViewModelBase over the master-data
 * geofence collection, with editing gated by the EditGeofences access code. Besides the tree, it
 * keeps a flat list of geofence entities in preorder and hands it to the map overlay presenter.
 * That list is refilled in CopyEntities and kept in step by item add and delete and by import. The
 * model owns a separate Map in World Mercator and zooms it by converting boxes from the active
 * site's SRS to that SRS's base SRS. The overlay presenter is only assigned in ViewLoaded, so
 * edit-mode and show-disabled changes rely on the view having loaded first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Microsoft.Win32;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    class GeofencesEditorViewModel : TreeEditorViewModelBase<Geofence>
    {
        #region Private fields

        private readonly ICoordinateTransformService _coordinateTransformService;
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly IStatusService _statusService;
        /// <summary>
        /// Backing field for GeofenceEditMode; assign through the property so the presenter and
        /// bindings are told of changes.
        /// </summary>
        private          GeofenceEditMode _geofenceEditMode;
        private readonly Map _map;
        /// <summary>
        /// This single instance is what ViewLoaded passes to the overlay presenter; it is cleared
        /// and refilled in place, never replaced.
        /// </summary>
        private readonly ObservableCollection<Geofence> _geofences = new ObservableCollection<Geofence>();
        private readonly Root _root;
        private readonly ServerRoot _serverRoot;

        /// <summary>
        /// Null until ViewLoaded assigns it.
        /// </summary>
        public  GeofencesEditorMapOverlayPresenter _mapOverlayPresenter;
        public  CoordinatesMapOverlayViewModel _coordinatesMapOverlayViewModel;

        #endregion

        #region Construction

        public GeofencesEditorViewModel(
            ICoordinateTransformService coordinateTransformService,
            IStatusService statusService,
            IEventAggregator eventAggregator,
            IUnityContainer container,
            IRegionManager regionManager,
            IDataService dataService,
            Root root,
            ServerRoot serverRoot)
            : base(
                eventAggregator,
                dataService,
                serverRoot,
                serverRoot.MasterData.Geofences,
                AccessCode.EditGeofences,
                true)
        {
            _coordinateTransformService = coordinateTransformService;
            _container                  = container;
            _regionManager              = regionManager;
            _statusService              = statusService;
            // The editor map is separate from the main map and uses the World Mercator SRS.
            _map                        = new Map { Srs = _coordinateTransformService.WorldMercator };
            _coordinatesMapOverlayViewModel = new CoordinatesMapOverlayViewModel(
                root, container, coordinateTransformService);

            _root                = root;
            _serverRoot          = serverRoot;
            ImportGeofencesCommand = new DelegateCommand<Window>(ExecuteImportGeofences);
            EditMaterialsCommand   = new DelegateCommand<Window>(ExecuteEditMaterials);
            EditLoadersCommand     = new DelegateCommand<Window>(ExecuteEditLoaders);
            
            // Delivered on the UI thread because the handler sets a bound property and calls into
            // the presenter.
            eventAggregator.GetEvent<SetGeofenceEditModeEvent>().Subscribe(HandleSetGeofenceEditMode, ThreadOption.UIThread);
        }

        /// <summary>
        /// Runs after the base copy so the flat list mirrors the tree held in _rootCollection;
        /// preorder puts each parent before its children.
        /// </summary>
        protected override void CopyEntities()
        {
            base.CopyEntities();
            _geofences.Clear();
            foreach (var geofence in from vm in _rootCollection.PreorderTraversal()
                                     select vm.Entity)
            {
                _geofences.Add(geofence);
            }
        }

        /// <summary>
        /// Prefers the active site's bounding box. Otherwise it unions the boxes of the geofences
        /// shown under the current ShowDisabledEntities setting.
        /// </summary>
        public void Home()
        {
            if (_root.ActiveSite.HasBoundingBox)
            {
                TryZoomToBoundingBox(_root.ActiveSite.BoundingBox);
            }
            else
            {
                var bb = new BoundingBox();

                bb
                    .Union(
                        (from vm in _rootCollection.PreorderTraversal() where ShowDisabledEntities || vm.Entity.IsEnabled select vm.Entity)
                            .Where(g => g.Vertices != null && g.Vertices.Length > 0)
                            .Select(g => g.GetBoundingBox()));

                TryZoomToBoundingBox(bb);
            }
        }
        
        #endregion
        
        /// <summary>
        /// Hidden keeps each view's layout space while making it invisible; only views that are
        /// UIElements are touched.
        /// </summary>
        private void HideAllOverlaysInRegion(IRegionManager regionManager, string regionName)
        {
            foreach (var view in regionManager.Regions[regionName].Views.OfType<UIElement>())
            {
                view.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Lets the user pick a file, imports it through the matching IGeofenceImporter, and
        /// resolves name clashes with enabled existing geofences. It then adds the enabled results
        /// to both the tree and the flat list and zooms to them.
        /// </summary>
        private void ExecuteImportGeofences(Window ownerWindow)
        {
            try
            {
                var geofenceImporters = _container.ResolveAll<IGeofenceImporter>();

                var filterBuilder = new System.Text.StringBuilder();

                // Each importer adds a "Type(pattern)|pattern" pair, separated by '|'; for
                // example, importers A with *.x and B with *.y give "A(*.x)|*.x|B(*.y)|*.y".
                foreach (var importer in geofenceImporters)
                {
                    filterBuilder.Append(importer.FileType);
                    filterBuilder.Append('(');
                    filterBuilder.Append(importer.Filter);
                    filterBuilder.Append(")|");
                    filterBuilder.Append(importer.Filter);
                    if (importer != geofenceImporters.Last())
                    {
                        filterBuilder.Append('|');
                    }
                }

                // Strips a trailing separator, which the dialog's filter syntax would not accept.
                if (filterBuilder.Length > 0 && filterBuilder[filterBuilder.Length - 1] == '|')
                {
                    filterBuilder.Remove(filterBuilder.Length - 1, 1);
                }

                var dlg = new OpenFileDialog
                    {
                        Filter          = filterBuilder.ToString(),
                        CheckFileExists = true,
                        Multiselect     = false
                    };

                if (dlg.ShowDialog() == true)
                {
                    var fileName = dlg.FileName;
                    // FilterIndex is 1-based, so the importer is chosen by the position of the
                    // filter the user picked, not by the file's extension.
                    var geofences = geofenceImporters.ElementAt(dlg.FilterIndex - 1).Import(fileName);
                    if (geofences != null)
                    {
                        // Disposing the status at the end of the using block pops it and its wait
                        // cursor, including on the early return.
                        using (var status = _statusService.PushStatus("Importing geofences from '" + fileName + "'", Cursors.Wait))
                        {
                            // Conflicts are counted against the items _rootCollection enumerates
                            // directly, and only against enabled ones with the same Name.
                            var vm = new ResolveConflictsViewModel
                                {
                                    NumberOfConflicts = geofences
                                        .Where(g => _rootCollection.Any(vm2 => vm2.Entity.IsEnabled && vm2.Entity.Name == g.Name))
                                        .Count(),

                                    EntityName = "geofence"
                                };

                            var removedGeofences = new List<TreeStructuredEntityViewModel<Geofence>>();
                            foreach (var g in geofences)
                            {
                                // Every imported geofence starts enabled and changed; the conflict
                                // choices below may turn IsEnabled off.
                                g.IsEnabled = true;
                                g.IsChanged = true;

                                // An imported geofence can match several existing ones; for
                                // example, two enabled geofences with its name produce two prompts
                                // unless ApplyToAll is set.
                                foreach (var vm2 in _rootCollection.Where(vm3 => vm3.Entity.IsEnabled && vm3.Entity.Name == g.Name))
                                {
                                    // Once ApplyToAll is chosen, the remaining conflicts reuse the
                                    // last answers without showing the dialog.
                                    if (!vm.ApplyToAll)
                                    {
                                        vm.NewEntity = g;
                                        vm.OldEntity = vm2.Entity;
                                        
                                        // Cancelling returns before any change to the tree or the
                                        // flat list, so nothing is imported.
                                        if (new ResolveConflictsWindow(vm) { Owner = ownerWindow }.ShowDialog() != true)
                                        {
                                            status.Finish("Canceled");
                                            return;
                                        }

                                        vm.NumberOfConflicts--;
                                    }

                                    var addNew = vm.AddNew;
                                    var disableOld = vm.DisableOld;
                                    var copyAttributes = vm.CopyAttributes;

                                    // A geofence with AddNew off is left out at the geofencesToAdd
                                    // step; once disabled by any match, it stays disabled.
                                    if (!addNew)
                                    {
                                        g.IsEnabled = false;
                                    }

                                    // Disabling is deferred until after the loop, so later
                                    // imported geofences with the same name still see the old one
                                    // as enabled and are asked about it too.
                                    if (disableOld)
                                    {
                                        removedGeofences.Add(vm2);
                                    }

                                    if (copyAttributes)
                                    {
                                        g.Code      = vm2.Entity.Code;
                                        g.Loaders   = vm2.Entity.Loaders;
                                        g.Materials = vm2.Entity.Materials;
                                    }
                                }
                            }

                            foreach (var vm2 in removedGeofences)
                            {
                                RecursivelyDisableEntities(vm2);
                            }

                            // This is a lazy query, re-run for each use below; the results stay
                            // the same because IsEnabled is no longer changed.
                            var geofencesToAdd = geofences.Where(g => g.IsEnabled);
                            foreach (var g in geofencesToAdd)
                            {
                                _geofences.Add(g);
                            }

                            // New tree nodes are built from the added geofences and appended, and
                            // Roots.Refresh updates the view of the roots.
                            foreach (var vm2 in TreeStructuredEntityViewModel<Geofence>.BuildTrees(geofencesToAdd))
                            {
                                _rootCollection.Add(vm2);
                            }

                            Roots.Refresh();

                            var bb = new BoundingBox();
                            bb.Union(geofencesToAdd.Select(g => g.GetBoundingBox()));
                            TryZoomToBoundingBox(bb);

                            // For example, 5 read with 2 dropped gives "Read 5 geofences, 3 was
                            // added".
                            status.AdditionalInfo = string.Format(
                                "Read {0} geofences, {1} was added", geofences.Count(), geofencesToAdd.Count());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from an importer, ends up here after the using block
                // has disposed the status.
                MessageBox.Show(ex.Message, @"iControl Error");
            }
        }
        
        /// <summary>
        /// Only an initialized box moves the map. The box is converted from the active site's SRS
        /// to its base SRS, and the map zooms with relative margins of 0.1 on each side.
        /// </summary>
        private void TryZoomToBoundingBox(BoundingBox boundingBox)
        {
            if (boundingBox.IsInitialized)
            {
                var projectedSrs = _root.ActiveSite.Srs.BaseSrs;
                _map.ZoomToBoundingBox(
                            _coordinateTransformService.Convert(
                                boundingBox,
                                _root.ActiveSite.Srs,
                                projectedSrs),
                            projectedSrs,
                            BoundingBoxMarginType.Relative,
                            0.1,
                            0.1,
                            1d);
            }
        }

        /// <summary>
        /// Builds fresh material trees from master data, then marks and expands the entries already
        /// on the selected geofence. Materials still marked after the dialog are stored on that
        /// geofence. Needs a selected item; otherwise the exception is shown in a message box.
        /// </summary>
        private void ExecuteEditMaterials(Window ownerWindow)
        {
            try
            {
                var materialsVm = TreeStructuredEntityViewModel<Material>.BuildTrees(_serverRoot.MasterData.Materials);
                foreach (var vm in materialsVm.PreorderTraversal())
                {
                    var isSelected = _selectedItem.Entity.Materials.Any(m => vm.Entity.Id == m.Id);
                    // IsSelected lives on the master-data entity itself, so the marks persist on
                    // those shared objects.
                    vm.Entity.IsSelected = vm.IsExpanded = isSelected;
                }

                var dlg = new TreeSelectorWindow
                    {
                        DataContext = materialsVm,
                        Owner = ownerWindow,
                        Title = "Select materials",
                    };
                
                var res = dlg.ShowDialog();

                // A null dialog result counts as acceptance; only an explicit false cancels.
                if (res ?? true)
                {
                    var materials = (from vm in materialsVm.PreorderTraversal() select vm.Entity)
                        .Where(ent => ent.IsSelected)
                        .ToArray();
                    _selectedItem.Entity.Materials = materials;
                    // Only Yes copies the choice to descendants; No and Cancel both leave them as
                    // they are. Every descendant gets the same array instance.
                    if (_selectedItem.Children.Any() &&
                        MessageBox.Show(
                            @"Set selected materials on all child geofences?", "Select materials", MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes)
                    {
                        foreach (var vm in _selectedItem.Children.PreorderTraversal())
                        {
                            vm.Entity.Materials = materials;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
            }
        }
        
        private void ExecuteEditLoaders(Window ownerWindow)
        {
            try
            {
                // This lazy query of enabled devices whose type is in LoaderDeviceTypes is run
                // three times: for pre-marking, by the dialog, and for reading the result. The
                // marks carry over because they are stored on the device entities.
                var loaders = _serverRoot.MasterData.Devices
                    .Where(d => d.IsEnabled)
                    .Where(d => PamsServerConstants.LoaderDeviceTypes.Any(t => (int)t == d.DeviceType.Type))
                    ;
                using (var enu = loaders.GetEnumerator())
                {
                    while (enu.MoveNext())
                    {
                        var ent = enu.Current;
                        ent.IsSelected = _selectedItem.Entity.Loaders.Any(d => ent.Id == d.Id);
                    }
                }

                var dlg = new ListSelectorWindow
                    {
                        DataContext = loaders,
                        Owner = ownerWindow,
                        Title = "Select loaders",
                    };
                
                var res = dlg.ShowDialog();

                if (res ?? true)
                {
                    var loaders2 = loaders
                        .Where(ent => ent.IsSelected)
                        .ToArray();
                    _selectedItem.Entity.Loaders = loaders2;
                    if (_selectedItem.Children.Any() &&
                        MessageBox.Show(
                            @"Set selected loaders on all child geofences?", "Select loaders", MessageBoxButton.YesNoCancel) == MessageBoxResult.Yes)
                    {
                        foreach (var vm in _selectedItem.Children.PreorderTraversal())
                        {
                            vm.Entity.Loaders = loaders2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, PamsServerConstants.MasterDataEditorWindowHeader);
            }
        }
        #region Event handling methods

        /// <summary>
        /// Routes through the property, so a mode equal to the current one is ignored.
        /// </summary>
        private void HandleSetGeofenceEditMode(SetGeofenceEditModeEventArgs e)
        {
            GeofenceEditMode = e.EditMode;
        }

        /// <summary>
        /// Keeps the flat list in step with the tree before the base class handles the addition.
        /// </summary>
        protected override void OnItemAdded(TreeStructuredEntityViewModel<Geofence> item)
        {
            _geofences.Add(item.Entity);
            
            base.OnItemAdded(item);
        }

        protected override void OnItemDeleted(TreeStructuredEntityViewModel<Geofence> item)
        {
            _geofences.Remove(item.Entity);

            base.OnItemDeleted(item);
        }

        /// <summary>
        /// No selection, or a geofence with a non-zero Id, gives Select. A geofence with Id 0 and
        /// no vertices gives AddVertex, and one with Id 0 that has vertices gives SelectMove.
        /// </summary>
        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();

            if (_selectedItem == null || _selectedItem.Entity.Id != 0)
            {
                GeofenceEditMode = GeofenceEditMode.Select;
            }
            else if (_selectedItem.Entity.Id == 0 && _selectedItem.Entity.Vertices.Length == 0)
            {
                GeofenceEditMode = GeofenceEditMode.AddVertex;
            }
            else
            {
                GeofenceEditMode = GeofenceEditMode.SelectMove;
            }
        }
        
        /// <summary>
        /// Activating a geofence that has vertices zooms the map to it.
        /// </summary>
        public override void OnItemActivated(object item)
        {
            base.OnItemActivated(item);

            var vm = item as TreeStructuredEntityViewModel<Geofence>;
            if (vm != null)
            {
                var g = vm.Entity;
                if (g != null && g.Vertices.Length > 0)
                {
                    TryZoomToBoundingBox(g.GetBoundingBox());
                }
            }
        }

        protected override void OnShowDisabledEntitiesChanged()
        {
            base.OnShowDisabledEntitiesChanged();
            _mapOverlayPresenter.SetShowDisabledEntities(ShowDisabledEntities);
        }

        protected virtual void OnGeofenceEditModeChanged(GeofenceEditMode geofenceEditMode)
        {
            _mapOverlayPresenter.SetGeofenceEditMode(geofenceEditMode);
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Converts the entity with GeofenceTranslator for the base class.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(Geofence entity)
        {
            return GeofenceTranslator.ToDTO(entity);
        }

        #endregion

        #region View-related methods

        /// <summary>
        /// The presenter is stored first because the calls below and the base ViewLoaded can reach
        /// it. The editor map copies the main map's yaw, and the coordinates overlay is bound to
        /// that map. The presenter is reset to Select mode without disabled entities and given the
        /// flat list. Home then frames the map.
        /// </summary>
        public void ViewLoaded(Window window, GeofencesEditorMapOverlayPresenter mapOverlayPresenter)
        {
            _mapOverlayPresenter = mapOverlayPresenter;
            
            _map.Yaw = _root.MainMap.Yaw;
            ((MapContextViewModel)_coordinatesMapOverlayViewModel).ViewLoaded(_map);

            base.ViewLoaded(window);

            _mapOverlayPresenter.SetShowDisabledEntities(false);
            _mapOverlayPresenter.SetGeofenceEditMode(GeofenceEditMode.Select);
            _mapOverlayPresenter.SetGeofences(_geofences);
            
            Home();
        }

        public override void ViewUnloaded()
        {
            ((MapContextViewModel)_coordinatesMapOverlayViewModel).ViewUnloaded();
            base.ViewUnloaded();
        }

        #endregion

        #region Public properties

        public DelegateCommand<Window> ImportGeofencesCommand { get; private set; }
        public DelegateCommand<Window> EditMaterialsCommand   { get; private set; }
        public DelegateCommand<Window> EditLoadersCommand { get; private set; }

        /// <summary>
        /// Acts only on a real change; the presenter is updated before PropertyChanged is raised.
        /// </summary>
        public GeofenceEditMode GeofenceEditMode
        {
            get { return _geofenceEditMode; }
            set
            {
                if (value != _geofenceEditMode)
                {
                    _geofenceEditMode = value;
                    OnGeofenceEditModeChanged(value);
                    RaisePropertyChanged("GeofenceEditMode");
                }
            }
        }

        public Map Map
        {
            get { return _map; }
        }

        public CoordinatesMapOverlayViewModel CoordinatesMapOverlayViewModel
        {
            get { return _coordinatesMapOverlayViewModel; }
        }

        public Root Root
        {
            get { return _root; }
        }
        #endregion
    }
}
