/*
 * Guards for multi-binding converters: each helper scans the array and returns true at the first
 * UnsetValue, the second also at the first null, and an empty array gives false.
 */
using System.Windows;

namespace valtaZo.Sylar.Common
{
	public static class MultiValueConverterHelper
	{
		public static bool HasUnsetValues(object[] values)
		{
			foreach (object value in values)
			{
				if (value == DependencyProperty.UnsetValue)
				{
					return true;
				}
			}

			return false;
		}

		public static bool HasUnsetOrNullValues(object[] values)
		{
			foreach (object value in values)
			{
				if (value == null || value == DependencyProperty.UnsetValue)
				{
					return true;
				}
			}

			return false;
		}
	}
}
