/*
 * Backs the shifts editor. It reuses the list-editor base for the shift master data and only
 * supplies the DTO conversion, which needs the active site's time zone.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using System;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal class ShiftsEditorPresentationModel : ListEditorViewModelBase<Shift>
    {
        #region Construction
        /// <summary>
        /// The shift list comes from ServerRoot.Instance, while the injected serverRoot is only
        /// passed on to the base.
        /// </summary>
        public ShiftsEditorPresentationModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, ServerRoot.Instance.MasterData.Shifts, AccessCode.ServerShiftsActivitiesEdit, true)
        {
        }
        #endregion Construction

        #region Methods
        /// <summary>
        /// Create a dto from the given entity.
        /// </summary>
        /// <param name="entity">the entity</param>
        /// <returns>the dto</returns>
        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(Shift entity)
        {
            // The active site's time zone is read from Root.Instance on each conversion, so the
            // site that is active at that moment is the one used.
            return ShiftTranslator.ToDTO(entity, Root.Instance.ActiveSite.TimeZone);
        }
        #endregion Methods
    }

}
