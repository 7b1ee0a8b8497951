/*
 * Keeps one DeviceLivePositionController for each device in the server master data and drives them
 * all. Start subscribes to time-mode changes and device collection changes, creates controllers
 * for the existing devices, and in present mode takes a reference on the live-parameters counter
 * and refreshes every position. Entering present mode later increments the counter and refreshes,
 * and leaving it decrements the counter. Added devices get a controller right away and removed
 * devices lose theirs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    class LivePositionController
    {
        readonly Dictionary<Device, DeviceLivePositionController> _deviceLivePositionControllers = new Dictionary<Device, DeviceLivePositionController>();
        readonly ICoordinateTransformService _coordinateTransformService;
        readonly IEventAggregator _eventAggregator;

        public LivePositionController(ICoordinateTransformService coordinateTransformService, IEventAggregator eventAggregator)
        {
            _coordinateTransformService = coordinateTransformService;
            _eventAggregator = eventAggregator;
        }

        void RegisterEventHandlers()
        {
            Root.Instance.TimeModeChanged += Instance_TimeModeChanged;
            ServerRoot.Instance.MasterData.Devices.CollectionChanged += Devices_CollectionChanged;
        }

        void UpdatePresentPositions()
        {
            foreach (var controller in _deviceLivePositionControllers.Values)
            {
                controller.TrySetPresentUnitPosition();
            }
        }

        public void Start()
        {
            RegisterEventHandlers();

            foreach (var device in ServerRoot.Instance.MasterData.Devices)
            {
                // Dictionary.Add throws on a duplicate key, so running Start a second time with
                // the same devices would throw here.
                _deviceLivePositionControllers.Add(device, new DeviceLivePositionController(device, _coordinateTransformService, _eventAggregator));
            }

            if (Root.Instance.TimeMode == TimeMode.Present)
            {
                // The counter is keyed by this instance and is paired with the Decrement in the
                // time-mode handler.
                ServerRoot.Instance.LiveParametersReferenceCounter.Increment(this);
                UpdatePresentPositions();
            }
        }

        void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                // Each added device is given an immediate position attempt, which
                // DeviceLivePositionController runs whatever the time mode.
                foreach (var device in e.NewItems.Cast<Device>())
                {
                    var controller = new DeviceLivePositionController(device, _coordinateTransformService, _eventAggregator);
                    _deviceLivePositionControllers.Add(device, controller);
                    controller.TrySetPresentUnitPosition();
                }
            }
            if (e.OldItems != null)
            {
                foreach (var device in e.OldItems.Cast<Device>())
                {
                    // Removal only drops the entry from the dictionary.
                    _deviceLivePositionControllers.Remove(device);
                }
            }
            // A Reset event carries no item lists, so the whole dictionary is emptied instead.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                _deviceLivePositionControllers.Clear();
            }
        }

        void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (Root.Instance.TimeMode == TimeMode.Present)
            {
                ServerRoot.Instance.LiveParametersReferenceCounter.Increment(this);
                UpdatePresentPositions();
            }
            else
            {
                ServerRoot.Instance.LiveParametersReferenceCounter.Decrement(this);
            }
        }
    }
}
