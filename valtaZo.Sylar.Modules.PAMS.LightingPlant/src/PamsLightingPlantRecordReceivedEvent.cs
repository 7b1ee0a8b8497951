/*
 * Event payload for one reply from a plant: a record, an error, or neither. Each plant subscribes
 * only to payloads naming itself.
 */
using System;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.LightingPlant
{
    class PamsLightingPlantRecordReceivedEventArgs
    {
        public Exception Error;
        public PamsLightingPlantStatusRecord Record;
        public PamsLightingPlant LightingPlant;
    }

    class PamsLightingPlantRecordReceivedEvent : CompositePresentationEvent<PamsLightingPlantRecordReceivedEventArgs>
    {
    }
}
