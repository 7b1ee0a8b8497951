/*
 * Translates tags between data-access records, domain entities and protobuf messages. A parallel
 * set of methods stores LoadGroupII entities in the same Tag record and message shapes. The
 * data-access conversions set the tagset link themselves and hand the remaining fields to
 * TreeStructuredEntityBaseTranslator. The protobuf conversions copy every field inline. Parent and
 * tagset references are written as ids, with 0 meaning none, and are resolved back only when the
 * id is positive.
 */
using Google.Protobuf.WellKnownTypes;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using Timestamp = Google.Protobuf.WellKnownTypes.Timestamp;
using ProtoBuf = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class TagTranslator
    {
        /// <summary>
        /// Tagset is assigned before the base translator runs; parentCollection is passed straight
        /// through to it.
        /// </summary>
        public static Tag ToEntity(valtaZo.PAMS.DataAccess.Tag dto, MasterData masterData, IndexedObservableCollection<Tag, long> parentCollection)
        {
            var entity = new Tag()
                {
                    Tagset = masterData.Tagsets.GetOrNewEntity(dto.TagSetId)
                };

            TreeStructuredEntityBaseTranslator.ToEntity<valtaZo.PAMS.DataAccess.Tag, Tag>(dto, entity, parentCollection);
            return entity;
        }

        /// <summary>
        /// A tag without a Tagset is written with TagSetId 0.
        /// </summary>
        public static valtaZo.PAMS.DataAccess.Tag ToDTO(Tag ent)
        {
            var tag = new valtaZo.PAMS.DataAccess.Tag
                {
                    TagSetId = (int) (ent.Tagset?.Id ?? 0)
                };

            TreeStructuredEntityBaseTranslator.ToDTO<Tag, valtaZo.PAMS.DataAccess.Tag> (ent, tag);

            return tag;
        }
       
        /// <summary>
        /// Null Name and Code become empty strings because generated protobuf string setters reject
        /// null. A missing Parent or Tagset becomes id 0. UtcLastModified must be UTC for
        /// Timestamp.FromDateTime.
        /// </summary>
        public static ProtoBuf.Tag ToBuf(Tag ent)
        {
            var buf = new ProtoBuf.Tag
                {
                    Id = ent.Id,
                    UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                    IsEnabled = ent.IsEnabled,
                    Name = ent.Name ?? string.Empty,
                    Code = ent.Code ?? string.Empty,
                    ParentId = ent.Parent?.Id ?? 0,
                    TagsetId = ent.Tagset?.Id ?? 0,
                };
            return buf;
        }
        
        /// <summary>
        /// Parent is resolved in the caller's parentCollection and Tagset in masterData, each only
        /// for a positive id, so 0 reads back as null. The message must carry UtcLastModified,
        /// since ToDateTime is called on it without a null check. IsChanged is set false in the
        /// initializer.
        /// </summary>
        public static Tag ToEntity(ProtoBuf.Tag buf, MasterData masterData, IndexedObservableCollection<Tag, long> parentCollection)
        {
            var entity = new Tag
                {
                    Id = buf.Id,
                    UtcLastModified = buf.UtcLastModified.ToDateTime(),
                    IsEnabled = buf.IsEnabled,
                    Name = buf.Name,
                    Code = (string) buf.Code,
                    Parent = buf.ParentId > 0 ? parentCollection.GetOrNewEntity(buf.ParentId) : null,
                    Tagset = buf.TagsetId > 0 ? masterData.Tagsets.GetOrNewEntity(buf.TagsetId) : null,
                    IsChanged = false,
                };
            return entity;
        }

        /// <summary>
        /// Reuses the tag record for LoadGroupII. This method does not itself read TagSetId; the
        /// entity is filled only by the base translator.
        /// </summary>
        public static LoadGroupII ToLoadGroupII(valtaZo.PAMS.DataAccess.Tag dto, IndexedObservableCollection<LoadGroupII, long> parentCollection)
        {
            var entity = new LoadGroupII();
            TreeStructuredEntityBaseTranslator.ToEntity<valtaZo.PAMS.DataAccess.Tag, LoadGroupII>(dto, entity, parentCollection);
            return entity;
        }

        /// <summary>
        /// Every LoadGroupII is written with TagSetId fixed at 2, the same value ToBuf emits for
        /// it.
        /// </summary>
        public static valtaZo.PAMS.DataAccess.Tag ToDTO(LoadGroupII ent)
        {
            var tag = new valtaZo.PAMS.DataAccess.Tag();
            tag.TagSetId = 2;
            TreeStructuredEntityBaseTranslator.ToDTO<LoadGroupII, valtaZo.PAMS.DataAccess.Tag>(ent, tag);
            return tag;
        }

        /// <summary>
        /// Uses the same layout as the Tag overload, except that TagsetId is always 2.
        /// </summary>
        public static ProtoBuf.Tag ToBuf(LoadGroupII ent)
        {
            var buf = new ProtoBuf.Tag
                {
                    Id = ent.Id,
                    UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                    IsEnabled = ent.IsEnabled,
                    Name = ent.Name ?? string.Empty,
                    Code = ent.Code ?? string.Empty,
                    ParentId = ent.Parent?.Id ?? 0,
                    TagsetId = 2,
                };
            return buf;
        }

        /// <summary>
        /// Unlike the Tag overload, this one looks up parents in masterData.LoadGroupIIs rather
        /// than in a passed collection. It ignores the message's TagsetId.
        /// </summary>
        public static LoadGroupII ToLoadGroupII(ProtoBuf.Tag buf, MasterData masterData)
        {
            var entity = new LoadGroupII
                {
                    Id = buf.Id,
                    UtcLastModified = buf.UtcLastModified.ToDateTime(),
                    IsEnabled = buf.IsEnabled,
                    Name = buf.Name,
                    Code = (string) buf.Code,
                    Parent = buf.ParentId > 0 ? masterData.LoadGroupIIs.GetOrNewEntity(buf.ParentId) : null,
                    IsChanged = false,
                };
            return entity;
        }
    }
}
