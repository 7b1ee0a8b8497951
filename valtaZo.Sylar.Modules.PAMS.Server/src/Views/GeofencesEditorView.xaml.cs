/*
 * A WPF view for editing geofences, which gets its view model through Unity property injection
 * into DataContext. On the first Loaded event it copies the main map's view state into the editor
 * map. It then fills the map region with a base map view and the overlay presenter's view, and
 * adds Import entries when editing is allowed. Every Loaded event then hands the parent window and
 * the presenter to the model. The Home key recenters through the model, and a mouse click requests
 * focus so later key presses reach this control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for GeofencesEditorView.xaml
    /// </summary>
    partial class GeofencesEditorView : UserControl, IProvideHeader
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly GeofencesEditorMapOverlayPresenter _geofencesEditorMapOverlayPresenter;

        /// <summary>
        /// Guards the one-time setup, since Loaded can fire again whenever the control re-enters
        /// the visual tree; repeating that setup would add the region views and Import entries a
        /// second time.
        /// </summary>
        private bool _isLoadedOnce = false;
        
        public GeofencesEditorView(
            IUnityContainer container, IRegionManager regionManager, GeofencesEditorMapOverlayPresenter geofencesEditorMapOverlayPresenter)
        {
            _container  = container;
            _regionManager = regionManager;
            _geofencesEditorMapOverlayPresenter = geofencesEditorMapOverlayPresenter;
            InitializeComponent();
            
            Loaded += GeofencesEditorView_Loaded;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Setting Handled before calling base keeps handlers that honour Handled from reacting
            // to Home again.
            if (!e.Handled && e.Key == Key.Home)
            {
                Model.Home();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            Focus();
        }

        private void GeofencesEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isLoadedOnce)
            {
                _isLoadedOnce = true;
                
                Model.Map.SetViewState(
                    Root.Instance.MainMap.ViewState.LookAt,
                    Root.Instance.MainMap.ViewSize.Height,
                    Root.Instance.MainMap.Srs);
                var mapRegion = _regionManager.Regions["GeofencesEditorMapRegion"];
                // The third argument asks Prism to give the base map view its own scoped region
                // manager.
                mapRegion.Add(new MapBaseView(), null, true);
                mapRegion.Add(_geofencesEditorMapOverlayPresenter.View);

                if (Model.CanAccessEdit)
                {
                    // The parent window is passed as the command parameter so the import dialogs
                    // get an owner.
                    _editorControl.ListToolBar.Items.Add(new Button { Content = "Import", Command = Model.ImportGeofencesCommand, CommandParameter = this.GetParentWindow() });
                    _editorControl.ListContextMenu.Items.Add(new MenuItem { Header = "Import", Command = Model.ImportGeofencesCommand, CommandParameter = this.GetParentWindow() });
                }
            }
            // Runs on every Loaded, not only the first.
            Model.ViewLoaded(this.GetParentWindow(), _geofencesEditorMapOverlayPresenter);
        }

        /// <summary>
        /// Unity sets this through DataContext; the getter yields null if DataContext holds
        /// anything else.
        /// </summary>
        [Dependency]
        public GeofencesEditorViewModel Model
        {
            get { return DataContext as GeofencesEditorViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return "Geo Fences"; }
        }
    }
}
