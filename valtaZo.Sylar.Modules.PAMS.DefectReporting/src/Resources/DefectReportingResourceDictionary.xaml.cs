/*
 * Backs the defect reporting resource dictionary, whose menu items change a report's status from
 * the row they are bound to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.DefectReporting.Views;
using valtaZo.Sylar.Modules.PAMS.Server;
using DefectReport = valtaZo.Sylar.Modules.PAMS.Server.DefectReport;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Resources
{
    /// <summary>
    /// DefectReportingResourceDictionary
    /// </summary>
    public partial class DefectReportingResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DefectReportingResourceDictionary()
        {
            InitializeComponent();
        }

        private void DefectReportStatus_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;

            var reportRow = menuItem.DataContext as DefectReport;
            // The menu header text must exactly match a DefectReportStatus member name, otherwise
            // Enum.Parse throws; the status is set on the row before it is passed for commit.
            reportRow.Status = (DefectReportStatus)Enum.Parse(typeof(DefectReportStatus), menuItem.Header.ToString());
            Commands.TryCommitStatusEdit(reportRow);
        }


    }
}
