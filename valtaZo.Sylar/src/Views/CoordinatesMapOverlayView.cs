/*
 * Semi-transparent readout at the bottom left of a map that polls every 200 ms and shows the mouse
 * position in the map's units, plus latitude and longitude when conversion succeeds. The map is
 * taken from the Prism region context on Loaded, and the timer runs only between Loaded and
 * Unloaded.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Views
{
    /// <summary>
    /// Map overlay "Coordinates": the coordinates of the mouse position in the map's SRS and in latitude/longitude.
    /// </summary>
    internal class CoordinatesMapOverlayView : Border
    {
        private readonly ICoordinateTransformService _coordinateTransformService;
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        private readonly TextBlock _text = new TextBlock { Foreground = Brushes.White, Margin = new Thickness(4) };
        private Map _map;

        public CoordinatesMapOverlayView(ICoordinateTransformService coordinateTransformService)
        {
            _coordinateTransformService = coordinateTransformService;
            Child = _text;
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Bottom;
            // Hit testing is off so the overlay never takes mouse input meant for the map below.
            IsHitTestVisible = false;
            _timer.Tick += (s, e) => Update();
            Loaded += (s, e) => { _map = RegionContext.GetObservableContext(this).Value as Map; _timer.Start(); };
            Unloaded += (s, e) => _timer.Stop();
        }

        private void Update()
        {
            // Returning early keeps the last text shown when there is no map, no SRS or no mouse
            // over the map.
            if (_map == null || _map.Srs == null || !_map.IsMouseOver)
                return;
            var position = _map.GetMapPosition(_map.MousePosition);
            var text = string.Format(CultureInfo.CurrentCulture, "E {0:F1} N {1:F1} {2}", position.X, position.Y, _map.Srs.UnitAbbreviation);
            // Latitude and longitude are appended only when conversion succeeds. Example: position
            // (1234.56, 678.91) shows "E 1234.6 N 678.9" plus the SRS unit abbreviation, in the
            // current culture's number format.
            if (_coordinateTransformService.TryConvertToWgs84(position.X, position.Y, _map.Srs, out double latitude, out double longitude))
                text += string.Format(CultureInfo.CurrentCulture, "   {0:F6}° {1:F6}°", latitude, longitude);
            _text.Text = text;
        }
    }
}
