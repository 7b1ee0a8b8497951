/*
 * User control for choosing a repair due date, either as a fixed option in a combo box or as a
 * specific date in a date picker that works in the active site's local time. SetDefectReport loads
 * a report's UTC date into the controls, and a change in either control raises
 * SelectedValueChanged. Callers then use IsUpdated and GetSelectedValue to read the result back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting
{
	/// <summary>
	/// Interaction logic for RepairDueDateSelector.xaml
	/// </summary>
	public partial class RepairDueDateSelector : UserControl
	{
		private readonly IList<string> _defectReportRepairdueDates = new List<string>();

		/// <summary>
		/// UTC due date taken from the last loaded report; IsUpdated compares against it.
		/// </summary>
		private DateTime? _initialValue;

		public RepairDueDateSelector()
		{
			InitializeComponent();
			SetupDueDates();
		}

		public event EventHandler SelectedValueChanged;

		private void SetupDueDates()
		{
			RepairDueDates = RepairDueOption.Options;
		}

		/// <summary>
		/// A null report leaves the control unchanged. A report without a date selects No date; a
		/// marker date selects its option; any other date selects Pick a date and fills the picker
		/// in site-local time.
		/// </summary>
		internal void SetDefectReport(valtaZo.Sylar.Modules.PAMS.Server.DefectReport defect)
		{
			if (defect != null)
			{
				this._initialValue = defect.UtcRepairDueDate;

				if (defect.UtcRepairDueDate.HasValue)
				{
					if (defect.UtcRepairDueDate.HasValue)
					{
						this.SelectedDueDateOption = GetDefectRepairDueDateOption(defect);
						if (this.SelectedDueDateOption == RepairDueOption.PickADateOption)
						{
							SelectedRepairDate = TimeZoneInfo.ConvertTimeFromUtc(defect.UtcRepairDueDate.Value, Root.Instance.ActiveSite.TimeZone);
						}
					}
				}
				else
				{
					this.SelectedDueDateOption = RepairDueOption.NoDateOption;
				}
			}
		}

		/// <summary>
		/// Exact match of the UTC date against the option dates; no match falls back to Pick a
		/// date.
		/// </summary>
		private RepairDueOption GetDefectRepairDueDateOption(valtaZo.Sylar.Modules.PAMS.Server.DefectReport _defectReport)
		{
			if (_defectReport.UtcRepairDueDate.HasValue)
			{
				RepairDueOption repairDueDate = RepairDueOption.Options.FirstOrDefault(
					o => o.DateValue == _defectReport.UtcRepairDueDate.Value);
				return (repairDueDate == null) ? RepairDueOption.PickADateOption : repairDueDate;
			}
			else
			{
				return RepairDueOption.PickADateOption;
			}
		}

		public DateTime? SelectedRepairDate
		{
			get { return this._repairDatepicker.Value; }
			set
			{
				if (value != null)
				{
					this._repairDatepicker.Value = value.Value;
				}
				else
				{
					this._repairDatepicker.Value = null;
				}
			}
		}

		/// <summary>
		/// No date clears the picker. Pick a date seeds the picker with the site's current time
		/// when it is empty or holds a marker date's ticks, so a marker never shows as a picked
		/// date.
		/// </summary>
		private void RepairDueComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.SelectedDueDateOption == RepairDueOption.NoDateOption)
			{
				this.SelectedRepairDate = null;
			}
			if (this.SelectedDueDateOption == RepairDueOption.PickADateOption)
			{
				if (this.SelectedRepairDate == null)
				{
					this.SelectedRepairDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, Root.Instance.ActiveSite.TimeZone);
				}
				else
				{
					foreach (var dueDate in RepairDueOption.Options)
					{
						if (this.SelectedRepairDate.Value.Ticks == dueDate.DateValue.GetValueOrDefault().Ticks)
						{
							this.SelectedRepairDate = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, Root.Instance.ActiveSite.TimeZone);
							break;
						}
					}
				}
			}
			OnSelectedValueChanged();
		}

		private void OnSelectedValueChanged()
		{
			// Copying the handler to a local stops an unsubscribe between the null check and the
			// call from causing a null call.
			var selectedValueChanged = SelectedValueChanged;
			if (selectedValueChanged != null)
				selectedValueChanged(this, new EventArgs());
		}

		public IList<RepairDueOption> RepairDueDates
		{
			get { return this._repairDueComboBox.ItemsSource as IList<RepairDueOption>; }
			set { this._repairDueComboBox.ItemsSource = value; }
		}

		private RepairDueOption SelectedDueDateOption
		{
			get { return this._repairDueComboBox.SelectedItem as RepairDueOption; }
			set { this._repairDueComboBox.SelectedItem = value; }
		}

		/// <summary>
		/// Compares the picker, not the combo box, with the loaded date in site time. For example,
		/// no loaded date and an empty picker give false, while a loaded date and a cleared picker
		/// give true.
		/// </summary>
		internal bool IsUpdated()
		{
			if (this._initialValue != null)
			{
				if (this.SelectedRepairDate != null)
				{
					return !(TimeZoneInfo.ConvertTimeFromUtc(this._initialValue.Value, Root.Instance.ActiveSite.TimeZone).Ticks == this.SelectedRepairDate.Value.Ticks);
				}
				return true;
			}
			else
				return this.SelectedRepairDate != null;
		}

		/// <summary>
		/// Gives null for no selection or No date, the picker's date converted back to UTC for Pick
		/// a date, and otherwise the option's marker date.
		/// </summary>
		internal DateTime? GetSelectedValue()
		{
			if (this.SelectedDueDateOption == null || this.SelectedDueDateOption == RepairDueOption.NoDateOption)
				return null;

			if (this.SelectedDueDateOption == RepairDueOption.PickADateOption)
				return this.SelectedRepairDate.HasValue ? TimeZoneInfo.ConvertTimeToUtc(this.SelectedRepairDate.Value, Root.Instance.ActiveSite.TimeZone) : (DateTime?)null;

			return this.SelectedDueDateOption.DateValue;
		}

		/// <summary>
		/// Any picker change counts as a change of selection for subscribers.
		/// </summary>
		private void RepairDatepicker_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
		{
			OnSelectedValueChanged();
		}
	}
}
