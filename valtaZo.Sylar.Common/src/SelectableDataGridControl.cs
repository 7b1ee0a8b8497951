using System.Collections.Generic;
using System.Linq;
using valtaZo.Sylar.Infrastructure;
using Xceed.Wpf.DataGrid;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// A data grid whose row selection is the selection of its items (ISelectable.IsSelected).
    /// </summary>
    public class SelectableDataGridControl : DataGridControl
    {
        public SelectableDataGridControl()
        {
            SelectionChanged += (s, e) =>
            {
                var selected = new HashSet<object>(SelectedItems.Cast<object>());
                foreach (var item in Items.OfType<ISelectable>())
                    item.IsSelected = selected.Contains(item);
            };
        }
    }
}
