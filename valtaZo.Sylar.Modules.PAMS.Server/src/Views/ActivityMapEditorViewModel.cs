/*
 * Editor model for activity map rules. The shared rule-editor base works on the ActivityMapRules
 * list of the injected ServerRoot, and CreateDto converts each rule to its data-access form
 * through ActivityMapRuleTranslator.
 */
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class ActivityMapEditorViewModel : RuleBaseEditorViewModelBase<ActivityMapRule>
    {
        public ActivityMapEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.ActivityMapRules)
        {
        }

        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(ActivityMapRule entity)
        {
            return ActivityMapRuleTranslator.ToDTO(entity);
        }
    }
}
