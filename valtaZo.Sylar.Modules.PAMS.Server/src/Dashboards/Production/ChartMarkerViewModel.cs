/*
 * Holds one chart marker as plain data: a numeric value, a color and a UTC time. Each setter only
 * stores its argument and raises no change notification, so readers get whatever was last
 * assigned.
 */
namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    using System.Windows.Media;
    using System;

    public class ChartMarkerViewModel
    {
        private double      _value;
        private Color       _color;
        private DateTime    _utcTime;


        public Color Color
        {
            get => _color;
            set
            {
                _color      = value;
            }
        }
        public double Value
        {
            get => _value;
            set
            {
                _value      = value;
            }
        }
        public DateTime UtcTime
        {
            get => _utcTime;
            set
            {
                _utcTime    = value;
            }
        }
    }
}
