using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace valtaZo.Sylar.Common
{
	/// <summary>
	/// A binding converter scaling a double by a factor and an offset, clamped to a range.   
	/// </summary>
	[ValueConversion(typeof(double), typeof(double))]
	public class LinearConverter : IValueConverter
	{
        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public double Offset { get; set; }

        /// <summary>
        /// A scaling factor; the value is multiplied with this factor.
        /// </summary>
		public double Factor { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        public double Minimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        public double Maximum { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearConverter"/> class.
        /// </summary>
        public LinearConverter()
		{
			Factor = 1;
            Offset = 0;
            Minimum = Double.MinValue;
            Maximum = Double.MaxValue;
		}

        private double Clamp(double value, double minimum, double maximum)
        {
            if (value < minimum)
                return minimum;
            if (value > maximum)
                return maximum;
            return value;
        }

        /// <summary>
        /// Scales a value.
        /// </summary>
        /// <param name="value">The source value.</param>
        /// <param name="targetType">The double type.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">The .Net format culture.</param>
        /// <returns>The scaled and clamped value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
            double ret;
            if (value is float && float.IsPositiveInfinity((float)value))
            {
                ret = double.PositiveInfinity;
            }
            else if (value is float && float.IsNegativeInfinity((float)value))
            {
                ret = double.NegativeInfinity;
            }
            else
            {
                double temp = System.Convert.ToDouble(value);
                ret = Clamp((temp * Factor) + Offset, Minimum, Maximum);
            }
			return ret;
		}

		/// <summary>
		/// Reverses the scaling of a value.
		/// </summary>
		/// <param name="value">The scaled value.</param>
		/// <param name="targetType">The double type.</param>
		/// <param name="parameter">Not used.</param>
		/// <param name="culture">The .Net format culture.</param>
		/// <returns>The double value.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
		    try
		    {
		        double temp = System.Convert.ToDouble(value);
                return (temp - Offset) / Factor;
            }
			catch 
		    {
		        return DependencyProperty.UnsetValue;
		    }
		}
	}
}
