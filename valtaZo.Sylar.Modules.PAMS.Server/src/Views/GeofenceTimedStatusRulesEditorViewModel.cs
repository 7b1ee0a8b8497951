/*
 * Edits time-in-geofence rules by tying the rule editor base to the master data's rule collection,
 * and translates each rule into its data access form when the base asks for one.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;
using System.Windows;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism.Commands;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class GeofenceTimedStatusRulesEditorViewModel : RuleBaseEditorViewModelBase<TimeInGeofenceRule>
    {
        public GeofenceTimedStatusRulesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, valtaZo.PAMS.DataAccess.IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.TimeInGeofenceRules)
        {
            // Removes every sort set up before this point, so the rules are listed in collection
            // order.
            Entities.SortDescriptions.Clear();
        }

        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(TimeInGeofenceRule entity)
        {
            return TimeInGeofenceRuleTranslator.ToDTO(entity);
        }
    }
}
