/*
 * Converts load groups between the data-access DTO, the entity and the protocol-buffer message.
 * The DTO paths add no fields of their own and rely wholly on TreeStructuredEntityBaseTranslator
 * for parent, ids, names and flags. The message paths copy fields directly and resolve the parent
 * through MasterData.LoadGroups.
 */
using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Google.Protobuf.WellKnownTypes;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class LoadGroupTranslator
    {
        public static LoadGroup ToEntity(valtaZo.PAMS.DataAccess.LoadGroup dto, IndexedObservableCollection<LoadGroup, long> parentCollection)
        {
            var entity = new LoadGroup();
            TreeStructuredEntityBaseTranslator.ToEntity(dto, entity, parentCollection);

            return entity;
        }

        public static valtaZo.PAMS.DataAccess.LoadGroup ToDTO(LoadGroup ent)
        {
            var dto = new valtaZo.PAMS.DataAccess.LoadGroup();
            TreeStructuredEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        public static ProtocolBuffers.LoadGroup ToBuf(LoadGroup ent)
        {
            // Id is cast to int for the message. Name and Code fall back to empty because protobuf
            // string fields reject null. A missing parent is sent as ParentId 0.
            var buf = new ProtocolBuffers.LoadGroup
            {
                Id               = (int) ent.Id           ,
                UtcLastModified  = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled        = ent.IsEnabled          ,
                Name             = ent.Name               ?? String.Empty,
                Code             = ent.Code               ?? String.Empty,
                ParentId        = ent.Parent?.Id  ?? 0,
            };
            return buf;
        }

        public static LoadGroup ToEntity(ProtocolBuffers.LoadGroup buf, MasterData masterData)
        {
            // A ParentId of 0 or less means no parent, mirroring ToBuf. IsChanged is assigned
            // last.
            var entity = new LoadGroup
            {
                Id              = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled       = buf.IsEnabled,
                Name            = buf.Name,
                Code            = buf.Code,
                Parent          = buf.ParentId > 0 ? masterData.LoadGroups.GetOrNewEntity(buf.ParentId) : null,
                IsChanged       = false
            };
            return entity;
        }
    }
}
