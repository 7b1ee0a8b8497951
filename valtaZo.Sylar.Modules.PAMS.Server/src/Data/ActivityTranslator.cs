/*
 * Converts activity records between the data-access DTO, the entity and the protocol-buffer
 * message. The DTO paths handle only the work state here. They hand parent, ids, names and flags
 * to TreeStructuredEntityBaseTranslator. The message paths copy fields directly and resolve the
 * parent through MasterData.Activities.
 */
using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class ActivityTranslator
    {
        public static Activity ToEntity(valtaZo.PAMS.DataAccess.Activity dto, IndexedObservableCollection<Activity, long> parentCollection)
        {
            // The DTO work state is a string matched case-sensitively on its first character: "w"
            // or "1" gives Working, and "n" or "2" gives NonWorking. Null or anything else, such
            // as "Working" with a capital W, stays Any.
            var workState = WorkState.Any;
            if (dto.WorkState != null)
            {
                if (dto.WorkState.StartsWith("w") || dto.WorkState.StartsWith("1"))
                    workState = WorkState.Working;
                else if (dto.WorkState.StartsWith("n") || dto.WorkState.StartsWith("2"))
                    workState = WorkState.NonWorking;
            }

            var entity = new Activity
            {
                WorkState = workState
            };
            // Runs after WorkState is set, so the base translator's closing IsChanged reset comes
            // last.
            TreeStructuredEntityBaseTranslator.ToEntity(dto, entity, parentCollection);

            return entity;
        }

        public static valtaZo.PAMS.DataAccess.Activity ToDTO(Activity ent)
        {
            // Any becomes the empty string. "working" and "nonworking" start with "w" and "n", so
            // reading the DTO back through ToEntity restores the same state.
            var workState = string.Empty;
            if (ent.WorkState == WorkState.Working)
                workState = "working";
            else if (ent.WorkState == WorkState.NonWorking)
                workState = "nonworking";

            var dto = new valtaZo.PAMS.DataAccess.Activity
            {
                WorkState = workState
            };
            TreeStructuredEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        public static ProtocolBuffers.Activity ToBuf(Activity ent)
        {
            // Timestamp.FromDateTime throws unless UtcLastModified has Kind Utc. Name and Code
            // fall back to empty because protobuf string fields reject null. A missing parent is
            // sent as ParentId 0, which the message ToEntity reads back as null through its > 0
            // test.
            var buf = new ProtocolBuffers.Activity
            {
                Id              = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled       = ent.IsEnabled,
                Name            = ent.Name ?? String.Empty,
                Code            = ent.Code ?? String.Empty,
                ParentId        = ent.Parent?.Id  ?? 0,
                WorkState       = WorkStateTranslator.ToBuf(ent.WorkState)
            };

            return buf;
        }

        public static Activity ToEntity(ProtocolBuffers.Activity buf, MasterData masterData)
        {
            // IsChanged is assigned last in the initializer, after every other property.
            var entity = new Activity
            {
                Id              = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled       = buf.IsEnabled,
                Name            = buf.Name,
                Code            = buf.Code,
                Parent          = buf.ParentId > 0 ? masterData.Activities.GetOrNewEntity(buf.ParentId) : null,
                WorkState       = WorkStateTranslator.ToEntity(buf.WorkState),
                IsChanged       = false
            };
            return entity;
        }
    }
}
