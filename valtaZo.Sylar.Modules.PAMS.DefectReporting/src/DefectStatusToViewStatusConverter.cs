/*
 * One-way converter that turns a defect report status into a label after folding it through the
 * view model's status mapping.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
	public class DefectStatusToViewStatusConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				var status = DefectReportStatusViewModel.ConvertStatusForView((DefectReportStatus)value);

				// All open states show as "Active"; the rest show their enum name, for example
				// "FixedClosed".
				if (status == DefectReportStatus.NotYetFixedOpen)
					return "Active";

				return status.ToString();
			}
			catch
			{
				// A value that cannot be unboxed to the status, such as null or a string, throws,
				// and the binding then gets UnsetValue.
				return DependencyProperty.UnsetValue;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
