/*
 * WPF value converter that turns an ellipsoidal height into an orthometric height by subtracting
 * GeoidHeight and scaling by the Srs units per meter, and reverses this on the way back.
 * GeoidHeight and Srs are dependency properties so they can be bound. Any exception during
 * conversion returns the input unchanged, including when Srs is unset.
 */
using valtaZo.Sylar.Infrastructure;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	[ValueConversion(typeof(double), typeof(double))]
	public class EllipsodalHeightToOrthometricHeightConverter : DependencyObject, IValueConverter
	{
		public static readonly DependencyProperty GeoidHeightProperty = DependencyProperty.Register("GeoidHeight", typeof(double), typeof(EllipsodalHeightToOrthometricHeightConverter));
		public static readonly DependencyProperty SrsProperty = DependencyProperty.Register("Srs", typeof(SpatialReferenceSystemInfo), typeof(EllipsodalHeightToOrthometricHeightConverter));

		#region Methods IValueConverter

		#region Convert (ellipsodal -> orthometric)

		/// <summary>
		/// Convert from ellipsodal (terrain model) height, to raw orthometric height.
		/// 
		/// Called orthometric height = ellipsodal height - geoid height
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null source yields UnsetValue, so the binding falls back to its fallback or
			// default value.
			if (value == null)
				return DependencyProperty.UnsetValue;


			try
			{
				double ellipsodalHeight = System.Convert.ToDouble(value);

				double rawOrthometricHeight = (ellipsodalHeight - GeoidHeight);

				// For example, ellipsoidal 120 with geoid 45 and 2 units per meter gives (120 -
				// 45) * 2 = 150.
				return Srs.UnitsPerMeter * rawOrthometricHeight;
			}
			catch
			{
				return value;
			}
		}

		#endregion

		#region ConvertBack (orthometric -> ellipsodal)

		/// <summary>
		/// Convert from raw orthometric height to ellipsodal (terrain model) height
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Empty edited text maps to null instead of failing the conversion.
			string srt = value as string;
			if (srt != null && srt == string.Empty)
				return null;

			try
			{
				// This is the inverse of Convert: 150 / 2 = 75, and adding geoid 45 gives back
				// 120.
				double rawOrthometricHeight = System.Convert.ToDouble(value) / Srs.UnitsPerMeter;

				double ellipsodalHeight = rawOrthometricHeight + GeoidHeight;

				return ellipsodalHeight;
			}
			catch
			{
				return value;
			}
		}

		#endregion

		#endregion

		public double GeoidHeight
		{
			get { return (double)GetValue(GeoidHeightProperty); }
			set { SetValue(GeoidHeightProperty, value); }
		}
		public SpatialReferenceSystemInfo Srs
		{
			get { return (SpatialReferenceSystemInfo)GetValue(SrsProperty); }
			set { SetValue(SrsProperty, value); }
		}
	}
}
