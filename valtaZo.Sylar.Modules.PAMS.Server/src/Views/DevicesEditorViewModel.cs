/*
 * Backs the devices editor. On top of the shared list-editor base, it supplies the device type
 * choices, converts devices to DTOs, and tracks whether the name or IP address entered for the
 * current device already belongs to another device. The On…Changed methods set the duplicate flags
 * the view binds to. The Resolve… methods open a dialog listing the conflicting devices; if the
 * user picks one, the current edit is dropped in favour of that device and the flag is cleared.
 * Every query runs over Entities.SourceCollection.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Viewmodel for DevicesEditorView.
    /// </summary>
    internal class DevicesEditorViewModel : ListEditorViewModelBase<Device>
    {
        bool _hasNameDuplicates;
        bool _activeNameExists;
        bool _hasIPAddressDuplicates;
        bool _activeIPAddressExists;

        /// <summary>
        /// Passes the master-data device list, the device-edit access code and a flag to the base,
        /// which provides Entities and _masterDataCollection.
        /// </summary>
        public DevicesEditorViewModel(IEventAggregator eventAggregator, IStatusService statusService, IDataService dataService, ServerRoot serverRoot)
            : base(eventAggregator, statusService, dataService, serverRoot, serverRoot.MasterData.Devices, AccessCode.ServerDevicesEdit, true)
        {        
        }

        protected override valtaZo.PAMS.DataAccess.ListEntityBase CreateDto(Device entity)
        {
            return DeviceTranslator.ToDTO(entity);
        }

        /// <summary>
        /// Builds a new read-only wrapper on each read. It wraps ServerRoot.Instance's device types
        /// rather than the injected serverRoot, shows later changes to that collection, and cannot
        /// modify it.
        /// </summary>
        public ReadOnlyObservableCollection<DeviceType> DeviceTypes
        {
            get
            {
                return new ReadOnlyObservableCollection<DeviceType>(ServerRoot.Instance.MasterData.DeviceTypes);
            }
        }

        public bool NameDuplicates
        {
            get { return _hasNameDuplicates; }
            set
            {
                if (_hasNameDuplicates != value)
                {
                    _hasNameDuplicates = value;
                    RaisePropertyChanged(() => NameDuplicates);
                }
            }
        }

        public bool ActiveNameExists
        {
            get { return _activeNameExists; }
            set
            {
                if (_activeNameExists != value)
                {
                    _activeNameExists = value;
                    RaisePropertyChanged(() => ActiveNameExists);
                }
            }
        }

        public bool IPAddressDuplicates
        {
            get { return _hasIPAddressDuplicates; }
            set
            {
                if (_hasIPAddressDuplicates != value)
                {
                    _hasIPAddressDuplicates = value;
                    RaisePropertyChanged(() => IPAddressDuplicates);
                }
            }
        }

        public bool ActiveIPAddressExists
        {
            get { return _activeIPAddressExists; }
            set
            {
                if (_activeIPAddressExists != value)
                {
                    _activeIPAddressExists = value;
                    RaisePropertyChanged(() => ActiveIPAddressExists);
                }
            }
        }

        internal void OnNameChanged(string text)
        {
            var currentDevice = Entities.CurrentItem as Device;
            // No current device, an unchanged device or blank text clears the warning, so moving
            // through the list without editing does not raise it.
            if (currentDevice == null || !currentDevice.IsChanged || string.IsNullOrWhiteSpace(text))
            {
                NameDuplicates = false;
                return;
            }

            // Names match case-insensitively, and the current device is excluded by reference.
            // Example: renaming a device to 'Pump A' while a disabled 'pump a' exists gives
            // NameDuplicates true and ActiveNameExists false; if 'pump a' were enabled, both would
            // be true.
            var duplicates = Entities.SourceCollection.Cast<Device>()
                                                    .Where(o =>
                                                           string.Equals(o.Name, text, StringComparison.InvariantCultureIgnoreCase) &&
                                                           o != Entities.CurrentItem);

            // The query is lazy: it runs once here for Count and again for Any.
            if (duplicates.Count() > 0)
            {
                NameDuplicates = true;

                if (duplicates.Any(d => d.IsEnabled))
                {
                    ActiveNameExists = true;
                }
                else
                {
                    ActiveNameExists = false;
                }
            }
            else
            {
                NameDuplicates = false;
                ActiveNameExists = false;
            }
        }

        internal void ResolveNameDuplicates()
        {
            var currentDevice = Entities.CurrentItem as Device;
            if (currentDevice == null || !currentDevice.IsChanged)
                return;

            // Unlike OnNameChanged, this uses the device's stored Name and excludes by Id. When
            // the current device is unsaved (Id 0), any other entries with Id 0 are left out as
            // well.
            var duplicates = Entities.SourceCollection.Cast<Device>()
                                                    .Where(o =>
                                                           string.Equals(o.Name, currentDevice.Name, StringComparison.InvariantCultureIgnoreCase) &&
                                                           o.Id != currentDevice.Id);

            // The flag is cleared only when a replacement was chosen; a cancelled dialog keeps the
            // warning.
            if (ResolveDuplicates(currentDevice, duplicates))
                NameDuplicates = false;
        }

        internal void OnIPAddressChanged(string text)
        {
            var currentDevice = Entities.CurrentItem as Device;
            if (currentDevice == null || !currentDevice.IsChanged || string.IsNullOrWhiteSpace(text))
            {
                IPAddressDuplicates = false;
                return;
            }

            // Same rule as for names, applied to IPAddress: matched case-insensitively, with the
            // current device excluded by reference.
            var duplicates = Entities.SourceCollection.Cast<Device>()
                                                    .Where(o =>
                                                           string.Equals(o.IPAddress, text, StringComparison.InvariantCultureIgnoreCase) &&
                                                           o != Entities.CurrentItem);

            if (duplicates.Count() > 0)
            {
                IPAddressDuplicates = true;

                if (duplicates.Any(d => d.IsEnabled))
                {
                    ActiveIPAddressExists = true;
                }
                else
                {
                    ActiveIPAddressExists = false;
                }
            }
            else
            {
                IPAddressDuplicates = false;
                ActiveIPAddressExists = false;
            }
        }

        internal void ResolveIPAddressDuplicates()
        {
            var currentDevice = Entities.CurrentItem as Device;
            if (currentDevice == null || !currentDevice.IsChanged)
                return;

            // Uses the stored IPAddress and excludes by Id, as ResolveNameDuplicates does.
            var duplicates = Entities.SourceCollection.Cast<Device>()
                                                    .Where(o =>
                                                           string.Equals(o.IPAddress, currentDevice.IPAddress, StringComparison.InvariantCultureIgnoreCase) &&
                                                           o.Id != currentDevice.Id);

            if (ResolveDuplicates(currentDevice, duplicates))
                IPAddressDuplicates = false;
        }

        /// <summary>
        /// Shows a modal, topmost dialog of the conflicting devices. On OK with a selection, a
        /// saved device (non-zero Id) is reset from its master-data copy, while an unsaved one is
        /// removed. The chosen device is then enabled and selected, and the view is refreshed.
        /// Returns true only in that case; cancel or no selection returns false and changes
        /// nothing.
        /// </summary>
        private bool ResolveDuplicates(Device currentDevice, IEnumerable<Device> duplicates)
        {
            var allDevices = Entities.SourceCollection.Cast<Device>();

            var resolveDeviceNameConflictsViewModel = new ResolveDeviceNameConflictsViewModel();
            // ToList takes a snapshot, so the dialog's list does not re-run the query while the
            // collection changes.
            resolveDeviceNameConflictsViewModel.Conflicts = new ListCollectionViewEx(duplicates.ToList());
            resolveDeviceNameConflictsViewModel.CurrentDevice = currentDevice;

            var duplicateWindow = new ResolveDeviceNameConflicts(resolveDeviceNameConflictsViewModel)
            {
                Topmost = true
            };
            var result = duplicateWindow.ShowDialog();

            if (result == true)
            {
                var selectedDevice = resolveDeviceNameConflictsViewModel.SelectedDevice;

                if (selectedDevice != null)
                {
                    // A non-zero Id marks a device that already exists in master data, so its
                    // stored state can be copied back over the edit.
                    if (currentDevice.Id != 0)
                    {
                        var originalDevice = _masterDataCollection.SingleOrDefault(s => s.Id == currentDevice.Id);
                        // Deselecting the reverted device first leaves the chosen device as the
                        // selected one.
                        currentDevice.IsSelected = false;
                        originalDevice.CopyTo(currentDevice);
                    }
                    else
                        Entities.Remove(currentDevice);

                    // The chosen Id must be present in the full list, because the result is used
                    // without a null check.
                    var selectedDeviceInList = allDevices.SingleOrDefault(s => s.Id == selectedDevice.Id);
                    selectedDeviceInList.IsEnabled = true;
                    selectedDeviceInList.IsSelected = true;

                    // Refreshes Entities so it reflects the removal and the changed flags.
                    Entities.Refresh();
                    return true;
                }
            }

            return false;
        }
    }
}
