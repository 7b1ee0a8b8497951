/*
 * Maps a trail duration to a slider position on a square-root scale, so short durations get more
 * of the slider's travel. The converter parameter is the slider value that stands for
 * MaximumDuration. With parameter 10 and the default one day (86400 s), 6 hours (21600 s) becomes
 * sqrt(100 × 0.25) = 5. ConvertBack computes (5/10)² × 86400 = 21600 s.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace valtaZo.Sylar.Views
{
    [ValueConversion(typeof(double), typeof(TimeSpan))]
    public class TailDurationToSliderValueConverter : IValueConverter
    {
        public TimeSpan MaximumDuration { get; set; }

        public TailDurationToSliderValueConverter()
        {           
            MaximumDuration = TimeSpan.FromDays(1);
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TimeSpan v = (TimeSpan)value;
            double d = System.Convert.ToDouble(parameter);
            return Math.Sqrt(d * d * v.TotalSeconds / MaximumDuration.TotalSeconds);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double v = System.Convert.ToDouble(value);
            double p = System.Convert.ToDouble(parameter);
            return TimeSpan.FromSeconds( v/p * (v/p) * MaximumDuration.TotalSeconds);
        }
    }
}
