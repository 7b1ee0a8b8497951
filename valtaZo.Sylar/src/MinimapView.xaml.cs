using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar
{
    /// <summary>
    /// The minimap of the map in its region context: the site and its units, the visible part of the map as a
    /// rectangle; a click moves the map there.
    /// </summary>
    internal partial class MinimapView : UserControl
    {
        public MinimapView()
        {
            InitializeComponent();
            Loaded += (s, e) => Model.ViewLoaded(RegionContext.GetObservableContext(this));
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public MinimapViewModel Model
        {
            get { return DataContext as MinimapViewModel; }
            set { DataContext = value; }
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Model.SetLookAt(Model.MinimapMap.GetMapPosition(e.GetPosition(_canvas)));
            e.Handled = true;
        }
    }
}
