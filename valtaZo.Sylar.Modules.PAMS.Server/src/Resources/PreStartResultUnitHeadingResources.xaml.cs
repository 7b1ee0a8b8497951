/*
 * When the details tooltip opens, each column of its grid view is set to a fixed width and then
 * back to auto, so WPF re-measures the columns against the current content.
 */
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Resources
{
    public partial class PreStartResultUnitHeadingResources : ResourceDictionary
    {
        private void ToolTip_Opened(object sender, RoutedEventArgs e)
        {
            if (this._detailsGridView != null)
            {
                foreach (var column in this._detailsGridView.Columns)
                {
                    // NaN means auto width, and assigning NaN over NaN raises no property change,
                    // so an auto column first gets its actual width to make the following reset
                    // count as a change.
                    if (double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }

                    column.Width = double.NaN;
                }
            }
        }
    }
}
