/*
 * Lets users edit the target payload rules in the master data through the generic rule editor base
 * class. The collection is taken from the static ServerRoot.Instance, and the serverRoot argument
 * only goes to the base. CreateDto converts one TargetPayloadRule into its data-access RuleBase.
 */
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class TargetpayloadRulesEditorViewModel : RuleBaseEditorViewModelBase<TargetPayloadRule>
    {
        public TargetpayloadRulesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService,
            IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot,
                ServerRoot.Instance.MasterData.TargetPayloadRules)
        {
            // Removes any sort descriptions on the Entities view, so rules are listed in the
            // source collection's order.
            Entities.SortDescriptions.Clear();
        }

        /// <summary>
        /// Converts one target payload rule to its data-access form through
        /// TargetPayloadRuleTranslator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(TargetPayloadRule entity)
        {
            return TargetPayloadRuleTranslator.ToDTO(entity);
        }
    }
}
