/*
 * Shows the time span service's current date, in the active site's time zone, and its current
 * shift, and turns the user's pick of date or shift into a jump in replay time. Refresh fills the
 * controls from the service on load and on each Changed event. Pick reads the controls back and
 * sends the local start, as UTC, to Commands.OnSetTime.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Picks the day (and shift) to replay: shows the time span's date and shift in the site's time zone,
    /// and on a choice switches to replay at the start of that day or shift.
    /// </summary>
    public class DateShiftPickerView : UserControl
    {
        private readonly ITimeSpanService _timeSpanService;
        private readonly Root _root;
        private readonly DatePicker _datePicker = new DatePicker { Margin = new Thickness(2) };
        private readonly ComboBox _shiftComboBox = new ComboBox { DisplayMemberPath = nameof(Shift.Name), MinWidth = 80, Margin = new Thickness(2) };
        /// <summary>
        /// Set while Refresh writes to the controls, so the selection events those writes raise do
        /// not reach Pick and move the replay time.
        /// </summary>
        private bool _refreshing;

        public DateShiftPickerView(ITimeSpanService timeSpanService, Root root)
        {
            _timeSpanService = timeSpanService;
            _root = root;
            Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { _datePicker, _shiftComboBox } };
            _datePicker.SelectedDateChanged += (s, e) => Pick();
            _shiftComboBox.SelectionChanged += (s, e) => Pick();
            Loaded += (s, e) =>
            {
                _timeSpanService.Changed += TimeSpanService_Changed;
                Refresh();
            };
            Unloaded += (s, e) => _timeSpanService.Changed -= TimeSpanService_Changed;
        }

        private void TimeSpanService_Changed(object sender, TimeSpanChangedArgs e) => Refresh();

        private void Refresh()
        {
            _refreshing = true;
            _datePicker.SelectedDate = TimeZoneInfo.ConvertTimeFromUtc(_timeSpanService.GetCurrentUtcDate(), _root.ActiveSite.TimeZone).Date;
            _shiftComboBox.ItemsSource = _timeSpanService.Shifts;
            _shiftComboBox.SelectedItem = _timeSpanService.TryGetCurrentShift();
            _shiftComboBox.Visibility = _timeSpanService.Mode == TimeSpanMode.Shift ? Visibility.Visible : Visibility.Collapsed;
            _refreshing = false;
        }

        private void Pick()
        {
            if (_refreshing || !_datePicker.SelectedDate.HasValue)
                return;
            // A picked day plus a shift starting at 06:00 gives 06:00 local on that day; in other
            // modes, or with no shift selected, it gives local midnight.
            var localStart = _datePicker.SelectedDate.Value.Date;
            if (_timeSpanService.Mode == TimeSpanMode.Shift && _shiftComboBox.SelectedItem is Shift shift)
                localStart += shift.StartTimeOfDay;
            // Setting Past first sends OnSetTime down its past-mode branch, which changes the span
            // only when the time falls outside it.
            _root.TimeMode = TimeMode.Past;
            // The Unspecified kind makes ConvertTimeToUtc read the value as a time in the site's
            // zone.
            Infrastructure.Commands.OnSetTime(TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localStart, DateTimeKind.Unspecified), _root.ActiveSite.TimeZone));
        }
    }
}
