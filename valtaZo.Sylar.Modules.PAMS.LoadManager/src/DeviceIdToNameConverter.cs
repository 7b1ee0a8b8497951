/*
 * Turns a numeric device id bound in WPF into that device's name from the server master data.
 * Values that fail conversion, or fall outside the accepted range, pass through unchanged, and
 * converting back is not supported.
 */
using valtaZo.Sylar.Modules.PAMS.Server;
using System;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
	[ValueConversion(typeof(int), typeof(String))]
	public class DeviceIdToNameConverter : IValueConverter
	{
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				long id = System.Convert.ToInt64(value);
				// Zero, negative ids and ids of uint.MaxValue or more skip the lookup; for
				// example, -1 is shown as -1.
				if (id > 0 && id < uint.MaxValue)
					return ServerRoot.Instance.MasterData.Devices.GetOrNewEntity(id).Name;
			}
			catch
			{ }
			return value;
		}

		public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
