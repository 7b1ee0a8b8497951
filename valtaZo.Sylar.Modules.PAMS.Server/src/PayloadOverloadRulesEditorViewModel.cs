/*
 * Edits payload overload rules through the shared master-entity editor base. The base receives the
 * server's payload overload rule collection and the matching access code, and this class adds only
 * the DTO translation and the removal of sorting.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class PayloadOverloadRulesEditorViewModel : MasterEntityEditorViewModelBase<PayloadOverloadRule>
    {
        //
        // Constructors
        //

        public PayloadOverloadRulesEditorViewModel(IEventAggregator eventAggregator,
                                       IDataService pamsDataService, IStatusService statusService, ServerRoot serverRoot)
          : base(eventAggregator, pamsDataService, statusService, serverRoot, serverRoot.MasterData.PayloadOverloadRules, AccessCode.PayloadOverloadRules)
        {
            // Clearing the sort descriptions leaves the rows in the order of the underlying
            // collection.
            Entities.SortDescriptions.Clear();
        }

        //
        // Protected methods
        //

        protected override valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto(PayloadOverloadRule entity)
        {
            return PayloadOverloadRuleTranslator.ToDTO(entity);
        }
    }
}
