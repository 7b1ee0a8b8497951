/*
 * Turns a bound material id into the material's name from the server master data for WPF display;
 * converting back is not supported.
 */
using valtaZo.Sylar.Modules.PAMS.Server;
using System;
using System.Windows.Data;

namespace valtaZo.Sylar.Modules.PAMS.LoadManager
{
	[ValueConversion(typeof(int), typeof(String))]
	public class MaterialIdToNameConverter : IValueConverter
	{
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			// Null converts to 0 and yields an empty string. Negative, too large or non-numeric
			// values fail conversion and are returned unchanged.
			if (TryConvertToUInt32(value, out var id))
			{
				// Id 0, and any id from 4294967000 upward, gives an empty string instead of a
				// lookup.
				if (id > 0 && id < 4294967000u)
					return ServerRoot.Instance.MasterData.Materials.GetOrNewEntity(id).Name;
				return String.Empty;
			}
			return value;
		}

		private Boolean TryConvertToUInt32(Object value, out UInt32 id)
		{
			try
			{
				id = System.Convert.ToUInt32(value);
				return true;
			}
			catch
			{
				id = default;
				return false;
			}
		}

		public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
