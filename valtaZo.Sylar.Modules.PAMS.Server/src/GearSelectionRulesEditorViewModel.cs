/*
 * Editor view model for gear selection rules, built on the shared master-entity editor with the
 * gear selection rule collection from server master data and the general rule-commands access
 * code. It adds two things: it drops the default sorting and it converts a rule into its
 * data-access form.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// GearSelectionRule view model.
    /// </summary>
    public class GearSelectionRulesEditorViewModel : MasterEntityEditorViewModelBase<GearSelectionRule>
    {
        /// <summary>
        /// Runs after the base constructor, so it removes any sort descriptions Entities holds by
        /// then, and rows stay in collection order.
        /// </summary>
        public GearSelectionRulesEditorViewModel(IEventAggregator eventAggregator, IDataService pamsDataService,
            IStatusService statusService, ServerRoot serverRoot)
            : base(eventAggregator, pamsDataService, statusService, serverRoot, serverRoot.MasterData.GearSelectionRules, AccessCode.PAMSObjectRulesGeneralCommands)
        {
            // Clear the sort descriptions.
            this.Entities.SortDescriptions.Clear();
        }

        /// <summary>
        /// Used by the base to get the data-access form of a gear selection rule; the rule's
        /// translator does the conversion.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto(GearSelectionRule entity)
        {
            return GearSelectionRuleTranslator.ToDTO(entity);
        }
    }
}
