/*
 * Makes every GridView column of a loaded ListView auto-sized.
 */
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Resources
{
    public partial class DefectReportUnitHeadingResources : ResourceDictionary
    {
        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            GridView myGrid = (sender as ListView).View as GridView;
            if (myGrid != null)
            {
                foreach (GridViewColumn gvc in myGrid.Columns)
                {
                    // Auto-width columns are pinned to their rendered width first, so resetting to
                    // NaN is a real change that makes the column size itself again.
                    if (double.IsNaN(gvc.Width))
                    {
                        gvc.Width = gvc.ActualWidth;
                    }
                    gvc.Width = double.NaN;
                }
            } 
        }
    }
}
