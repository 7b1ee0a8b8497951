/*
 * Converts materials between the DTO, the entity and the protocol buffer message. The DTO paths
 * delegate the shared name, code and tree fields to TreeStructuredEntityBaseTranslator. The
 * message paths copy those fields and resolve the parent by id through MasterData.
 */
using System;
using System.Windows;

using valtaZo.Sylar.Common;

using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;


namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Static class for converting between dto, entity and procol buffer entities
    /// </summary>
    public static class MaterialTranslator
    {
        public static Material ToEntity(DataAccess.Material dto, IndexedObservableCollection<Material, Int64> parentCollection)
        {
            // The DTO may omit Density, which the entity then stores as 0.0. ToDTO therefore
            // writes a missing density back as 0.0 rather than null.
            Material ent = new Material
            {
                Density = dto.Density ?? 0.0,
                IsWaste = dto.IsWaste,
                AngleOfRepose = dto.AngleOfRepose,
            };

            TreeStructuredEntityBaseTranslator.ToEntity(dto, ent, parentCollection);

            return ent;
        }

        public static DataAccess.Material ToDTO(Material ent)
        {
            DataAccess.Material dto = new DataAccess.Material
            {
                Density = ent.Density,
                IsWaste = ent.IsWaste,
                AngleOfRepose = ent.AngleOfRepose,
            };

            TreeStructuredEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        public static ProtocolBuffers.Material ToBuf(Material ent)
        {
            // ParentId 0 stands for no parent, and null name and code become empty strings for the
            // protobuf string fields.
            return new ProtocolBuffers.Material
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,
                ParentId = ent.Parent?.Id ?? 0,
                Density = ent.Density,
                IsWaste = ent.IsWaste,
                AngleOfRepose = ent.AngleOfRepose,
            };
        }

        public static Material ToEntity(ProtocolBuffers.Material buf, MasterData masterData)
        {
            // Only a positive ParentId resolves a parent, through GetOrNewEntity on
            // MasterData.Materials. IsChanged is listed last, so the entity is returned marked
            // unchanged.
            return new Material
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                Parent = (buf.ParentId > 0) ? masterData.Materials.GetOrNewEntity(buf.ParentId) : null,
                Density = buf.Density,
                IsWaste = buf.IsWaste,
                AngleOfRepose = buf.AngleOfRepose,
                IsChanged = false,
            };
        }
    }
}
