using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
	/// <summary>View model class for the required versions editor.</summary>
	class RequiredVersionsEditorViewModel : ListEditorViewModelBase<RequiredVersion>
	{
		#region Fields (2)

		private VersionEntity[] _versionEntities = new VersionEntity[] { };
		#endregion Fields

		#region Constructors (1)

		/// <summary>Initialize instance.</summary>
		public RequiredVersionsEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IEventBasedAsynchronousDataService dataService, ServerRoot serverRoot)
			: base(eventAggregator, statusService, dataService, serverRoot,
				serverRoot.MasterData.RequiredVersions, AccessCode.MasterData_Devices)
		{
			// Do not sort
			Entities.SortDescriptions.Clear();
		}

		#endregion Constructors

		#region Methods (8)

		// Private Methods (5) 

		private void RegisterEventHandlers()
		{
		}

		private void UnregisterEventHandlers()
		{
		}

		private void Update()
		{
			// Get versions from server
			var service = new EventBasedAsynchronousDataService();
			service.GetVersionsCompleted += _pamsDataService_GetVersionsCompleted;
			service.GetVersionsAsync(ServerRoot.SessionToken, ListFilter.CurrentStateAndRevision, null, this);
		}

		private void OnVersionEntitiesChanged()
		{
			// Make sure the edit controls get updated with new values
			RaisePropertyChanged(nameof(ExistingPlatformNames));
			RaisePropertyChanged(nameof(ExistingModuleNames));
			RaisePropertyChanged(nameof(ExistingVersionStrings));
		}

		// Public Methods (2) 

		public override void ViewLoaded(Window window)
		{
			base.ViewLoaded(window);
			RegisterEventHandlers();
			Update();
		}

		public override void ViewUnloaded()
		{
			base.ViewUnloaded();
			UnregisterEventHandlers();
		}
		#endregion  Methods

		#region Event Handlers (1)
		private void _pamsDataService_GetVersionsCompleted(object sender, GetListCompletedEventArgs<SoftwareVersion> e)
		{
			if (e.UserState == this && e.Error == null && !e.Cancelled)
			{
				_versionEntities = e.Entities.Select(dto => dto.ToEntity(ServerRoot.Instance.MasterData)).ToArray();
				OnVersionEntitiesChanged();
			}
		}
		#endregion Event Handlers

		#region Methods (3)

		protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(RequiredVersion entity)
		{
			return entity.ToDTO();
		}

		#endregion Methods

		#region Properties (3)

		/// <summary>Platform names from the collection of required versions and from the version editor are traversed and returned as an aggregation of all names.</summary>
		public IEnumerable<string> ExistingPlatformNames =>
			_versionEntities.Select(v => v.PlatformName)
			.Concat(ServerRoot.Instance.MasterData.RequiredVersions.Select(e => e.Platform))
			.Distinct().OrderBy(s => s);

		/// <summary>Module names from the collection of required versions and from the version editor are traversed and returned as an aggregation of all names.</summary>
		public IEnumerable<string> ExistingModuleNames =>
			_versionEntities.Select(v => v.ModuleName)
			.Concat(ServerRoot.Instance.MasterData.RequiredVersions.Select(e => e.Name))
			.Distinct().OrderBy(s => s);

		/// <summary>Version strings of a selected (required) module from the collection of required versions and from the version editor are traversed and returned as an aggregation of all strings.</summary>
		public IEnumerable<string> ExistingVersionStrings
		{
			get
			{
				var vm = Entities.CurrentItem as RequiredVersion;
				if (vm != null && !string.IsNullOrEmpty(vm.Name))
				{
					return
						_versionEntities.Where(v => v.ModuleName == vm.Name).Select(v => v.Version)
						.Concat(ServerRoot.Instance.MasterData.RequiredVersions.Where(v => v.Name == vm.Name).Select(v => v.Code))
						.Distinct().OrderBy(o => o);
				}
				return new string[] { };
			}
		}
		#endregion Properties
	}
}
