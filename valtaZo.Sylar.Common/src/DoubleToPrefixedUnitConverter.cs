/*
 * Display converter that divides a number by the largest configured factor that still leaves a
 * result of at least Minimum, then prints that result with the factor's prefix and the unit. The
 * five factor/prefix pairs are tested from Factor5 down to Factor1, so larger factors belong in
 * higher-numbered slots. Factors left at infinity never match while Minimum is above zero.
 */
namespace valtaZo.Sylar.Common
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof (double), typeof (string))]
    public class DoubleToPrefixedUnitConverter : IValueConverter
    {
        public DoubleToPrefixedUnitConverter()
        {
            NumberFormat = "F0";
            Unit = string.Empty;
            // Unset slots are skipped only while Minimum stays above zero, because a finite number
            // divided by infinity is 0.
            Minimum = 10;
            Factor1 = double.PositiveInfinity;
            Factor2 = double.PositiveInfinity;
            Factor3 = double.PositiveInfinity;
            Factor4 = double.PositiveInfinity;
            Factor5 = double.PositiveInfinity;
            Prefix1 = string.Empty;
            Prefix2 = string.Empty;
            Prefix3 = string.Empty;
            Prefix4 = string.Empty;
            Prefix5 = string.Empty;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            double number = System.Convert.ToDouble(value);
            // Example with Factor1 1000 and Prefix1 k, Factor2 1000000 and Prefix2 M, Unit m and
            // Minimum 10: 25000 gives 0.025 for Factor2, then 25 for Factor1, so the result is "25
            // km"; 5000 gives 5 and falls through to "5000 m".
            if (number/Factor5 >= Minimum)
            {
                // The quotient is formatted with NumberFormat in the current culture, not the
                // culture argument.
                return string.Format("{0} {1}{2}", (number/Factor5).ToString(NumberFormat), Prefix5, Unit);
            }
            if (number/Factor4 >= Minimum)
            {
                return string.Format("{0} {1}{2}", (number/Factor4).ToString(NumberFormat), Prefix4, Unit);
            }
            if (number/Factor3 >= Minimum)
            {
                return string.Format("{0} {1}{2}", (number/Factor3).ToString(NumberFormat), Prefix3, Unit);
            }
            if (number/Factor2 >= Minimum)
            {
                return string.Format("{0} {1}{2}", (number/Factor2).ToString(NumberFormat), Prefix2, Unit);
            }
            if (number/Factor1 >= Minimum)
            {
                return string.Format("{0} {1}{2}", (number/Factor1).ToString(NumberFormat), Prefix1, Unit);
            }

            // No tier reached Minimum, which includes every negative number when the factors and
            // Minimum are positive, so the raw number is printed without a prefix.
            return string.Format("{0} {1}", number.ToString(NumberFormat), Unit);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public string NumberFormat { get; set; }

        public string Unit { get; set; }

        public double Minimum { get; set; }

        public string Prefix1 { get; set; }

        public string Prefix2 { get; set; }

        public string Prefix3 { get; set; }

        public string Prefix4 { get; set; }

        public string Prefix5 { get; set; }

        public double Factor1 { get; set; }

        public double Factor2 { get; set; }

        public double Factor3 { get; set; }

        public double Factor4 { get; set; }

        public double Factor5 { get; set; }
    }
}
