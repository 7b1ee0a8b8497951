/*
 * Supplies the defect report grid with the live defect reports, grouped by device then defect and
 * sorted by device name, and offers Device, Defect, Status and Severity as groupings. Each
 * grouping toggle writes a per-column settings flag, and switching one on raises Groupings for the
 * view. ViewLoaded subscribes to active report changes and reloads the full list, and ViewUnloaded
 * unsubscribes. Status and repair date edits are committed through the data service as new DTOs
 * holding only the report Id and the changed field.
 */
namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    using valtaZo.PAMS.DataAccess;
    using valtaZo.Sylar.Infrastructure;
    using valtaZo.Sylar.Modules.PAMS.Server;
    using valtaZo.Sylar.Modules.PAMS.Server.ViewModels;
    using valtaZo.Sylar.Modules.PAMS.Server.Views.Grouping;
    using DefectReporting.Properties;
    using Microsoft.Practices.Prism.Commands;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Xceed.Wpf.DataGrid;
    using DefectReport = valtaZo.Sylar.Modules.PAMS.Server.DefectReport;

    public class DefectReportNavigatorViewModel : DataGridControlViewModel<DefectReport>
    {
        #region Fields

        private readonly IDataService _dataService;
        /// <summary>
        /// Group descriptions are created once and reused, so the same instances are registered
        /// with the grouping menu and added to the entity view.
        /// </summary>
        private readonly DataGridGroupDescription _deviceGD = new DataGridGroupDescription("Device.Name");
        private readonly DataGridGroupDescription _defectGD = new DataGridGroupDescription("Defect.Name");
        private readonly DataGridGroupDescription _statusGD = new DataGridGroupDescription("Status");
        /// <summary>
        /// Groups by severity, using the converter to produce the group's text and the delegate to
        /// read the raw severity from each report.
        /// </summary>
        private readonly ConvertingDataGridGroupDescription _severityGD =
            new ConvertingDataGridGroupDescription(
                "Defect.Severity",
                new SeverityToTextConverter(),
                de => ((DefectReport)de).Defect.Severity);

        #endregion Fields

        #region Constructors

        public DefectReportNavigatorViewModel(
            ServerRoot serverRoot,
            Root root,
            IDataService dataService)
            : base(serverRoot, root, serverRoot.LiveDefectReportsReferenceCounter)
        {
            GroupingViewModel.SetGroupDescription(_deviceGD, "Device");
            GroupingViewModel.SetGroupDescription(_defectGD, "Defect");
            GroupingViewModel.SetGroupDescription(_statusGD, "Status");
            GroupingViewModel.SetGroupDescription(_severityGD, "Severity");

            // By default, the size of the defect report navigator
            // is large enough to warrant obvious benefit from 
            // grouping the list, so start that way
            GroupingViewModel.SetClearingGroup();

            GroupingViewModel.GroupByPropertyChanged += new PropertyChangedEventHandler(GroupingViewModel_GroupByPropertyChanged);

            // Reset to true each time the view model is constructed.
            Settings.Default.ShowSentOnDefectsNavigator = true;

            _dataService = dataService;
            // The initial nesting is device groups containing defect groups, using the instances
            // registered above.
            Entities.GroupDescriptions.Add(_deviceGD);
            Entities.GroupDescriptions.Add(_defectGD);
            Entities.SortDescriptions.Add(new SortDescription("Device.Name", ListSortDirection.Ascending));
            Entities.ItemProperties.Add(new DataGridItemProperty("Device.Name", typeof(string)));
        }

        /// <summary>
        /// The sender is cast to GroupByProperty. A column's Show flag is the inverse of its
        /// grouping, so grouping by Status sets ShowStatusOnDefectsNavigator to false. Groupings is
        /// raised only when a grouping is turned on; turning one off raises nothing.
        /// </summary>
        private void GroupingViewModel_GroupByPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var gbp = sender as GroupByProperty;

            if (gbp.DisplayName == "Device")
            {
                Settings.Default.ShowDeviceOnDefectsNavigator = !gbp.IsGrouped;
            }
            
            if (gbp.DisplayName == "Defect")
            {
                Settings.Default.ShowDefectOnDefectsNavigator = !gbp.IsGrouped;
            }

            if (gbp.DisplayName == "Status")
            {
                Settings.Default.ShowStatusOnDefectsNavigator = !gbp.IsGrouped;
            }

            if (gbp.DisplayName == "Severity")
            {
                Settings.Default.ShowSeverityOnDefectsNavigator = !gbp.IsGrouped;
            }

            //Need to call it when group settings is changing
            if (gbp.IsGrouped)
                RaisePropertyChanged("Groupings");

        }

        #endregion Constructors

        #region Methods

        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Attaches handlers and then reloads the full live list, so the entities are populated
        /// when ViewLoaded returns.
        /// </summary>
        public override void ViewLoaded()
        {
            base.ViewLoaded();
            RegisterEventHandlers();
            ResetEntities();
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();

            UnregisterEventHandlers();
        }

        /// <summary>
        /// ActiveDefectReportsChanged is routed to the base class's EntitiesChangedHandler, and
        /// UnregisterEventHandlers detaches the same handler.
        /// </summary>
        protected override void RegisterEventHandlers()
        {
            _serverRoot.ActiveDefectReportsChanged += EntitiesChangedHandler;

            base.RegisterEventHandlers();
        }

        protected override void UnregisterEventHandlers()
        {
            _serverRoot.ActiveDefectReportsChanged -= EntitiesChangedHandler;

            base.UnregisterEventHandlers();
        }

        protected override void ResetEntities()
        {
            base.ResetEntities();

            // need to reset everything, as no action is sent via the event args.
            UpdateEntities(_serverRoot.LiveDefectReports);
        }

        /// <summary>
        /// Only the "Status" property name is handled, and any other name commits nothing. Each DTO
        /// is new and carries just Id and Status, and the whole list goes to the data service in
        /// one call with the session token.
        /// </summary>
        internal void CommitDefectReports(IEnumerable<DefectReport> defectReports, string propertyName)
        {
            if(propertyName == "Status")
            {
                var commitList = new List<valtaZo.PAMS.DataAccess.DefectReport>();
                foreach (var item in defectReports)
                {
                    var defectReport = new valtaZo.PAMS.DataAccess.DefectReport();
                    defectReport.Id = item.Id;
                    defectReport.Status = item.Status;
                    commitList.Add(defectReport);
                }

                _dataService.CommitEntities(_serverRoot.SessionToken, commitList);
            }
            
        }

        /// <summary>
        /// A null date commits nothing. The picked value is read as a time in the active site's
        /// time zone and converted to UTC, so 10:00 in a zone at UTC+2 becomes 08:00 UTC.
        /// </summary>
        internal void CommitRepairDate(IEnumerable<DefectReport> defectReports, DateTime? repairDate)
        {
            if (repairDate.HasValue)
            {
                IList<valtaZo.PAMS.DataAccess.DefectReport> repList = new List<valtaZo.PAMS.DataAccess.DefectReport>();
                foreach (var item in defectReports)
                {
                    var defectReport = new valtaZo.PAMS.DataAccess.DefectReport();
                    defectReport.Id = item.Id;
                    defectReport.UtcRepairDueDate = TimeZoneInfo.ConvertTimeToUtc(repairDate.GetValueOrDefault(), _root.ActiveSite.TimeZone);
                    repList.Add(defectReport);

                    // The in-memory report also gets the committed UTC value.
                    item.UtcRepairDueDate = defectReport.UtcRepairDueDate;
                }
                _dataService.CommitEntities(_serverRoot.SessionToken, repList);
            }
        }

        protected override void UpdateEntities(IList<DefectReport> entities)
        {
            base.UpdateEntities(entities);
        }

        #endregion Methods
    } //end class
}//end ns
