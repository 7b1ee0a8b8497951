using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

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

        protected override RuleBase CreateDto(VehicleProtectionRule entity)
        {
            return Data.VehicleProtectionRuleTranslator.ToDTO(entity);
        }
    }
}
