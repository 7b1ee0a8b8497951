/*
 * Converts material-mismatch rules between the data-access DTO, the server entity and the
 * protocol-buffer Rule message. Geofence and material references pass as nullable ids resolved
 * through MasterData. DeviceRuleTranslator fills the fields shared by all device rules once the
 * mismatch-specific ones are in place. On the wire, the two invert switches go into InvertFlags,
 * and the any-material switches and warning type go into RuleFlags, with bit positions that ToBuf
 * and ToEntity(Rule, MasterData) must keep in step.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DTO = valtaZo.PAMS.DataAccess;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class MaterialMismatchRuleTranslator
    {
        public static MaterialMismatchRule ToEntity(DTO.MaterialMismatchRule dto, MasterData masterData)
        {
            // The invert switches and warning type are copied unchanged; only the ids go through
            // MasterData.
            MaterialMismatchRule ent = new MaterialMismatchRule()
            {
                Geofence = dto.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity(dto.GeofenceId.Value),
                Material = dto.MaterialId == null ? null : masterData.Materials.GetOrNewEntity(dto.MaterialId.Value),
                AllProduct = dto.AnyProductMaterial,
                AllWaste = dto.AnyWasteMaterial,
                WarningType = dto.WarningType,
                InvertGeofence = dto.InvertGeofence,
                InvertMaterial = dto.InvertMaterial
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DTO.MaterialMismatchRule ToDTO(MaterialMismatchRule ent)
        {
            DTO.MaterialMismatchRule dto = new DTO.MaterialMismatchRule()
            {
                GeofenceId = (int?)ent.Geofence?.Id,
                InvertGeofence = ent.InvertGeofence,
                MaterialId = (int?)ent.Material?.Id,
                InvertMaterial = ent.InvertMaterial,
                AnyProductMaterial = ent.AllProduct,
                AnyWasteMaterial = ent.AllWaste,
                WarningType = ent.WarningType
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static Rule ToBuf(MaterialMismatchRule ent)
        {
            Rule buf = new Rule()
            {
                GeofenceId = (int?)ent.Geofence?.Id,
                MaterialId = (int?)ent.Material?.Id,
            };

            // InvertGeofence sets bit 4 (16) and InvertMaterial sets bit 8 (256) of InvertFlags,
            // so with both set InvertFlags is 272.
            if (ent.InvertGeofence)
            {
                buf.InvertFlags |= 1 << 4;
            }
            if (ent.InvertMaterial)
            {
                buf.InvertFlags |= 1 << 8;
            }
            // AllWaste and AllProduct use bits 0 and 1 of RuleFlags, the same positions as in
            // MaterialDestinationRuleTranslator.
            if (ent.AllProduct)
            {
                buf.RuleFlags |= 1 << 1;
            }
            if (ent.AllWaste)
            {
                buf.RuleFlags |= 1 << 0;
            }
            // Only TaskOnly sets bit 2 (value 4). Any other WarningType leaves that bit clear, so
            // it is read back as TaskAndLoadingControl.
            if (ent.WarningType == DTO.MaterialMismatchWarningType.TaskOnly)
            {
                buf.RuleFlags |= 1 << 2;
            }

            // The rule kind is passed to DeviceRuleTranslator as MaterialMismatch, together with
            // the common fields.
            DeviceRuleTranslator.ToBuf(ent, (int)DeviceRuleType.MaterialMismatch, buf);
            return buf;
        }

        public static MaterialMismatchRule ToEntity(Rule buf, MasterData masterData)
        {
            // Decoding mirrors ToBuf bit for bit. For example, InvertFlags 16 with RuleFlags 5
            // gives InvertGeofence, AllWaste and TaskOnly, with InvertMaterial and AllProduct
            // false.
            MaterialMismatchRule ent = new MaterialMismatchRule()
            {
                Geofence = buf.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity(buf.GeofenceId.Value),
                InvertGeofence = ((buf.InvertFlags >> 4) & 1) != 0 ? true : false,
                Material = buf.MaterialId == null ? null : masterData.Materials.GetOrNewEntity(buf.MaterialId.Value),
                InvertMaterial = ((buf.InvertFlags >> 8) & 1) != 0 ? true : false,
                AllProduct = ((buf.RuleFlags >> 1) & 1) != 0 ? true : false,
                AllWaste = ((buf.RuleFlags >> 0) & 1) != 0 ? true : false,
                WarningType = ((buf.RuleFlags >> 2) & 1) != 0 ? DTO.MaterialMismatchWarningType.TaskOnly : DTO.MaterialMismatchWarningType.TaskAndLoadingControl
            };

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }
    }
}
