using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Google.Protobuf.WellKnownTypes;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Provides methods to translate entities between the data transfer object (<see cref="DataAccess.PredefinedDefect" />)
    /// and Protocol Buffer (<see cref="VehicleDefect" />) representations.
    /// </summary>
    public static class PredefinedDefectTranslator
    {
        /// <summary>
        /// Deserializes a PredefinedDefect DTO into an entity.
        /// </summary>
        /// <param name="dto">The vehicle defect DTO.</param>
        /// <returns>The PredefinedDefect entity instance.</returns>
        public static PredefinedDefect ToEntity(DataAccess.PredefinedDefect dto, IndexedObservableCollection<PredefinedDefect, long> parentCollection)
        {
            var ent = new PredefinedDefect
            {
                Severity = dto.Severity,
                OutOfService = dto.OutOfService,
            };

            TreeStructuredEntityBaseTranslator.ToEntity(dto, ent, parentCollection);
           

            return ent;
        }

        /// <summary>
        /// Serializes a PredefinedDefect into its DTO representation.
        /// </summary>
        /// <param name="ent">The PredefinedDefect entity instance.</param>
        /// <returns>The PredefinedDefect DTO.</returns>
        public static DataAccess.PredefinedDefect ToDTO(PredefinedDefect ent)
        {
            var dto = new DataAccess.PredefinedDefect
            {
                Severity = ent.Severity,
                OutOfService = ent.OutOfService,
            };

            TreeStructuredEntityBaseTranslator.ToDTO(ent, dto);

            return dto;
        }

        /// <summary>
        /// Serializes a PredefinedDefect entity instance into its protocol buffer representation.
        /// </summary>
        /// <param name="ent">The PredefinedDefect entity instance.</param>
        /// <returns>The VehicleDefect protocol buffer object.</returns>
        public static VehicleDefect ToBuf(PredefinedDefect ent)
        {
            return new VehicleDefect
            {
                Id = ent.Id,
                UtcLastModified = Timestamp.FromDateTime(ent.UtcLastModified),
                IsEnabled = ent.IsEnabled,
                Name = ent.Name ?? string.Empty,
                Code = ent.Code ?? string.Empty,
                ParentId = ent.Parent?.Id ?? 0,
                Severity = ent.Severity,
                OutOfService = ent.OutOfService,
            };
        }

        /// <summary>
        /// Deserializes a VehicleDefect protocol buffer instance into an entity.
        /// </summary>
        /// <param name="buf">The VehicleDefect protocol buffer instance.</param>
        /// <returns>The VehicleDefect entity instance.</returns>
        public static PredefinedDefect ToEntity(VehicleDefect buf, MasterData masterData)
        {
            return new PredefinedDefect()
            {
                Id = buf.Id,
                UtcLastModified = buf.UtcLastModified.ToDateTime(),
                IsEnabled = buf.IsEnabled,
                Name = buf.Name,
                Code = buf.Code,
                Parent = buf.ParentId > 0 ? masterData.VehicleDefects.GetOrNewEntity(buf.ParentId) : null,
                Severity = (byte)buf.Severity,
                OutOfService = buf.OutOfService,
                IsChanged = false
            };
        }
    }
}
