using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
	[ValueConversion(typeof(double), typeof(double))]
	public class UnitOfMeasureConverter : DependencyObject, IValueConverter, IMultiValueConverter
	{
		static UnitOfMeasureConverter()
		{
			DestinationUnitProperty = DependencyProperty.Register("DestinationUnit", typeof(UnitOfMeasureInfoBase), typeof(UnitOfMeasureConverter));
		}

		public UnitOfMeasureInfoBase DestinationUnit
		{
			get { return (UnitOfMeasureInfoBase)GetValue(DestinationUnitProperty); }
			set { SetValue(DestinationUnitProperty, value); }
		}

		public static readonly DependencyProperty DestinationUnitProperty;

		/// <summary>
		/// Destination unit seen by the last multi-value Convert; multi-value ConvertBack prefers
		/// it over DestinationUnit.
		/// </summary>
		private UnitOfMeasureInfoBase boundDestinationUnit;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			UnitOfMeasureInfoBase sourceUnit = parameter as UnitOfMeasureInfoBase;
			return Convert(value, sourceUnit, DestinationUnit);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			UnitOfMeasureInfoBase destinationUnit = parameter as UnitOfMeasureInfoBase;
			return Convert(value, DestinationUnit, destinationUnit);
		}

		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value.Length < 2)
			{
				return DependencyProperty.UnsetValue;
			}

			UnitOfMeasureInfoBase sourceUnit = parameter as UnitOfMeasureInfoBase;
			UnitOfMeasureInfoBase destinationUnit = value[1] as UnitOfMeasureInfoBase;
			boundDestinationUnit = destinationUnit;

			return Convert(value[0], sourceUnit, destinationUnit);
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			UnitOfMeasureInfoBase sourceUnit = parameter as UnitOfMeasureInfoBase;
			UnitOfMeasureInfoBase destinationUnit = boundDestinationUnit ?? DestinationUnit;
			// Returns the value converted from the destination unit back to the parameter's source
			// unit, plus the destination unit itself, so the second binding receives it unchanged.
			return new object[] { Convert(value, destinationUnit, sourceUnit), destinationUnit };
		}

		private static object Convert(object value, UnitOfMeasureInfoBase sourceUnit, UnitOfMeasureInfoBase destinationUnit)
		{
			if (value != null && value != DependencyProperty.UnsetValue)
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
