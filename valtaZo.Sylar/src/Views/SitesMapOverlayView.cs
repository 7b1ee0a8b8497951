/*
 * Draws one clickable marker per projectable site on a canvas that lies over the map. The map
 * comes from the region context when the view loads. While the view is loaded, changes to the
 * map's view state, its view size or the site collection trigger a full redraw. If no map is
 * found, nothing is subscribed and nothing is drawn. Unloading removes the same three handlers.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Map overlay "Sites": the name of each site at the centre of its bounding box; a double click activates the site.
    /// </summary>
    internal class SitesMapOverlayView : Canvas
    {
        private Map _map;

        public SitesMapOverlayView()
        {
            Loaded += View_Loaded;
            Unloaded += View_Unloaded;
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // The region context value must be a Map; any other value leaves the overlay empty.
            _map = RegionContext.GetObservableContext(this).Value as Map;
            if (_map == null)
                return;
            _map.ViewState.PropertyChanged += Refresh;
            _map.ViewSizeChanged += Refresh;
            Root.Instance.Sites.CollectionChanged += Sites_CollectionChanged;
            Update();
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_map == null)
                return;
            _map.ViewState.PropertyChanged -= Refresh;
            _map.ViewSizeChanged -= Refresh;
            Root.Instance.Sites.CollectionChanged -= Sites_CollectionChanged;
        }

        private void Refresh(object sender, EventArgs e) => Update();

        private void Sites_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Update();

        private void Update()
        {
            // Every update discards all labels and builds them again, so the old labels' click
            // handlers are dropped together with them.
            Children.Clear();
            foreach (var site in Root.Instance.Sites)
            {
                // A site without a bounding box or an SRS cannot be projected to view coordinates,
                // so it is left out.
                if (!site.HasBoundingBox || site.Srs == null)
                    continue;
                var center = site.BoundingBox.Center;
                var position = _map.GetViewPosition(new SpatialLocation(center.X, center.Y, site.Srs));
                var label = new StackPanel { Orientation = Orientation.Horizontal, Tag = site, Cursor = Cursors.Hand };
                label.Children.Add(new Ellipse { Width = 8, Height = 8, Fill = Brushes.Orange, VerticalAlignment = VerticalAlignment.Center });
                label.Children.Add(new TextBlock { Text = site.Name, Foreground = Brushes.White, Margin = new Thickness(4, 0, 0, 0) });
                label.MouseLeftButtonDown += Label_MouseLeftButtonDown;
                // The label shifts left by half the 8-pixel dot width, which centres the dot
                // horizontally on the point, and up by 8 pixels; a point at (100, 50) puts the
                // label at (96, 42).
                SetLeft(label, position.X - 4);
                SetTop(label, position.Y - 8);
                Children.Add(label);
            }
        }

        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click acts; a single click is left unhandled.
            if (e.ClickCount > 1)
            {
                // The label's Tag holds the site, which becomes the command parameter, and the
                // label is the command target.
                Infrastructure.Commands.ActivateCommand.Execute(((FrameworkElement)sender).Tag, (IInputElement)sender);
                e.Handled = true;
            }
        }
    }
}
