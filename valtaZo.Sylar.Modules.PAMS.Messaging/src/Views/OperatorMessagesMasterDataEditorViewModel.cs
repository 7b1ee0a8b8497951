/*
 * Adapts the shared list editor base to the predefined operator messages in the server master
 * data. It passes AccessCode.Data_Messages and that list to the base constructor.
 */
using Microsoft.Practices.Prism.Events;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    /// <summary>
    /// List editor of the predefined operator messages (master data).
    /// </summary>
    internal class OperatorMessagesMasterDataEditorViewModel : ListEditorViewModelBase<PredefinedOperatorMessage>
    {
        public OperatorMessagesMasterDataEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.OperatorMessages, AccessCode.Data_Messages, true)
        {
        }

        /// <summary>
        /// Gives the base class the DTO form of an entity, built by
        /// PredefinedOperatorMessageTranslator.
        /// </summary>
        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(PredefinedOperatorMessage entity)
        {
            return PredefinedOperatorMessageTranslator.ToDTO(entity);
        }
    }
}
