/*
 * Keeps, for one device's dashboard cell, the live defect reports that belong to that device and
 * three counts by severity band. BindDevice seeds the list from the server root's
 * LiveDefectReports, counts once, then subscribes to that collection's CollectionChanged;
 * UnbindDevice removes the subscription. Each later change adds or removes matching reports, then
 * recounts and raises change notifications for UDefects, HDefects and LDefects. While the root's
 * TimeMode is Past, live changes are ignored.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Dashboard
{
	public class DefectCountCellViewModel : DataCellViewModelBase
	{
		//----------------------------------------------------------------------

		public int _uDefects;
		public int _hDefects;
		public int _lDefects;
		/// <summary>
		/// Read only for its TimeMode, which decides whether live collection changes are applied.
		/// </summary>
		private readonly Root _root;

		//----------------------------------------------------------------------

		private ObservableCollection<DefectReport> _activeDefects = new ObservableCollection<DefectReport>();

		//----------------------------------------------------------------------

		public DefectCountCellViewModel(Device device, ServerRoot serverRoot, Root root) : base(device, serverRoot)
		{
			_root = root;
		}

		//----------------------------------------------------------------------

		public override void BindDevice()
		{
			// Now add all the current active defects
			foreach (DefectReport dr in _serverRoot.LiveDefectReports)
			{
				// Reports for other devices are filtered out inside AddDefectReport, so the whole
				// live collection can be passed through here.
				AddDefectReport(dr);
			}

			// Set Defect count on start
			ModifyDefectCounts();

			// Now listen for changes, add and remove accordingly
			_serverRoot.LiveDefectReports.CollectionChanged += ActiveDefects_CollectionChanged;
		}

		//----------------------------------------------------------------------

		public override void UnbindDevice()
		{
			// Remove CollectionChanged event handler from serverRoot
			_serverRoot.LiveDefectReports.CollectionChanged -= ActiveDefects_CollectionChanged;
		}

		//----------------------------------------------------------------------

		private void ActiveDefects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Returning here also skips the recount, so in Past mode the cell keeps the list and
			// counts it already showed.
			if (_root.TimeMode == TimeMode.Past)
				return;

			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (DefectReport dr in e.NewItems)
				{
					AddDefectReport(dr);
				}
			}

			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (DefectReport dr in e.OldItems)
				{
					RemoveDefectReport(dr);
				}
			}

			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				Clear();
			}

			// The counts are rebuilt after every change that was not skipped, whatever its action.
			ModifyDefectCounts();
		}

		//----------------------------------------------------------------------

		private void Clear()
		{
			// The counts are zeroed through setters that raise no notification; the recount that
			// follows in the handler raises them.
			ActiveDefects.Clear();

			UDefects = 0;
			HDefects = 0;
			LDefects = 0;
		}

		//----------------------------------------------------------------------

		private void RemoveDefectReport(DefectReport dr)
		{
			// Reports are matched to this cell by device name, not by device object reference.
			if (dr.Device.Name != _device.Name) return;

			if (ActiveDefects.Contains(dr))
			{
				ActiveDefects.Remove(dr);
			}
		}

		//----------------------------------------------------------------------

		private void AddDefectReport(DefectReport dr)
		{
			if (dr.Device.Name != _device.Name) return;

			if (ActiveDefects.Contains(dr)) return; // Do not add twice

			ActiveDefects.Add(dr);
		}

		//----------------------------------------------------------------------
		//----- Sets count on cell on startup & changed
		private void ModifyDefectCounts()
		{
			// The counts are rebuilt from scratch on each call rather than adjusted incrementally.
			this._uDefects = 0;
			this._hDefects = 0;
			this._lDefects = 0;

			foreach (DefectReport report in this.ActiveDefects)
			{
				// The three tests split severity into disjoint bands, so each report is counted
				// exactly once: 200 counts as U, 150 as H and 100 as L.
				if (report.Defect.Severity >= 192)
				{
					this._uDefects++;
				}

				if (report.Defect.Severity < 192 && report.Defect.Severity >= 128)
				{
					this._hDefects++;
				}

				if (report.Defect.Severity < 128)
				{
					this._lDefects++;
				}
			}

			// The fields are written directly, and the property setters raise nothing, so
			// notifications for all three counts are raised here in one step.
			OnCountChanged();
		}

		//----------------------------------------------------------------------

		private void OnCountChanged()
		{
			this.RaisePropertyChanged("UDefects");
			this.RaisePropertyChanged("HDefects");
			this.RaisePropertyChanged("LDefects");
		}

		//----------------------------------------------------------------------

		public int UDefects
		{
			get { return this._uDefects; }
			set { this._uDefects = value; }
		}

		//----------------------------------------------------------------------

		public int HDefects
		{
			get { return this._hDefects; }
			set { this._hDefects = value; }
		}

		//----------------------------------------------------------------------

		public int LDefects
		{
			get { return this._lDefects; }
			set { this._lDefects = value; }
		}

		//----------------------------------------------------------------------

		public ObservableCollection<DefectReport> ActiveDefects
		{
			get { return this._activeDefects; }
			set { this._activeDefects = value; }
		}
	}
}
