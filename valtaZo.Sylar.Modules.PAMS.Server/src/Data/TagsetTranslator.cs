/*
 * Translates tagsets between data-access records, domain entities and protobuf messages. The
 * data-access paths copy MultiSelect and let ListEntityBaseTranslator fill the other fields, while
 * the protobuf paths copy every field inline.
 */
using Google.Protobuf.WellKnownTypes;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Timestamp = Google.Protobuf.WellKnownTypes.Timestamp;
using ProtoBuf = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class TagsetTranslator
    {
        public static Tagset ToEntity(valtaZo.PAMS.DataAccess.Tagset dto)
        {
            var entity = new Tagset()
                {
                    MultiSelect = dto.MultiSelect
                };

            ListEntityBaseTranslator.ToEntity(dto, entity);
            return entity;
        }

        public static valtaZo.PAMS.DataAccess.Tagset ToDTO(Tagset ent)
        {
            var tagset = new valtaZo.PAMS.DataAccess.Tagset()
                {
                    MultiSelect = ent.MultiSelect
                };

            ListEntityBaseTranslator.ToDTO(ent, tagset);

            return tagset;
        }
       
        /// <summary>
        /// Id is narrowed to int for the message. Null Name and Code become empty strings, as
        /// protobuf string fields require, and UtcLastModified must be UTC for
        /// Timestamp.FromDateTime.
        /// </summary>
        public static ProtoBuf.Tagset ToBuf(Tagset ent)
        {
            var buf = new ProtoBuf.Tagset
                {
                    Id = (int) ent.Id,
                    UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                    IsEnabled = ent.IsEnabled,
                    Name = ent.Name ?? string.Empty,
                    Code = ent.Code ?? string.Empty,
                    Multiselect = ent.MultiSelect,
                };
            return buf;
        }
        
        /// <summary>
        /// The message must carry UtcLastModified, because ToDateTime is called on it directly.
        /// IsChanged starts false, and Multiselect maps onto MultiSelect.
        /// </summary>
        public static Tagset ToEntity(ProtoBuf.Tagset buf, MasterData masterData)
        {
            var entity = new Tagset
                {
                    Id = buf.Id,
                    UtcLastModified = buf.UtcLastModified.ToDateTime(),
                    IsEnabled = buf.IsEnabled,
                    Name = buf.Name,
                    Code = (string) buf.Code,
                    MultiSelect = buf.Multiselect,
                    IsChanged = false,
                };
            return entity;
        }
    }
}
