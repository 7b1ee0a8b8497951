/*
 * Edits the tree of defect report action tags. The base class is given the DefectReportActions
 * master data collection and the EditDefectReportActions access code. CreateDto stamps each entity
 * with the defect actions tagset before translating it to a data access DTO.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Views;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using ListEntityBase = valtaZo.PAMS.DataAccess.ListEntityBase;
using Tag = valtaZo.Sylar.Modules.PAMS.Server.Tag;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    /// <summary>
    /// The EditorViewModel controlling the Defect Report Action Tags Editor UI
    /// </summary>
    internal class DefectReportActionTagsEditorViewModel : TreeEditorViewModelBase<Tag>
    {
        /// <summary>
        /// Master data from the server root, kept for the tagset lookup in CreateDto.
        /// </summary>
        private readonly MasterData _masterData;
        public DefectReportActionTagsEditorViewModel(
            IEventAggregator eventAggregator,
            IUnityContainer container,
            IStatusService statusService,
            IDataService dataService,
            ServerRoot serverRoot)
            : base(eventAggregator, dataService, serverRoot, masterDataCollection: serverRoot.MasterData.DefectReportActions, accessCode: AccessCode.EditDefectReportActions) 
        {
            _masterData = serverRoot.MasterData; 
        }
        protected override ListEntityBase CreateDto(Tag entity)
        {
            var tagset = _masterData.Tagsets.GetOrNewEntity((long)Server.TagsetCodes.DefectActions);
            // The tagset is set on the entity before translation so the resulting DTO carries it,
            // which also changes the caller's Tag object.
            entity.Tagset = tagset;
            return valtaZo.Sylar.Modules.PAMS.Server.Data.TagTranslator.ToDTO(entity);
        }
    }
}
