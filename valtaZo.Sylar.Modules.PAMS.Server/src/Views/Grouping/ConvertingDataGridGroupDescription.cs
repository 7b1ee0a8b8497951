/*
 * Groups Xceed DataGrid rows by a value the supplied delegate reads from each item, and the
 * converter turns that value into the group name.
 */
using System;
using System.Text;
using Xceed.Wpf.DataGrid;
using System.Windows.Data;
using System.Globalization;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views.Grouping
{
	public class ConvertingDataGridGroupDescription : DataGridGroupDescription
	{
		public ConvertingDataGridGroupDescription()
		{
		}

		private IValueConverter _converter;
		private System.Func<object, object> _propertySelector;

		public ConvertingDataGridGroupDescription(string propertyName, IValueConverter converter, Func<object, object> propertyDelegate) :
			base(propertyName)
		{
			this._converter = converter;
			this._propertySelector = propertyDelegate;
		}

		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			// Without both a converter and a selector, as after the parameterless constructor,
			// grouping falls back to the named property. Otherwise the converter is called with a
			// null target type and a null parameter.
			if (_converter == null || this._propertySelector == null)
				return base.GroupNameFromItem(item, level, culture);
			return _converter.Convert(this._propertySelector.Invoke(item), null, null, culture);
		}
	}
}
