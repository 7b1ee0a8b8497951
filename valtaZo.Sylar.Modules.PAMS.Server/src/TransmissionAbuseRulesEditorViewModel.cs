/*
 * Lets users edit the transmission abuse rules in the server's master data, using the
 * master-entity editor base class for list handling. The constructor gives the base the services,
 * the TransmissionAbuseRules collection and the access code AccessCode.geoservertransmissionabuse.
 * CreateDto builds the data-access form of one rule.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class TransmissionAbuseRulesEditorViewModel : MasterEntityEditorViewModelBase<TransmissionAbuseRule>
    {
        public TransmissionAbuseRulesEditorViewModel(IEventAggregator eventAggregator, IDataService pamsDataService,
            IStatusService statusService, ServerRoot serverRoot)
            : base(eventAggregator, pamsDataService, statusService, serverRoot,
                serverRoot.MasterData.TransmissionAbuseRules, AccessCode.geoservertransmissionabuse)
        {
            // Removes any sort descriptions on the Entities view, so rows keep the order of the
            // underlying collection.
            Entities.SortDescriptions.Clear();
        }

        /// <summary>
        /// Maps one rule to its data-access MasterEntityBase through
        /// TransmissionAbuseRuleTranslator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto(TransmissionAbuseRule entity)
        {
            return TransmissionAbuseRuleTranslator.ToDTO(entity);
        }
    }
}
