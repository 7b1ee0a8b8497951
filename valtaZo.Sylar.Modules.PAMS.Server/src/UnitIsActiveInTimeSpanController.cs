using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// When replaying data the "IsActiveInTimeSpan" property of Units
    /// has to be taken into account, but when working with realtime data 
    /// it can be ignored. The "IsActiveInTimeSpan" property
    /// depends on property "Unit.IsEnabled", and since units and devices
    /// are not updated in replays, we have to take care of it manually.
    /// </summary>
    internal class UnitIsActiveInTimeSpanController
    {
        private readonly IEventAggregator _eventAggregator;

        public UnitIsActiveInTimeSpanController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Start()
        {
            // register event handlers
            RegisterEventHandlers();

            // set the initial value
            foreach (var device in ServerRoot.Instance.MasterData.Devices)
            {
                UpdateIsActiveInTimeSpan(device);
            }
        }

        private void RegisterEventHandlers()
        {
            // Needed to keep track of devices added and removed to master data. We need
            // to register and deregister on the propety change event 
            ServerRoot.Instance.MasterData.Devices.CollectionChanged += Devices_CollectionChanged;
            foreach (Device device in ServerRoot.Instance.MasterData.Devices)
            {
                device.PropertyChanged += device_PropertyChanged;
            }

            // Needed to handle update requests, like after we switch between realtime and 
            // replay mode, from other parts of the system.
            _eventAggregator.GetEvent<UpdateUnitIsActiveInTimeSpanEventEvent>().Subscribe(
                HandleUpdateUnitIsActiveInTimeSpanEvent,
                ThreadOption.UIThread,
                true,
                e => e.Sender != this); // Filter out request comming from us, we don't want to go into a loop

            // Take care of "ShowDisabledDevicesInReplayMode" changes
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowDisabledDevicesInReplayMode")
            {
                // UpdateIsActiveInTimeSpan only ever sets the flags: clear them and ask the other modules for theirs again first.
                foreach (var unit in Root.Instance.ActiveSite.Units)
                    unit.IsActiveInTimeSpan = false;

                _eventAggregator.GetEvent<UpdateUnitIsActiveInTimeSpanEventEvent>().Publish(new UpdateUnitIsActiveInTimeSpanEventArgs { Sender = this });

                foreach (var device in ServerRoot.Instance.MasterData.Devices)
                {
                    UpdateIsActiveInTimeSpan(device);
                }
            }
        }

        private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var device in e.NewItems.Cast<Device>())
                {
                    device.PropertyChanged += device_PropertyChanged;
                    UpdateIsActiveInTimeSpan(device);
                }
            }

            if (e.OldItems != null)
            {
                foreach (var device in e.OldItems.Cast<Device>())
                {
                    device.PropertyChanged -= device_PropertyChanged;
                }
            }
        }

        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Root.Instance.TimeMode == TimeMode.Present)
            {
                if (e.PropertyName == "IsEnabled" || e.PropertyName == "Name")
                {
                    var device = sender as Device;
                    if (device.Unit != null)
                    {
                        device.Unit.IsActiveInTimeSpan = device.IsEnabled;

                        _eventAggregator.GetEvent<UpdateUnitIsActiveInTimeSpanEventEvent>().Publish(
                            new UpdateUnitIsActiveInTimeSpanEventArgs() { Sender = this, Unit = device.Unit });
                    }
                }
            }
        }

        private void HandleUpdateUnitIsActiveInTimeSpanEvent(UpdateUnitIsActiveInTimeSpanEventArgs e)
        {
            if (e.Unit == null)
            {
                foreach (var device in ServerRoot.Instance.MasterData.Devices)
                {
                    UpdateIsActiveInTimeSpan(device);
                }
            }
            else
            {
                foreach (var device in ServerRoot.Instance.MasterData.Devices.Where(d => d.Unit == e.Unit))
                {
                    UpdateIsActiveInTimeSpan(device);
                }                
            }
        }

        private void UpdateIsActiveInTimeSpan(Device device)
        {
            if (device.Unit != null)
            {
                device.Unit.IsActiveInTimeSpan |= Root.Instance.TimeMode == TimeMode.Past &&
                                                  Properties.Settings.Default.ShowDisabledDevicesInReplayMode;

                device.Unit.IsActiveInTimeSpan |= device.IsEnabled;
            }
        }
    }
}
