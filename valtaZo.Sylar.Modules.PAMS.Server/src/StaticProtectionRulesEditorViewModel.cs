/*
 * Lets users edit the keep-out rules in the master data through the generic rule editor base
 * class. The collection is read from the static ServerRoot.Instance, while the serverRoot argument
 * is only passed on to the base. CreateDto maps one KeepOutRule to its data-access RuleBase.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class StaticProtectionRulesEditorViewModel : RuleBaseEditorViewModelBase<KeepOutRule>
    {
        public StaticProtectionRulesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService,
            IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot,
                ServerRoot.Instance.MasterData.KeepOutRules)
        {
            // Removes any sort descriptions on the Entities view, so rows follow the source
            // collection's order.
            Entities.SortDescriptions.Clear();
        }

        /// <summary>
        /// Converts one keep-out rule to its data-access form through KeepOutRuleTranslator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(KeepOutRule entity)
        {
            return KeepOutRuleTranslator.ToDTO(entity);
        }
    }
}
