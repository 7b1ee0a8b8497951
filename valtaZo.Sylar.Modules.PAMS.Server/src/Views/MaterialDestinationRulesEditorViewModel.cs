/*
 * Master entity editor for material destination rules, built on the shared editor base with the
 * rules collection and its edit access code. It supplies the transfer object translation that the
 * base asks for.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class MaterialDestinationRulesEditorViewModel : MasterEntityEditorViewModelBase<MaterialDestinationRule>
    {
        public MaterialDestinationRulesEditorViewModel(
            IEventAggregator eventAggregator, 
            IDataService pamsDataService,
            Sylar.Infrastructure.IStatusService statusService,
            ServerRoot serverRoot)
            : base(eventAggregator, 
            pamsDataService,
            statusService,
            serverRoot, 
            serverRoot.MasterData.MaterialDestinationRules, 
            AccessCode.EditMaterialDestinationRules)
        {
            // Clearing the sort descriptions shows the rules in the collection's own order.
            Entities.SortDescriptions.Clear();
        }


        protected override valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto(MaterialDestinationRule entity)
        {
            return Data.MaterialDestinationRuleTranslator.ToDTO(entity);
        }
    }
}
