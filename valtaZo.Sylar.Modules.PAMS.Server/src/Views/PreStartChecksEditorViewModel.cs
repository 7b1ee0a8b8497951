/*
 * Gives the pre-start checks editor the list logic of the generic list editor base class. The
 * constructor passes the master-data pre-start check collection and the editor's access code to
 * the base class, and CreateDto converts an entity for the data layer. Defects supplies the
 * vehicle defect list to the view's defect drop-down.
 */
using System.Collections.ObjectModel;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>View model class for the pre-start check editor.</summary>
	class PreStartChecksEditorViewModel : ListEditorViewModelBase<PreStartCheck>
	{
		#region Constructors (1)

		/// <summary>Initialize instance.</summary>
		public PreStartChecksEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
			: base(eventAggregator, statusService, dataService, serverRoot,
				ServerRoot.Instance.MasterData.PreStartChecks, AccessCode.PreStartChecksEditor)
		{ }


		#endregion Constructors

		#region Methods (1)

		protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(PreStartCheck entity)
		{
			// The entity does its own DTO conversion.
			return entity.ToDTO();
		}

		#endregion Methods

		#region Properties (1)

		/// <summary>
		/// A new read-only wrapper is made on each get; it wraps the master-data collection rather
		/// than copying it.
		/// </summary>
		public ReadOnlyObservableCollection<PredefinedDefect> Defects => new ReadOnlyObservableCollection<PredefinedDefect>(ServerRoot.Instance.MasterData.VehicleDefects);

		#endregion Properties
	}
}
