/*
 * Converts delay codes between the data-access DTO, the in-memory entity and the protocol buffer
 * message, in both directions for each pair. The DTO carries the work state as free text, while
 * the entity and the message use the WorkState enum, so the DTO methods translate through string
 * prefixes. For DTOs the shared name, code and tree fields go through
 * TreeStructuredEntityBaseTranslator; for the message they are copied one by one.
 */
using System;
using System.Windows;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;

using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;


namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Static class for converting between dto, entity and procol buffer entities
    /// </summary>
    public static class DelayCodeTranslator
    {
        public static DelayCode ToEntity(DataAccess.DelayCode dto, IndexedObservableCollection<DelayCode, Int64> parentCollection)
        {
            // Any is kept when the DTO state is null or matches neither prefix pair. The prefix
            // tests are case-sensitive, so "Working" stays Any.
            WorkState workState = WorkState.Any;
            if (dto.WorkState != null)
            {
                if (dto.WorkState.StartsWith("w") || dto.WorkState.StartsWith("1"))
                {
                    workState = WorkState.Working;
                }
                else if (dto.WorkState.StartsWith("n") || dto.WorkState.StartsWith("2"))
                {
                    workState = WorkState.NonWorking;
                }
            }

            DelayCode ent = new DelayCode
            {
                WorkState = workState,
                IsPlanned = dto.IsPlanned,
            };

            TreeStructuredEntityBaseTranslator.ToEntity(dto, ent, parentCollection);

            return ent;
        }

        public static DataAccess.DelayCode ToDTO(DelayCode ent)
        {
            // Writes full words that ToEntity can read back: "working" starts with "w" and
            // "nonworking" with "n". Any becomes an empty string, which also comes back as Any.
            string dtoState = string.Empty;
            if (ent.WorkState == WorkState.Working)
            {
                dtoState = "working";
            }
            else if (ent.WorkState == WorkState.NonWorking)
            {
                dtoState = "nonworking";
            }

            DataAccess.DelayCode dto = new DataAccess.DelayCode
            {
                WorkState = dtoState,
                IsPlanned = ent.IsPlanned,
            };

            TreeStructuredEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        public static ProtocolBuffers.DelayCode ToBuf(DelayCode ent)
        {
            // Null name and code become empty strings, since protobuf string fields reject null.
            // ParentId 0 stands for no parent. Timestamp.FromDateTime throws unless
            // UtcLastModified has kind Utc.
            return new ProtocolBuffers.DelayCode
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,
                ParentId = ent.Parent?.Id ?? 0,
                WorkState = WorkStateTranslator.ToBuf(ent.WorkState),
                IsPlanned = ent.IsPlanned,
            };
        }

        public static DelayCode ToEntity(ProtocolBuffers.DelayCode buf, MasterData masterData)
        {
            // Only a positive ParentId resolves a parent through MasterData.DelayCodes. IsChanged
            // is listed last, so it is assigned after every other property in the initializer.
            return new DelayCode
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                Parent = (buf.ParentId > 0) ? masterData.DelayCodes.GetOrNewEntity(buf.ParentId) : null,
                WorkState = WorkStateTranslator.ToEntity(buf.WorkState),
                IsPlanned = buf.IsPlanned,
                IsChanged = false,
            };
        }
    }
}
