/*
 * Editor model for body-up-in-motion rules built on the master-entity editor base, which receives
 * the rule list from the injected ServerRoot and this editor's access code.
 */
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class BodyUpInMotionRulesEditorViewModel : MasterEntityEditorViewModelBase<BodyUpInMotionRule>
    {
        public BodyUpInMotionRulesEditorViewModel(IEventAggregator eventAggregator, IDataService pamsDataService, IStatusService statusService, ServerRoot serverRoot)
            : base(eventAggregator, pamsDataService, statusService, serverRoot, serverRoot.MasterData.BodyUpInMotionRules, AccessCode.bodyupinmotion_editor)
        {
            // This runs after the base constructor, so any sort descriptions set on Entities are
            // removed and rows keep the list's own order.
            this.Entities.SortDescriptions.Clear();
        }

        protected override valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto(BodyUpInMotionRule entity)
        {
            return BodyUpInMotionRuleTranslator.ToDTO(entity);
        }
    }
}
