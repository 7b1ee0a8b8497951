/*
 * Edits vehicle protection rules through the rule editor base, bound to the protection rules in
 * ServerRoot.Instance's master data. Its own part is turning an edited rule into its data-access
 * DTO.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class VehicleProtectionRulesEditorViewModel : RuleBaseEditorViewModelBase<VehicleProtectionRule>
    {
        public VehicleProtectionRulesEditorViewModel(
            IEventAggregator eventAggregator,
            IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, ServerRoot.Instance.MasterData.VehicleProtectionRules)
        {
        }

        /// <summary>
        /// Gives the base the data-access form of a rule; the translator does all of the mapping.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(VehicleProtectionRule entity)
        {
            return Data.VehicleProtectionRuleTranslator.ToDTO(entity);
        }
    }
}
