/*
 * Editor view model for the fixed-object list of master data. It gives the list editor base the
 * server root's FixedObjects collection and converts each entity to a transfer object through
 * FixedObjectTranslator. It also exposes the master data spatial models as a read-only collection.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System.Collections.ObjectModel;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class FixedObjectEditorViewModel
        : ListEditorViewModelBase<FixedObject>
    {
        #region Constructor

        /// <summary>
        /// The base call reads serverRoot.MasterData.FixedObjects, so serverRoot must be non-null
        /// when the view model is constructed.
        /// </summary>
        public FixedObjectEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.FixedObjects, default(AccessCode), true)
        {
        }

        #endregion

        #region ListEditorViewModelBase<FixedObject> methods

        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(FixedObject entity)
        {
            return FixedObjectTranslator.ToDTO(entity);
        }

        #endregion

        #region Public properties

        public ReadOnlyObservableCollection<SpatialModel> SpatialModels
        {
            // A new read-only wrapper is built on every get, and it reads ServerRoot.Instance
            // rather than the root passed to the constructor. The wrapper still reflects later
            // additions and removals in the underlying collection.
            get { return new ReadOnlyObservableCollection<SpatialModel>(ServerRoot.Instance.MasterData.SpatialModels); }
        }

        #endregion
    }
}
