using System.Linq;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;
using System;
using System.Collections.Generic;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Handles <see cref="IdentifyEntityEvent"/> events received by the PAMS server and identifies devices by IP address.
    /// </summary>
    class IdentifyDeviceByIPAddressController
    {
        #region Fields

        readonly IEventAggregator _eventAggregator;
        readonly ICoordinateTransformService _coordinateTransformService;

        #endregion // Fields

        #region Constructors

        public IdentifyDeviceByIPAddressController(
            IEventAggregator eventAggregator,
            ICoordinateTransformService coordinateTransformService)
        {
            _eventAggregator = eventAggregator;
            _coordinateTransformService = coordinateTransformService;
        }

        #endregion // Constructors

        //==================================================================================================
        
        #region Methods

        /// <summary>
        /// Starts the controller.
        /// </summary>
        public void Start()
        {
            // Handle IdentifyEntity events
            RegisterEventHandlers();
        }

        /// <summary>
        /// Registers event handlers for events relevant to identification.
        /// </summary>
        void RegisterEventHandlers()
        {
            _eventAggregator.GetEvent<IdentifyEntityEvent>().Subscribe(HandleIdentifyEntityEvent, true);
        }

        #endregion // Methods

        //==================================================================================================
        
        #region Event Handlers

        /// <summary>
        /// Handles IdentifyEntityEvents.
        /// </summary>
        void HandleIdentifyEntityEvent(IdentifyEntityEventArgs e)
        {
            ICollection<Device> deviceMatches;

            if (e.Identifier.Length > 1)
            {
                // The identifier is not a single character - return anything that contains it
                deviceMatches = ServerRoot.Instance.MasterData.Devices
                    .Where(ent => ent.IsEnabled)
                    .Where(ent => ent.IPAddress.IndexOf(e.Identifier, StringComparison.OrdinalIgnoreCase) >= 0)
                    .ToList();
            }
            else
            {
                // The identifier is a single character - only return exact matches
                deviceMatches = ServerRoot.Instance.MasterData.Devices
                    .Where(ent=>ent.IsEnabled)
                    .Where(ent => ent.IPAddress.Equals(e.Identifier, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            foreach (Device device in deviceMatches)
            {
                // Add the identified device to the response
                e.IdentifiedEntities.Add(new IdentifiedEntity
                {
                    Description = "Device " + device.Name + " (IP address=" + device.IPAddress + ")",
                    Entity = device.Unit,
                    Relevance = (1.0 / deviceMatches.Count)
                });
            }
        }

        #endregion // Event Handlers
    }
}
