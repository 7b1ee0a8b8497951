/*
 * Converts geofences between the DTO, the entity and the protocol buffer message. A geofence holds
 * a height band, a normal vector split into Nx, Ny and Nz, a vertex list, and links to materials
 * and loader devices. The links travel as id lists and are resolved into entities through the
 * shared MasterData with GetOrNewEntity. Vertices are built only after the Geofence object exists,
 * because each Vertex is given its owning geofence.
 */
using System;
using System.Linq;

using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;

using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;


namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Static class for converting between dto, entity and procol buffer entities
    /// </summary>
    public static class GeofenceTranslator
    {
        public static Geofence ToEntity(DataAccess.Geofence dto, MasterData masterData, IndexedObservableCollection<Geofence, Int64> parentCollection)
        {
            // Every referenced material and loader id is resolved through MasterData. The DTO's
            // NormalVector is indexed up to 2, so it must hold at least three elements.
            Material[] mats = dto.AssociatedMaterialIds.Select(mid => masterData.Materials.GetOrNewEntity(mid)).ToArray();
            Device[] loaders = dto.AssociatedLoaderIds.Select(did => masterData.Devices.GetOrNewEntity(did)).ToArray();
            Geofence ent = new Geofence
            {
                LowerHeight = dto.Bottom,
                UpperHeight = dto.Top,
                Nx = dto.NormalVector[0],
                Ny = dto.NormalVector[1],
                Nz = dto.NormalVector[2],
                Materials = mats,
                Loaders = loaders
            };
            // This cannot sit in the initializer, because the lambda needs ent, which is only
            // assigned once the initializer has finished.
            ent.Vertices = dto.Vertices.Select(v => new Vertex(v.Latitude, v.Longitude, ent)).ToArray();
            // The base tree fields are filled by TreeStructuredEntityBaseTranslator, using the
            // collection the caller passes.
            TreeStructuredEntityBaseTranslator.ToEntity(dto, ent, parentCollection);
            return ent;
        }

        public static DataAccess.Geofence ToDTO(Geofence ent)
        {
            // Vertices, Materials and Loaders are enumerated directly, so none of them may be
            // null.
            var verts = ent.Vertices.Select(v => new DataAccess.GeofenceVertex(v.Latitude, v.Longitude)).ToArray();
            DataAccess.Geofence dto = new DataAccess.Geofence
            {
                Bottom = ent.LowerHeight,
                Top = ent.UpperHeight,
                NormalVector = new double[3] { ent.Nx, ent.Ny, ent.Nz },
                AssociatedMaterialIds = ent.Materials.Select(m => m.Id).ToArray(),
                AssociatedLoaderIds = ent.Loaders.Select(l => l.Id).ToArray(),
                Vertices = verts

            };
            TreeStructuredEntityBaseTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static ProtocolBuffers.Geofence ToBuf(Geofence ent)
        {
            // The repeated fields are read-only properties of the message, so the collection
            // initializers add the converted sequences to them. Ids are narrowed to int.
            return new ProtocolBuffers.Geofence
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,
                ParentId = ent.Parent?.Id ?? 0,
                LowerHeight = ent.LowerHeight,
                UpperHeight = ent.UpperHeight,
                Nx = ent.Nx,
                Ny = ent.Ny,
                Nz = ent.Nz,
                LoaderIds = { ent.Loaders.Select(o => (int)o.Id) },
                MaterialIds = { ent.Materials.Select(o => (int)o.Id) },
                Vertices = { ent.Vertices.Select(v => new ProtocolBuffers.Vertex { Latitude = v.Latitude, Longitude = v.Longitude }) }
            };
        }

        public static Geofence ToEntity(ProtocolBuffers.Geofence buf, MasterData masterData)
        {
            Material[] mats = buf.MaterialIds.Select(mid => masterData.Materials.GetOrNewEntity(mid)).ToArray();
            Device[] loaders = buf.LoaderIds.Select(did => masterData.Devices.GetOrNewEntity(did)).ToArray();
            Geofence ent = new Geofence
            {
                Id = buf.Id,
                Name = buf.Name,
                Code = buf.Code,
                IsEnabled = buf.IsEnabled,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                Parent = (buf.ParentId > 0) ? masterData.Geofences.GetOrNewEntity(buf.ParentId) : null,
                LowerHeight = buf.LowerHeight,
                UpperHeight = buf.UpperHeight,
                Nx = buf.Nx,
                Ny = buf.Ny,
                Nz = buf.Nz,
                Materials = mats,
                Loaders = loaders
            };
            // As in the DTO path, vertices are attached after construction. IsChanged is cleared
            // only afterwards, so the returned entity is marked unchanged.
            ent.Vertices = buf.Vertices.Select(v => new Vertex(v.Latitude, v.Longitude, ent)).ToArray();
            ent.IsChanged = false;
            return ent;
        }
    }
}
