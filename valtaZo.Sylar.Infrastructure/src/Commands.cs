/*
 * Holds the application-wide commands and their handlers as static members. They include composite
 * commands that windows register their parts with, delegate commands for selection, time and unit
 * visibility, and a routed activation command. The event aggregator and the time span service are
 * resolved from the service locator on first use, so the locator must be ready before any time or
 * activation command runs. OnSetTime is the shared path for jumps in time: it moves to past mode,
 * changes the selected date and shift when needed and then sets Root's replay time.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace valtaZo.Sylar.Infrastructure
{
    public static class Commands
    {
        public static void OnActivate(object sender, object map, object entity)
        {
            // A null entity is ignored: nothing is logged, selected or published.
            if (entity != null)
            {
                Trace.WriteLine("Activate: " + entity + " Sender: " + sender + " Map: " + map);
                var selectable = entity as ISelectable;
                // An entity that is not selectable is still published, only not selected.
                if (selectable != null)
                {
                    selectable.IsSelected = true;
                }
                _eventAggregator.Value.GetEvent<ActivateEvent>()
                    .Publish(new ActivateEventArgs { Sender = sender, Map = map, Entity = entity });
            }
        }

        public static void OnSetTime(DateTime utcTime)
        {
            // Already in past mode, the date and shift change only for a time outside the current
            // span; otherwise only the replay time moves.
            if (Root.Instance.TimeMode == TimeMode.Past)
            {
                if (!_timeSpanService.Value.IsInTimeSpan(utcTime))
                {
                    _timeSpanService.Value.SetSelectedDateAndShift(utcTime);
                }
            }
            else
            {
                // Coming from present mode, the date and shift are always set from the time before
                // the mode switches to past.
                _timeSpanService.Value.SetSelectedDateAndShift(utcTime);
                Root.Instance.TimeMode = TimeMode.Past;
            }

            // In both branches the replay time is set last, once the span and mode match it.
            Root.Instance.UtcReplayTime = utcTime;
        }

        /// <summary>
        /// Lazy, so ServiceLocator.Current is queried on first use rather than when the class is
        /// initialised.
        /// </summary>
        private static Lazy<IEventAggregator> _eventAggregator = new Lazy<IEventAggregator>(() => Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IEventAggregator>());
        private static Lazy<ITimeSpanService> _timeSpanService = new Lazy<ITimeSpanService>(() => Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<ITimeSpanService>());

        /// <summary>
        /// Prism composite commands: each window or page registers its own command, and executing
        /// the composite runs every registered one.
        /// </summary>
        public static CompositeCommand CloseCommand { get; } = new CompositeCommand();
        public static CompositeCommand SettingsOkCommand { get; } = new CompositeCommand();
        public static CompositeCommand SettingsCancelCommand { get; } = new CompositeCommand();
        public static CompositeCommand SettingsCloseCommand { get; } = new CompositeCommand();
        public static CompositeCommand PreferencesOkCommand { get; } = new CompositeCommand();
        public static CompositeCommand PreferencesCancelCommand { get; } = new CompositeCommand();
        public static DelegateCommand<ISelectable> SelectCommand { get; } = new DelegateCommand<ISelectable>(ExecuteSelect);
        public static DelegateCommand<Unit> SelectUnitCommand { get; } = new DelegateCommand<Unit>(ExecuteSelectUnit);
        public static RoutedCommand ActivateCommand { get; } = new RoutedCommand();
        public static DelegateCommand ShowPastTimeCommand { get; } = new DelegateCommand(ExecuteShowPastTime);
        public static DelegateCommand ShowPresentTimeCommand { get; } = new DelegateCommand(ExecuteShowPresentTime);
        public static DelegateCommand<DateTime?> GotoTimeCommand { get; } = new DelegateCommand<DateTime?>(ExecuteGotoTime);
        public static DelegateCommand<string> BrowseFolderCommand { get; } = new DelegateCommand<string>(ExecuteBrowseFolder);
        public static DelegateCommand<object> CopyToClipboardCommand { get; } = new DelegateCommand<object>(ExecuteCopyToClipboard);
        public static DelegateCommand HideSelectedUnitsCommand { get; } = new DelegateCommand(ExecuteHideSelectedUnits);
        public static DelegateCommand ShowSelectedUnitsCommand { get; } = new DelegateCommand(ExecuteShowSelectedUnits);
        public static DelegateCommand ShowOnlySelectedUnitsCommand { get; } = new DelegateCommand(ExecuteShowOnlySelectedUnits);
        public static DelegateCommand ShowAllUnitsCommand { get; } = new DelegateCommand(ExecuteShowAllUnits);

        /// <summary>
        /// Only adds to the selection; unlike ExecuteSelectUnit, it never clears other items.
        /// </summary>
        public static void ExecuteSelect(ISelectable selectable)
        {
            if (selectable != null)
            {
                selectable.IsSelected = true;
            }
        }

        public static void ExecuteSelectUnit(Unit selectUnit)
        {
            // Without Ctrl or Shift, every unit of the active site is deselected first; with
            // either key held, the unit joins the selection.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0 && (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
            {
                foreach (var unit in Root.Instance.ActiveSite.Units)
                {
                    unit.IsSelected = false;
                }
            }

            selectUnit.IsSelected = true;
        }

        public static void ExecuteActivate(object sender, ExecutedRoutedEventArgs e)
        {
            // Activation through the routed command always reports the main map, with the command
            // source as sender.
            OnActivate(e.Source, Root.Instance.MainMap, e.Parameter);
        }

        /// <summary>
        /// A null time does nothing.
        /// </summary>
        private static void ExecuteGotoTime(DateTime? utcTime)
        {
            if (utcTime.HasValue)
            {
                OnSetTime(utcTime.Value);
            }
        }

        private static void ExecuteShowPresentTime()
        {
            Root.Instance.TimeMode = TimeMode.Present;
        }

        private static void ExecuteShowPastTime()
        {
            Root.Instance.TimeMode = TimeMode.Past;
        }

        private static void ExecuteBrowseFolder(string directory)
        {
            Process.Start("explorer", directory);
        }

        private static void ExecuteCopyToClipboard(object parameter)
        {
            // Any exception from converting or copying is shown in a message box instead of
            // propagating.
            try
            {
                Clipboard.SetDataObject(parameter.ToString());
            } catch (Exception ex)
            {
                MessageBox.Show(Application.Current.MainWindow, "Failed to copy text to clipboard: " + ex.Message, "iControl error");
            }
        }

        private static void ExecuteHideSelectedUnits()
        {
            foreach (var unit in Root.Instance.ActiveSite.Units.Where(u => u.IsSelected))
            {
                unit.ShowRelatedData = false;
            }
        }

        private static void ExecuteShowSelectedUnits()
        {
            foreach (var unit in Root.Instance.ActiveSite.Units.Where(u => u.IsSelected))
            {
                unit.ShowRelatedData = true;
            }
        }

        private static void ExecuteShowOnlySelectedUnits()
        {
            // A single pass: selected units are shown and all others hidden.
            foreach (var unit in Root.Instance.ActiveSite.Units)
            {
                unit.ShowRelatedData = unit.IsSelected;
            }
        }

        private static void ExecuteShowAllUnits()
        {
            foreach (var unit in Root.Instance.ActiveSite.Units)
            {
                unit.ShowRelatedData = true;
            }
        }
    }
}
