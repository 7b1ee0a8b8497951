/*
 * Code-behind for the site map configuration window. Unity supplies its view model through the
 * Model property, and that view model becomes the window's DataContext.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.SiteMap.Infrastructure;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.SiteMap.Windows
{
    /// <summary>
    /// Interaction logic for SiteMapConfigurationTool.xaml
    /// </summary>
    internal partial class SiteMapConfigurationTool : Window
    {
        public SiteMapConfigurationTool(valtaZo.Sylar.Infrastructure.ICoordinateTransformService coordinateTransformService)
        {
            // The converter is added before InitializeComponent so resource lookups in the XAML
            // can find it.
            Resources.Add("SridToGridNameConverter", new SridToGridNameConverter()
            {
                CoordinateTransformService = coordinateTransformService
            });

            InitializeComponent();
            // Forwards the shared activate command, with its source and parameter, to
            // Commands.OnActivate.
            CommandBinding b = new CommandBinding(valtaZo.Sylar.Infrastructure.Commands.ActivateCommand);
            b.Executed += new ExecutedRoutedEventHandler(b_Executed);
            this.CommandBindings.Add(b);
        }

        void b_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            valtaZo.Sylar.Infrastructure.Commands.OnActivate(e.Source, null, e.Parameter);
        }

        private void MapLayerInfo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // zoom to bounding box 
            MapLayerInfo info = (sender as FrameworkElement).DataContext as MapLayerInfo;
            // Elements whose DataContext is not a MapLayerInfo are ignored.
            if (info != null)
            {
                Model.ZoomToBoundingBox(info);
            }
        }
        [Dependency]
        public SiteMapConfigurationViewModel Model
        {
            get
            {
                // Returns null when the DataContext holds anything else.
                return this.DataContext as SiteMapConfigurationViewModel;
            }
            set
            {
                // Gives the view model a reference back to this window as its ParentWindow.
                this.DataContext = value;
                value.ParentWindow = this;
            }
        }
    }
}
