using System.Windows;
using System.Windows.Controls;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Edit list for pre-start check list rules, bound to the master data rule collection and gated
    /// by the rules edit access code.
    /// </summary>
    internal class PreStartCheckListRulesEditorViewModel : ListEditorViewModelBase<PreStartCheckListRule>
    {
        public PreStartCheckListRulesEditorViewModel(
            IEventAggregator eventAggregator, 
            IStatusService statusService, 
            IDataService dataService,
            ServerRoot serverRoot)
            : base(
            eventAggregator, 
            statusService,
            dataService, 
            serverRoot,
            serverRoot.MasterData.PreStartCheckListRules, 
            AccessCode.EditPreStartCheckListRules,
            false)
        {
            // Clears any sort descriptions on the entity view, so the grid keeps the collection's
            // own order instead of a sorted one.
            Entities.SortDescriptions.Clear();
        }


        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(PreStartCheckListRule entity)
        {
            // Each rule the base class turns into a data transfer object goes through the rule
            // translator.
            return PreStartCheckListRuleTranslator.ToDTO(entity);
        }
    }
}
