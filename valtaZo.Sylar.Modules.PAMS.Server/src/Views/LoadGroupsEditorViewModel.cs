/*
 * Tree editor for load groups. It passes the master data's load-group collection, the Load_Group
 * access code and a true flag to the generic tree-editor base. It converts an entity to its
 * transfer object through LoadGroupTranslator whenever the base asks for one.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class LoadGroupsEditorViewModel : TreeEditorViewModelBase<LoadGroup>
    {
        public LoadGroupsEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, dataService, serverRoot, serverRoot.MasterData.LoadGroups, AccessCode.Load_Group, true)
        {
            
        }

        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(LoadGroup entity)
        {
            return LoadGroupTranslator.ToDTO(entity);
        }
    }
}
