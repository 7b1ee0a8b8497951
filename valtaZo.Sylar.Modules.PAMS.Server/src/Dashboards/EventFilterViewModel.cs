/*
 * Keeps the dashboard's FilteredEvents list as the subset of its ActiveEvents whose severity and
 * vendor are both switched on. ViewLoaded reads the dashboard view model from the region context,
 * records every severity and vendor seen as enabled, copies all active events into FilteredEvents
 * and subscribes to changes in ActiveEvents. New events are checked against the current switches
 * as they arrive. A filter toggle updates one switch, then RefreshFilters rescans the local
 * snapshot of active events. "Journal" severities never get a switch and always pass the severity
 * test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Views.Dashboards;
using System.Collections.Specialized;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    public class EventFilterViewModel : NotificationObject
    {
        /// <summary>
        /// Snapshot of the dashboard's ActiveEvents, rebuilt by SetActiveEvents after each change,
        /// so RefreshFilters can rescan every event.
        /// </summary>
        private ObservableCollection<Event> _activeEntities =
            new ObservableCollection<Event>();
        SeverityToTextConverter _severityConverter = new SeverityToTextConverter();
        VendorIdToVendorNameConverter _vendorConverter = new VendorIdToVendorNameConverter();

        /// <summary>
        /// Each list holds display texts for the menu, and the dictionary of the same kind holds
        /// each text's on or off state.
        /// </summary>
        private ObservableCollection<string> _severities = new ObservableCollection<string>();
        private ObservableCollection<string> _filteredSeverities = new ObservableCollection<string>();

        private ObservableCollection<string> _vendors = new ObservableCollection<string>();
        private ObservableCollection<string> _filteredVendors = new ObservableCollection<string>();

        private Dictionary<string, bool> _severitiesDict = new Dictionary<string, bool>();
        private Dictionary<string, bool> _vendordDict = new Dictionary<string, bool>();

        public void ViewUnloaded()
        {
            // The handler is removed from the same collection it was added to in ViewLoaded, which
            // is found again through the stored context.
            var maintenanceDashboardViewModel = _context.Value as MaintenanceDashboardViewModel;
            maintenanceDashboardViewModel.ActiveEvents.CollectionChanged -= ActiveEvents_CollectionChanged;
        }

        private Microsoft.Practices.Prism.ObservableObject<Object> _context;

        /// <summary>
        /// Order matters: SetActiveEvents first registers every severity and vendor as enabled, so
        /// SetFilteredEvents can then copy all active events across unfiltered. Only after that is
        /// the change handler attached.
        /// </summary>
        internal void ViewLoaded(Microsoft.Practices.Prism.ObservableObject<Object> context)
        {
            _context = context;
            MaintenanceDashboardViewModel vm = _context.Value as MaintenanceDashboardViewModel;
            SetActiveEvents(vm.ActiveEvents);
            SetFilteredEvents(vm.ActiveEvents);
            vm.ActiveEvents.CollectionChanged += ActiveEvents_CollectionChanged;
        }

        void ActiveEvents_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var maintenanceDashboardViewModel = _context.Value as MaintenanceDashboardViewModel;
            // For an added event, check stays true unless its severity or its vendor is already
            // known and switched off. A severity or vendor not seen before is registered as
            // enabled, so the event passes. An unseen "Journal" severity gets no entry and also
            // passes.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var record in e.NewItems.Cast<Event>())
                {
                    bool check = true;
                    string sev = (string)_severityConverter.Convert(record.Severity, null, null, null);
                    if (_severitiesDict.Keys.Contains(sev))
                    {
                        if (!_severitiesDict[sev])
                            check = false;
                    }
                    else if(sev != "Journal")
                    {
                        _severitiesDict.Add(sev, true);
                        _severities.Add(sev);
                    }
                    string vendor = (string)_vendorConverter.Convert(record.VendorId, null, null, null);
                    if (_vendordDict.Keys.Contains(vendor))
                    {
                        if (!_vendordDict[vendor])
                            check = false;
                    }
                    else
                    {
                        _vendordDict.Add(vendor, true);
                        _vendors.Add(vendor);
                    }
                    if (check)
                        maintenanceDashboardViewModel.FilteredEvents.Add(record);
                }
            }
            // Removals and resets are applied straight to FilteredEvents. Other actions such as
            // Replace or Move change nothing here except the snapshot rebuild below.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var record in e.OldItems.Cast<Event>())
                {
                    maintenanceDashboardViewModel.FilteredEvents.Remove(record);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                maintenanceDashboardViewModel.FilteredEvents.Clear();
            }
            // The snapshot is rebuilt after every change, so a later filter toggle rescans the
            // current set of events.
            SetActiveEvents(maintenanceDashboardViewModel.ActiveEvents);
        }

        /// <summary>
        /// Clears and refills the snapshot, adding each new severity (other than "Journal") and
        /// each new vendor to both the menu list and the switch dictionary as enabled. Texts
        /// already present keep their current on or off state.
        /// </summary>
        private void SetActiveEvents(ObservableCollection<Event> entities)
        {
            _activeEntities.Clear();
            foreach (Event entity in entities)
            {
                string sev = (string)_severityConverter.Convert(entity.Severity, null, null, null);
                string vendor = (string)_vendorConverter.Convert(entity.VendorId, null, null, null);

                if(sev != "Journal")
                {
                    if (!_severities.Contains(sev))
                    {
                        _severities.Add(sev);
                    }
                    if(!_severitiesDict.ContainsKey(sev))
                    {
                        _severitiesDict.Add(sev, true);
                    }
                }
                if (!_vendors.Contains(vendor))
                {
                    _vendors.Add(vendor);
                }
                if(!_vendordDict.ContainsKey(vendor))
                {
                    _vendordDict.Add(vendor, true);
                } 
                _activeEntities.Add(entity);
            }
        }

        public ObservableCollection<string> Severities
        {
            get { return _severities; }
        }

        public ObservableCollection<string> Vendors
        {
            get { return _vendors; }
        }

        /// <summary>
        /// Makes FilteredEvents hold exactly the items of list. Missing items are added first, then
        /// extra items are gathered in a separate list and removed afterwards, because removing
        /// from an ObservableCollection while enumerating it throws InvalidOperationException.
        /// </summary>
        internal void SetFilteredEvents(System.Collections.IList list)
        {
            List<object> remove = new List<object>();
            if (_context.Value is MaintenanceDashboardViewModel)
            {
                MaintenanceDashboardViewModel mdvm = _context.Value as MaintenanceDashboardViewModel;
                foreach (object item in list)
                {
                    if (!mdvm.FilteredEvents.Contains(item))
                    {
                        mdvm.FilteredEvents.Add((Event)item);
                    }
                }
                foreach (Event t in mdvm.FilteredEvents)
                {
                    if (!list.Contains(t))
                    {
                        remove.Add(t);
                    }
                }
                foreach (object item in remove)
                {
                    mdvm.FilteredEvents.Remove((Event)item);
                }
            }
        }

        /// <summary>
        /// The header object is cast to string and used as the dictionary key. A text not yet in
        /// the dictionary is added with the given state.
        /// </summary>
        internal void SeverityFilterChange(object sev, bool check)
        {
            _severitiesDict[(string)sev] = check;
            RefreshFilters();
        }

        internal void VendorFilterChange(object vendor, bool check)
        {
            _vendordDict[(string)vendor] = check;
            RefreshFilters();
        }

        /// <summary>
        /// For each event in the snapshot, it is kept in FilteredEvents if its severity is
        /// "Journal" or a known text switched on, and its vendor is a known text switched on.
        /// Otherwise it is removed. For example, if vendor V is turned off, each event from V
        /// leaves the list whatever its severity, and turning V back on restores each of them whose
        /// severity is still enabled. Contains checks stop an event from being added twice.
        /// </summary>
        private void RefreshFilters()
        {
            if (_context.Value is MaintenanceDashboardViewModel)
            {
                MaintenanceDashboardViewModel mdvm = _context.Value as MaintenanceDashboardViewModel;
                foreach (Event entity in _activeEntities)
                {
                    string severity = _severityConverter.Convert(entity.Severity, null, null, null) as string;
                    string vendor = _vendorConverter.Convert(entity.VendorId, null, null, null) as string;

                    if ((severity == "Journal" || (severity != null && _severitiesDict.ContainsKey(severity) && _severitiesDict[severity] == true))
                        && vendor != null && _vendordDict.ContainsKey(vendor) && _vendordDict[vendor] == true)
                    {
                        if (!mdvm.FilteredEvents.Contains(entity))
                        {
                            mdvm.FilteredEvents.Add(entity);
                        }
                    }
                    else
                    {
                        if (mdvm.FilteredEvents.Contains(entity))
                            mdvm.FilteredEvents.Remove(entity);
                    }
                }
            }
        }

        /// <summary>
        /// With check true, every snapshot event matching func is appended without a duplicate
        /// check. With check false, the matching items in FilteredEvents are gathered first and
        /// then removed, so the collection is not changed during enumeration.
        /// </summary>
        private void ApplyFilter(bool check, Func<Event, bool> func)
        {
            if (_context.Value is MaintenanceDashboardViewModel)
            {
                MaintenanceDashboardViewModel mdvm = _context.Value as MaintenanceDashboardViewModel;
                if (check)
                {
                    foreach (Event entity in _activeEntities)
                    {
                        if (func.Invoke(entity))
                        {
                            mdvm.FilteredEvents.Add(entity);
                        }
                    }
                }
                else
                {
                    List<object> remove = new List<object>();
                    foreach (Event entity in mdvm.FilteredEvents)
                    {
                        if (func.Invoke(entity))
                        {
                            remove.Add(entity);
                        }
                    }
                    foreach (object item in remove)
                    {
                        mdvm.FilteredEvents.Remove((Event)item);
                    }
                }
            }
        }
    }
}
