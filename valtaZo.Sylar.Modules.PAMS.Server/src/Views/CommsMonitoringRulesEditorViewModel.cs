/*
 * Editor view model for comms monitoring rules. It binds the rule editor base to the master
 * CommsMonitoringRules collection and converts rules to DTOs.
 */
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.PAMS.DataAccess;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Unlike the master-entity editors, this base takes the status service before the data service
    /// and no access code.
    /// </summary>
    public class CommsMonitoringRulesEditorViewModel : RuleBaseEditorViewModelBase<CommsMonitoringRule>
    {
        public CommsMonitoringRulesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.CommsMonitoringRules)
        {
        }

        /// <summary>
        /// The translator returns a RuleBase DTO.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(CommsMonitoringRule entity)
        {
            return CommsMonitoringRuleTranslator.ToDTO(entity);
        }
    }
}
