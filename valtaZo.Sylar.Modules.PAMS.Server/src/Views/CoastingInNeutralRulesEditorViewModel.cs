/*
 * Editor view model for coasting-in-neutral rules. It hands the generic master-entity editor base
 * the master CoastingInNeutralRules collection and defines how a rule becomes its data-access DTO.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;

using valtaZo.Sylar.Infrastructure;
using valtaZo.PAMS.DataAccess;

using valtaZo.Sylar.Modules.PAMS.Server.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class CoastingInNeutralRulesEditorViewModel : MasterEntityEditorViewModelBase<CoastingInNeutralRule>
    {
        /// <summary>
        /// Access is checked against AccessCode.PAMSServerBrakeOverheatingRulesEditorAccessCode,
        /// the same code the brake overheating editor uses.
        /// </summary>
        public CoastingInNeutralRulesEditorViewModel(IEventAggregator eventAggregator, IDataService pamsDataService, IStatusService statusService, ServerRoot serverRoot) 
            : base(eventAggregator, pamsDataService, statusService, serverRoot, serverRoot.MasterData.CoastingInNeutralRules, AccessCode.PAMSServerBrakeOverheatingRulesEditorAccessCode)
        {
            // Clear the sort description as they have no effect on mobile side.
            Entities.SortDescriptions.Clear();
        }

        /// <summary>
        /// The translator produces the DataAccess DTO for one coasting-in-neutral rule.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto(CoastingInNeutralRule entity)
        {
            return CoastingInNeutralRuleTranslator.ToDTO(entity);
        }
    }
}
