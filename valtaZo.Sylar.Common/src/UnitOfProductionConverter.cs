/*
 * Converts a number between a source and a destination unit through UnitOfMeasureInfoBase.Convert,
 * with both units held as dependency properties. A multi-binding supplies the value, source unit
 * and destination unit in that order. The multi-value Convert writes the two units into the
 * properties, so later ConvertBack calls, single or multi, use the units from the most recent
 * forward conversion. Failures are traced and leave the input unchanged.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
	[ValueConversion(typeof(double), typeof(double))]
	public class UnitOfProductionConverter : DependencyObject, IValueConverter, IMultiValueConverter
	{
		static UnitOfProductionConverter()
		{
			DestinationUnitProperty = DependencyProperty.Register("DestinationUnit", typeof(UnitOfMeasureInfoBase), typeof(UnitOfProductionConverter));
			SourceUnitProperty = DependencyProperty.Register("SourceUnit", typeof(UnitOfMeasureInfoBase), typeof(UnitOfProductionConverter));
		}

		public static readonly DependencyProperty DestinationUnitProperty;
		public static readonly DependencyProperty SourceUnitProperty;

		public UnitOfMeasureInfoBase DestinationUnit
		{
			get { return (UnitOfMeasureInfoBase)GetValue(DestinationUnitProperty); }
			set
			{
				SetValue(DestinationUnitProperty, value);
			}
		}

		public UnitOfMeasureInfoBase SourceUnit
		{
			get { return (UnitOfMeasureInfoBase)GetValue(SourceUnitProperty); }
			set
			{
				SetValue(SourceUnitProperty, value);
			}
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, SourceUnit, DestinationUnit);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, DestinationUnit, SourceUnit);
		}

		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value.Length < 3)
			{
				return DependencyProperty.UnsetValue;
			}

			// The units stay stored on the instance after this call, so bindings sharing one
			// converter see the units of whichever converted last.
			SourceUnit = value[1] as UnitOfMeasureInfoBase;
			DestinationUnit = value[2] as UnitOfMeasureInfoBase;

			return Convert(value[0], SourceUnit, DestinationUnit);
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			double input = 0;
			// double.TryParse uses the current culture, and text that does not parse yields null
			// instead of an array of values.
			if (!double.TryParse(value.ToString(), out input))
			{
				return null;
			}
			return new object[] { Convert(input, DestinationUnit, SourceUnit), SourceUnit, DestinationUnit };
		}

		private static object Convert(object value, UnitOfMeasureInfoBase sourceUnit, UnitOfMeasureInfoBase destinationUnit)
		{
			// Identical unit references, including both being null, skip conversion without a
			// warning, so the value comes back as is.
			if (value != DependencyProperty.UnsetValue && sourceUnit != destinationUnit)
			{
				if (sourceUnit == null)
				{
					Trace.TraceWarning("Source unit not set");
				}
				else if (destinationUnit == null)
				{
					Trace.TraceWarning("Destination unit not set");
				}
				else if (sourceUnit.GetType() != destinationUnit.GetType())
				{
					Trace.TraceWarning("Unable to convert between incompatible types: {0} and {1}", sourceUnit, destinationUnit);
				}
				else
				{
					try
					{
						return UnitOfMeasureInfoBase.Convert(System.Convert.ToDouble(value), sourceUnit, destinationUnit);
					}
					catch
					{
						Trace.TraceWarning("Unable to convert value: {0}", value);
					}
				}
			}

			return value;
		}
	}
}
