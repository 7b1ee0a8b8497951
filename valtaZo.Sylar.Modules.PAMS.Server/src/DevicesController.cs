/*
 * Creates a unit for each enabled device with a non-empty name, both when devices are added to the
 * server master data and when an added device's IsEnabled or Name changes later. Added devices go
 * through MasterData.GetUnitOrAddNew, while property changes go through the active site's
 * FindUnitOrCreateNew by name. Start must run while the device collection is still empty, because
 * only devices added after registration are seen; otherwise it throws.
 */
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Ensures that all devices have Sylar.Infrastructure.Units.
    /// </summary>
    internal class DevicesController
    {
        private void RegisterEventHandlers()
        {
            ServerRoot.Instance.MasterData.Devices.CollectionChanged += Devices_CollectionChanged;
        }

        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // OfType skips any added item that is not a Device.
                foreach (Device device in e.NewItems.OfType<Device>())
                {
                    if (device.IsEnabled && !String.IsNullOrEmpty(device.Name))
                    {
                        ServerRoot.Instance.MasterData.GetUnitOrAddNew(device);
                    }
                    // The handler is attached even to disabled or unnamed devices, so enabling or
                    // naming one later still creates its unit.
                    device.PropertyChanged += device_PropertyChanged;
                }
            }
        }

        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties affect whether a device qualifies for a unit.
            if(e.PropertyName == "IsEnabled" || e.PropertyName == "Name")
            {
                Device device = sender as Device;
                if(device.IsEnabled && ! String.IsNullOrEmpty(device.Name))
                {
                    Root.Instance.ActiveSite.FindUnitOrCreateNew(device.Name);
                }
            }
        }

        public void Start()
        {
            if(ServerRoot.Instance.MasterData.Devices.Any())
            {
                throw new InvalidOperationException("This controller must be started before devices are loaded");
            }

            RegisterEventHandlers();
        }
    }
}
