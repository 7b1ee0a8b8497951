/*
 * Keeps the shared plant list in step with the server's master-data devices. A device counts as a
 * plant when its DeviceType.Type is 9 and it has a non-blank IP address. Start adds the plants
 * that already exist. After that, collection changes add or dispose plants, and each device's
 * PropertyChanged rechecks its validity, so a device can become a plant or stop being one at any
 * time. Each plant gets its own communication service resolved from the container.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    public class PamsLightingPlantController
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IUnityContainer _container;

        public PamsLightingPlantController(IEventAggregator eventAggregator, IUnityContainer container)
        {
            _eventAggregator = eventAggregator;
            _container = container;
        }

        private void RegisterEventHandlers()
        {
            Server.ServerRoot.Instance.MasterData.Devices.CollectionChanged += Devices_CollectionChanged;
        }

        /// <summary>
        /// The plant starts its poll timer in its constructor, so polling begins as soon as it is
        /// created here.
        /// </summary>
        private void AddLightingPlant(Server.Device device)
        {
            PamsLightingPlantRoot.Instance.LightingPlants.Add(new PamsLightingPlant(device,
                _container.Resolve<IPamsLightingPlantCommunicationService>(),
                _eventAggregator));
        }

        /// <summary>
        /// Dispose comes first so the poll timer stops before the plant leaves the list.
        /// </summary>
        private void RemoveLightingPlant(PamsLightingPlant lightingPlant)
        {
            lightingPlant.Dispose();
            PamsLightingPlantRoot.Instance.LightingPlants.Remove(lightingPlant);
        }

        /// <summary>
        /// Must run once. A second call would double every device subscription and add duplicate
        /// plants, which would make the SingleOrDefault in device_PropertyChanged throw.
        /// </summary>
        public void Start()
        {
            RegisterEventHandlers();
            foreach (Server.Device device in Server.ServerRoot.Instance.MasterData.Devices)
            {
                // Every device is watched, not only plants, so a device that later gains type 9 or
                // an IP address becomes a plant.
                device.PropertyChanged += device_PropertyChanged;
                if (DeviceIsValidLightingPlant(device))
                    AddLightingPlant(device);
            }
        }

        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add new lighting plants
            if (e.NewItems != null)
            {
                foreach (Server.Device device in e.NewItems.Cast<Server.Device>())
                {
                    device.PropertyChanged -= device_PropertyChanged; // a refresh clears (Reset) and re-adds the same devices
                    device.PropertyChanged += device_PropertyChanged;
                    if (DeviceIsValidLightingPlant(device))
                        AddLightingPlant(device);
                }
            }

            // Remove stale lighting plants
            if (e.OldItems != null)
            {
                foreach (var device in e.OldItems.Cast<Server.Device>())
                {
                    device.PropertyChanged -= device_PropertyChanged;
                    // ToList copies the matches because RemoveLightingPlant changes the collection
                    // being searched.
                    foreach (var lightingPlant in PamsLightingPlantRoot.Instance.LightingPlants.Where(r => r.Device == device).ToList())
                    {
                        RemoveLightingPlant(lightingPlant);
                    }
                }
            }

            // Clear out the collection if an unexpected reset happens (shouldn't happen)
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // On Reset, NewItems and OldItems are null, so this branch is the only one that
                // removes plants; ToArray allows removal while iterating.
                foreach (var lightingPlant in PamsLightingPlantRoot.Instance.LightingPlants.ToArray())
                {
                    RemoveLightingPlant(lightingPlant);
                }
            }
        }

        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var device = sender as Server.Device;
            if (device != null)
            {
                // The add branch below runs only when no plant exists for the device, which keeps
                // at most one per device.
                var lightingPlant = PamsLightingPlantRoot.Instance.LightingPlants.SingleOrDefault(r => r.Device == device);
                // Example: a type 9 device whose IP is cleared becomes invalid, so its plant is
                // disposed and removed. Setting an IP again creates a new plant.
                var isValidLightingPlant = DeviceIsValidLightingPlant(device);
                if (!isValidLightingPlant && lightingPlant != null)
                {
                    RemoveLightingPlant(lightingPlant);
                }
                else if (isValidLightingPlant && lightingPlant == null)
                {
                    AddLightingPlant(device);
                }
            }
        }

        private bool DeviceIsValidLightingPlant(Server.Device device)
        {
            // A null DeviceType counts as not a plant, and whitespace-only addresses are rejected
            // like empty ones.
            var isLightingPlant = device.DeviceType != null && device.DeviceType.Type == 9;
            var hasValidIPAddress = !String.IsNullOrWhiteSpace(device.IPAddress);
            return isLightingPlant && hasValidIPAddress;
        }

    }
}
