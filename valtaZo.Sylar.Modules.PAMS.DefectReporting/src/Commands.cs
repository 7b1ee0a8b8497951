/*
 * Provides two static commands: one opens a window to report a new defect for a device, the other
 * opens a window to edit an existing defect report. Each window is built on first use, reused
 * while it stays open, and dropped when it closes. On close, a result of true builds a data-access
 * DTO, commits it with the session token, and passes the report to the server root's active defect
 * reports. A commit failure is published as an error issue and shown in a message box, and the Try
 * method then returns false.
 */
using System;
using System.Linq;
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.DefectReporting.Windows;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using DataAccess = valtaZo.PAMS.DataAccess;
using DataService = valtaZo.PAMS.DataAccess.DataService;
using MessageBox = System.Windows.MessageBox;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
	public static class Commands
	{
		private static readonly DelegateCommand<Device> _newDefectReport = new DelegateCommand<Device>(ExecuteNewDefectReport);
		private static readonly DelegateCommand<DefectReport> _editDefectReport = new DelegateCommand<DefectReport>(ExecuteEditDefectReport);

		public static DelegateCommand<Device> NewDefectReport
		{
			get { return _newDefectReport; }
		}

		public static DelegateCommand<DefectReport> EditDefectReport
		{
			get { return _editDefectReport; }
		}

		private static SendDefectReportWindow _sendDefectReportWindow;
		private static EditDefectReportWindow _editDefectReportWindow;

		private static void ExecuteNewDefectReport(Device device)
		{
			InitializeNewDefectWindow();
			// A null device opens the window with no device preselected.
			if (device != null)
			{
				_sendDefectReportWindow.SelectedDevice = device;
			}
			_sendDefectReportWindow.Show();
		}

		private static void ExecuteEditDefectReport(DefectReport defect)
		{
			InitializeEditDefectWindow();
			if (defect != null)
			{
				_editDefectReportWindow.SetDefectReport(defect);
			}
			_editDefectReportWindow.Show();
		}

		#region Create New Defect Window

		private static void InitializeNewDefectWindow()
		{
			if (_sendDefectReportWindow == null)
			{
				_sendDefectReportWindow = new SendDefectReportWindow();
				_sendDefectReportWindow.Closed += (sender, e) => NewDefectWindowOnClosed();
			}

			// The owner and the sorted lists of named devices and operators are set on every call,
			// so a window that is already open gets refreshed lists.
			_sendDefectReportWindow.Owner = Application.Current.MainWindow;
			// The LINQ query is deferred, so it runs when the window enumerates it, not here.
			_sendDefectReportWindow.Devices = ServerRoot.Instance.MasterData.Devices
				.Where(d => !string.IsNullOrEmpty(d.Name))
				.OrderBy(d => d.Name);
			_sendDefectReportWindow.Operators = ServerRoot.Instance.MasterData.Operators
				.Where(d => !string.IsNullOrEmpty(d.Name))
				.OrderBy(d => d.Name);
		}

		private static void NewDefectWindowOnClosed()
		{
			if (_sendDefectReportWindow.Result == true)
			{
				var newDefect = _sendDefectReportWindow.GetDefectReport();
				// The device and defect are looked up by the ids selected in the window, through
				// GetOrNewEntity on the master data.
				newDefect.Device = ServerRoot.Instance.MasterData.Devices.GetOrNewEntity(_sendDefectReportWindow.SelectedDevice.Id);
				newDefect.Defect = ServerRoot.Instance.MasterData.VehicleDefects.GetOrNewEntity(_sendDefectReportWindow.SelectedDefect.Id);
				TryAddDefect(newDefect);
			}
			// Cleared so the next command builds a new window, because a closed WPF window cannot
			// be shown again.
			_sendDefectReportWindow = null;
		}

		#endregion

		#region Edit Defect Window

		private static void InitializeEditDefectWindow()
		{
			if (_editDefectReportWindow == null)
			{
				_editDefectReportWindow = new EditDefectReportWindow();
				_editDefectReportWindow.Closed += (sender, e) => EditDefectWindowOnClosed();
			}

			_editDefectReportWindow.Owner = Application.Current.MainWindow;
			_editDefectReportWindow.Operators = ServerRoot.Instance.MasterData.Operators
				.Where(d => !string.IsNullOrEmpty(d.Name))
				.OrderBy(d => d.Name);
		}

		private static void EditDefectWindowOnClosed()
		{
			if (_editDefectReportWindow.Result == true)
			{
				TryEditDefect(_editDefectReportWindow.GetDefectReport());
			}
			_editDefectReportWindow = null;
		}

		#endregion

		#region Commit Stuff

		/// <summary>
		/// Commits only the id and status and does not update the server root.
		/// </summary>
		internal static bool TryCommitStatusEdit(DefectReport editedDefect)
		{
			var defect = new[]
			{
				new DataAccess.DefectReport
				{
					Id = editedDefect.Id,
					Status = editedDefect.Status
				}
			};

			try
			{
				new DataService().CommitEntities(ServerRoot.Instance.SessionToken, defect);
			}
			catch (Exception ex)
			{
				HandleCommitException(ex);
				return false;
			}
			return true;
		}

		private static bool TryAddDefect(DefectReport createdDefect)
		{
			var defect = new DataAccess.DefectReport[]
			{
				new DataAccess.DefectReport
				{
					// The id starts at 0. After the commit, the id read from this same DTO
					// instance is copied into the report.
					Id = 0,
					DeviceId = (int) createdDefect.Device.Id,
					PredefinedDefectId = (int)createdDefect.Defect.Id,
										
				}
			};

			defect[0] = PopulateDefectReportDTO(defect[0], createdDefect);
			try
			{
				new DataService().CommitEntities(ServerRoot.Instance.SessionToken, defect);
			}
			catch (Exception ex)
			{
				HandleCommitException(ex);
				return false;
			}

			createdDefect.Id = defect[0].Id;
			if (defect.Count() > 0)
				UpdateServerRoot(createdDefect);

			return true;
		}

		private static bool TryEditDefect(DefectReport editedDefect)
		{
			var defect = new DataAccess.DefectReport[]
			{
				new DataAccess.DefectReport
				{
					Id = editedDefect.Id,					
				}
			};

			// The edit DTO carries the id set above plus the fields copied by
			// PopulateDefectReportDTO.
			defect[0] = PopulateDefectReportDTO(defect[0], editedDefect);
			try
			{
				new DataService().CommitEntities(ServerRoot.Instance.SessionToken, defect);
			}
			catch (Exception ex)
			{
				HandleCommitException(ex);
				return false;
			}

			if (defect.Count() > 0)
				UpdateServerRoot(editedDefect);

			return true;
		}

		private static DataAccess.DefectReport PopulateDefectReportDTO(DataAccess.DefectReport dto, DefectReport icDefectReport)
		{
			// Due date and status are always copied. Reporter, assignee, work order and notes are
			// copied only when non-null, so a null leaves the DTO's value as it was.
			dto.UtcRepairDueDate = icDefectReport.UtcRepairDueDate;
			if (icDefectReport.ReportedBy != null)
				dto.ReportedById = (int)icDefectReport.ReportedBy.Id;
			if (icDefectReport.AssignedTo != null)
				dto.AssignedTo = icDefectReport.AssignedTo;
			if (icDefectReport.WorkOrder != null)
				dto.WorkOrder = icDefectReport.WorkOrder;
			if (icDefectReport.Notes != null)
				dto.Notes = icDefectReport.Notes;
			dto.Status = icDefectReport.Status;
			return dto;
		}

		private static void UpdateServerRoot(valtaZo.Sylar.Modules.PAMS.Server.DefectReport defect)
		{
			var updateCollections = new System.Collections.Generic.List<valtaZo.Sylar.Modules.PAMS.Server.DefectReport>();
			updateCollections.Add(defect);
			if (updateCollections.Count > 0)
			{
				valtaZo.Sylar.Modules.PAMS.Server.ServerRoot.Instance.UpdateActiveDefectReports(updateCollections);
			}
		}

		#endregion

		private static void HandleCommitException(Exception ex)
		{
			// The issue carries the full exception text, while the dialog shows only the exception
			// message.
			var issue = new ReportIssueEventArgs(null, ex.Message, "iControl", IssueLevel.Error, new CommitError { Exception = ex.ToString() });
			var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
			// The issue is published only if the service locator returns an aggregator; the dialog
			// is shown either way.
			if (eventAggregator != null)
				eventAggregator.GetEvent<ReportIssueEvent>().Publish(issue);
			ShowErrorDialog("Failed to commit changes: " + ex.Message);
		}

		private static void ShowErrorDialog(string message)
		{
			MessageBox.Show(Application.Current.MainWindow, message, "iControl error", MessageBoxButton.OK, MessageBoxImage.Error);
		}
	}
}
