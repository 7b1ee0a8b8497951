/*
 * Lets users edit the service brake rules held in the server's master data, using the
 * master-entity editor base class for the list handling. The constructor passes the base the
 * services, the ServiceBrakeRules collection and an access code. CreateDto turns one rule into its
 * data-access form.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class ServiceBrakeRulesEditorViewModel : MasterEntityEditorViewModelBase<ServiceBrakeRule>
    {
        public ServiceBrakeRulesEditorViewModel(IEventAggregator eventAggregator, IDataService pamsDataService,
            IStatusService statusService, ServerRoot serverRoot)
            : base(eventAggregator, pamsDataService, statusService, serverRoot,
                serverRoot.MasterData.ServiceBrakeRules, AccessCode.geoservertransmissionabuse)
        {
            // Removes any sort descriptions on the Entities view, so rules appear in the order of
            // the underlying collection.
            Entities.SortDescriptions.Clear();
        }

        /// <summary>
        /// Gives the base class the data-access form of a rule, built by
        /// ServiceBrakeRuleTranslator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.MasterEntityBase CreateDto(ServiceBrakeRule entity)
        {
            return ServiceBrakeRuleTranslator.ToDTO(entity);
        }
    }
}
