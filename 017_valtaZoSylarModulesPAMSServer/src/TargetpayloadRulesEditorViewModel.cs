using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class TargetpayloadRulesEditorViewModel : RuleBaseEditorViewModelBase<TargetPayloadRule>
    {
        public TargetpayloadRulesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService,
            IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot,
                ServerRoot.Instance.MasterData.TargetPayloadRules)
        {
            Entities.SortDescriptions.Clear();
        }

        protected override RuleBase CreateDto(TargetPayloadRule entity)
        {
            return TargetPayloadRuleTranslator.ToDTO(entity);
        }
    }
}
