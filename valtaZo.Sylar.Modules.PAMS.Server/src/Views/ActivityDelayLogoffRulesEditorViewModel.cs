/*
 * Editor model for activity/delay logoff rules. The shared rule-editor base does the work on the
 * logoff rule list taken from ServerRoot.Instance master data, and this class only adds the DTO
 * mapping.
 */
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class ActivityDelayLogoffRulesEditorViewModel : RuleBaseEditorViewModelBase<ActivityDelayLogoffRule>
    {
        public ActivityDelayLogoffRulesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, ServerRoot.Instance.MasterData.ActivityDelayLogoffRules)
        {
        }

        /// <summary>
        /// This override adds nothing beyond the base behaviour for a newly added rule.
        /// </summary>
        protected override void OnNewEntityAdded(RuleBase newEntity)
        {
            base.OnNewEntityAdded(newEntity);
        }

        protected override valtaZo.PAMS.DataAccess.RuleBase CreateDto(ActivityDelayLogoffRule entity)
        {
            return ActivityDelayLogoffRuleTranslator.ToDTO(entity);
        }
    }
}
