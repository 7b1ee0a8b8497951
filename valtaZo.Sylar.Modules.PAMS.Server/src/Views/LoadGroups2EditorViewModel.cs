/*
 * Edits the LoadGroupII collection as a tree under the LoadGroups2 access code, and turns each
 * load group into its data access form through the tag translator.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Infrastructure;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class LoadGroups2EditorViewModel : TreeEditorViewModelBase<LoadGroupII>
    {
        /// <summary>
        /// The collection is taken from the static ServerRoot.Instance, not from the serverRoot
        /// argument.
        /// </summary>
        public LoadGroups2EditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, valtaZo.PAMS.DataAccess.IDataService dataService, ServerRoot serverRoot) :
            base(eventAggregator, dataService, serverRoot, ServerRoot.Instance.MasterData.LoadGroupIIs, valtaZo.PAMS.DataAccess.AccessCode.LoadGroups2, true)
        {
        }

        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(LoadGroupII entity)
        {
            return TagTranslator.ToDTO(entity);
        }
    }
}
