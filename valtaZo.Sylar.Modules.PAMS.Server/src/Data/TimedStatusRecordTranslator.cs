/*
 * Builds TimedStatusRecord entities from the data-access TimedStatus DTO and from the
 * protocol-buffer TimedStatus message, and turns entities back into that message. Both ToEntity
 * overloads choose the record subclass from the status type, attach the related master-data entity
 * for the types that have one, and then fill the common fields, so the two switches must list the
 * same cases. The entity keeps the status type as a plain int, which ToBuf casts to the
 * protocol-buffer enum. This relies on the data-access and protocol-buffer enums sharing numeric
 * values.
 */
using valtaZo.PAMS.DataAccess;
using Google.Protobuf.WellKnownTypes;
using System.Diagnostics;
using DTO = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class TimedStatusRecordTranslator
    {
        /// <summary>
        /// Writes a trace warning naming the bad item id, together with the record and device it
        /// came from.
        /// </summary>
        private static void EmitInvalidItemId(long itemId, long timedStatusRecordId, long deviceId)
        {
            Trace.TraceWarning($"TimedStatusRecordTranslator: Invalid itemid: {itemId} in TimedStatusRecord (id={timedStatusRecordId}, deviceId={deviceId})");
        }
        /// <summary>
        /// Validity is judged by EntityBase.IsValidId on the record's own Id. When that passes, the
        /// ItemId is looked up in the given collection. Otherwise a warning is traced and a new T,
        /// not added to the collection and carrying only the ItemId as its Id, is returned instead.
        /// </summary>
        private static T FindMasterDataEntity<T>(TimedStatus dto, Sylar.Common.IndexedObservableCollection<T, long> masterDataCollection)
            where T : ListEntityBase, new()
        {
            if (EntityBase.IsValidId(dto.Id))
            {
                return masterDataCollection.GetOrNewEntity(dto.ItemId);
            }
            else
            {
                EmitInvalidItemId(dto.ItemId, dto.Id, dto.DeviceId);
                return new T()
                {
                    Id = dto.ItemId
                };
            }
        }

        public static TimedStatusRecord ToEntity(TimedStatus dto, MasterData masterData)
        {
            TimedStatusRecord ent;
            // Each status type that names a master-data item gets a subclass whose Entity is
            // resolved from ItemId in the matching collection. Types such as utilisation or uptime
            // get a subclass with no Entity. An unrecognised type falls back to the plain
            // TimedStatusRecord.
            switch (dto.StatusType)
            {
                case TimedStatusType.UtilisationState:
                    ent = new UtilisationRecord();
                    break;
                case TimedStatusType.CurrentOperator:
                    // An operator ItemId of 0 or below leaves Entity null instead of looking up an
                    // operator. The activity, delay-code, geofence and peer-device cases look up
                    // whatever ItemId holds, including 0.
                    ent = new OperatorTimedStatusRecord()
                    {
                        Entity = dto.ItemId > 0 ? masterData.Operators.GetOrNewEntity(dto.ItemId) : null
                    };
                    break;
                case TimedStatusType.CurrentActivity:
                    ent = new ActivityTimedStatusRecord()
                    {
                        Entity = masterData.Activities.GetOrNewEntity(dto.ItemId)
                    };
                    break;
                case TimedStatusType.CurrentDelaycode:
                    ent = new DelayTimedStatusRecord()
                    {
                        Entity = masterData.DelayCodes.GetOrNewEntity(dto.ItemId)
                    };
                    break;
                case TimedStatusType.CurrentGeofence:
                    ent = new TimeInGeofenceTimedStatusRecord()
                    {
                        Entity = masterData.Geofences.GetOrNewEntity(dto.ItemId)
                    };
                    break;
                case TimedStatusType.HostUptime:
                    ent = new HostUpTimedStatusRecord();
                    break;
                case TimedStatusType.PamsdUptime:
                    ent = new PamsdUpTimedStatusRecord();
                    break;
                case TimedStatusType.CurrentPeerDevice:
                    ent = new CurrentPeerDeviceTimedStatusRecord()
                    {
                        Entity = masterData.Devices.GetOrNewEntity(dto.ItemId)
                    };
                    break;
                case TimedStatusType.ProductionStatusId:
                    ent = new ProductionStateRecord();
                    break;
                case TimedStatusType.PayloadState:
                    ent = new WorkingStateRecord();
                    break;
                default:
                    ent = new TimedStatusRecord();
                    break;
            }

            // These common fields are set after the switch so every subclass gets them the same
            // way. ItemId is kept even when Entity was resolved from it.
            ent.Id = dto.Id;
            ent.Device = masterData.Devices.GetOrNewEntity(dto.DeviceId);
            ent.UtcStart = dto.UtcStartTime;
            ent.UtcEnd = dto.UtcEndTime;
            // When the DTO has no last-modified time, the end time is used in its place.
            ent.UtcLastModified = dto.UtcLastModified ?? dto.UtcEndTime;
            ent.StatusType = (int)dto.StatusType;
            ent.ItemId = dto.ItemId;
            ent.IsActive = dto.IsActive;
            ent.IsEnabled = dto.IsEnabled;

            return ent;
        }

        public static ProtocolBuffers.TimedStatus ToBuf(TimedStatusRecord ent)
        {
            // Device must be set, since its Id is read without a null check and narrowed to int.
            // Null start or end times are sent as DataEntityBase.UtcMinValue, so after a round
            // trip they come back as that value rather than null. Every DateTime passed to
            // Timestamp.FromDateTime must be of Utc kind.
            var buf = new ProtocolBuffers.TimedStatus()
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                DeviceId = (int)ent.Device.Id,
                UtcStartTime = Timestamp.FromDateTime(ent.UtcStart ?? DTO.DataEntityBase.UtcMinValue),
                UtcEndTime = Timestamp.FromDateTime(ent.UtcEnd ?? DTO.DataEntityBase.UtcMinValue),
                IsActive = ent.IsActive,
                StatusType = (ProtocolBuffers.TimedStatusType)ent.StatusType,
                ItemId = ent.ItemId,
                IsEnabled = ent.IsEnabled
            };

            return buf;
        }

        public static TimedStatusRecord ToEntity(ProtocolBuffers.TimedStatus buf, MasterData masterData)
        {
            TimedStatusRecord ent;
            // Makes the same subclass choice as the DTO overload, keyed on the protocol-buffer
            // enum; a case added to one switch needs adding to the other.
            switch (buf.StatusType)
            {
                case ProtocolBuffers.TimedStatusType.UtilisationState:
                    ent = new UtilisationRecord();
                    break;
                case ProtocolBuffers.TimedStatusType.CurrentOperator:
                    ent = new OperatorTimedStatusRecord()
                    {
                        Entity = buf.ItemId > 0 ? masterData.Operators.GetOrNewEntity(buf.ItemId) : null
                    };
                    break;
                case ProtocolBuffers.TimedStatusType.CurrentActivity:
                    ent = new ActivityTimedStatusRecord()
                    {
                        Entity = masterData.Activities.GetOrNewEntity(buf.ItemId)
                    };
                    break;
                case ProtocolBuffers.TimedStatusType.CurrentDelaycode:
                    ent = new DelayTimedStatusRecord()
                    {
                        Entity = masterData.DelayCodes.GetOrNewEntity(buf.ItemId)
                    };
                    break;
                case ProtocolBuffers.TimedStatusType.CurrentGeofence:
                    ent = new TimeInGeofenceTimedStatusRecord()
                    {
                        Entity = masterData.Geofences.GetOrNewEntity(buf.ItemId)
                    };
                    break;
                case ProtocolBuffers.TimedStatusType.HostUptime:
                    ent = new HostUpTimedStatusRecord();
                    break;
                case ProtocolBuffers.TimedStatusType.PamsdUptime:
                    ent = new PamsdUpTimedStatusRecord();
                    break;
                case ProtocolBuffers.TimedStatusType.CurrentPeerDevice:
                    ent = new CurrentPeerDeviceTimedStatusRecord()
                    {
                        Entity = masterData.Devices.GetOrNewEntity(buf.ItemId)
                    };
                    break;
                case ProtocolBuffers.TimedStatusType.ProductionStatusId:
                    ent = new ProductionStateRecord();
                    break;
                case ProtocolBuffers.TimedStatusType.PayloadState:
                    ent = new WorkingStateRecord();
                    break;
                default:
                    ent = new TimedStatusRecord();
                    break;
            }

            // All three timestamps must be present in the message, since ToDateTime is called on
            // each without a null check. Unlike the DTO overload, there is no fallback for a
            // missing last-modified time.
            ent.Id = buf.Id;
            ent.Device = masterData.Devices.GetOrNewEntity(buf.DeviceId);
            ent.UtcStart = buf.UtcStartTime.ToDateTime();
            ent.UtcEnd = buf.UtcEndTime.ToDateTime();
            ent.UtcLastModified = buf.UtcLastModified.ToDateTime();
            ent.StatusType = (int)buf.StatusType;
            ent.ItemId = buf.ItemId;
            ent.IsActive = buf.IsActive;
            ent.IsEnabled = buf.IsEnabled;

            return ent;
        }
    }
}
