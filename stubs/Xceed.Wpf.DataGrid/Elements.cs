// Stand-ins for Xceed's DataGrid rows, cells, columns and group configuration: the WPF bases the program's
// styles, XAML roots and event handlers need, without the grid's own templates.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.DataGrid
{
    /// <summary>
    /// Empty here, unlike Xceed's Row, which holds a Cells collection and BeginEdit, EndEdit and
    /// CancelEdit methods.
    /// </summary>
    public abstract class Row : Control
    {
    }

    public class DataRow : Row
    {
    }

    public class Cell : ContentControl
    {
        public Row ParentRow => Tree.Find<Row>(this);
    }

    public class DataCell : Cell
    {
    }

    public abstract class ColumnBase : DependencyObject
    {
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(
            nameof(FieldName), typeof(string), typeof(ColumnBase));

        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }

        public static readonly DependencyProperty CellContentTemplateProperty = DependencyProperty.Register(
            nameof(CellContentTemplate), typeof(DataTemplate), typeof(ColumnBase));

        public DataTemplate CellContentTemplate
        {
            get { return (DataTemplate)GetValue(CellContentTemplateProperty); }
            set { SetValue(CellContentTemplateProperty, value); }
        }

        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
            nameof(Visible), typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }
    }

    public class Column : ColumnBase
    {
    }

    public class UnboundColumn : Column
    {
    }

    public class GroupConfiguration : DependencyObject
    {
        public ObservableCollection<object> Headers { get; } = new ObservableCollection<object>();
    }

    public class GroupHeaderControl : ContentControl
    {
    }
}

namespace Xceed.Wpf.DataGrid.Views
{
    // Only imported by the program.
    public class TableView
    {
    }
}

namespace Xceed.Wpf.DataGrid.ValidationRules
{
    // Only imported by the program.
    public abstract class CellValidationRule
    {
    }
}
