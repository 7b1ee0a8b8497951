/*
 * Converts material-destination rules between the data-access DTO, the server entity and the
 * protocol-buffer Rule message, in each direction for each pair. Material and geofence references
 * travel as nullable ids and are turned back into entities through the MasterData collections. The
 * fields shared by all device rules are handed to DeviceRuleTranslator after the rule-specific
 * ones are set. On the wire, the two any-material switches are packed as bits in RuleFlags.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DTO = valtaZo.PAMS.DataAccess;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class MaterialDestinationRuleTranslator
    {
        /// <summary>
        /// A null MaterialId or GeofenceId leaves that reference null rather than looking up an id
        /// in MasterData.
        /// </summary>
        public static MaterialDestinationRule ToEntity(DTO.MaterialDestinationRule dto, MasterData masterData)
        {
            MaterialDestinationRule ent = new MaterialDestinationRule()
            {
                Material = dto.MaterialId == null ? null : masterData.Materials.GetOrNewEntity(dto.MaterialId.Value),
                AllProduct = dto.AnyProductMaterial,
                AllWaste = dto.AnyWasteMaterial,
                Geofence = dto.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity(dto.GeofenceId.Value),
            };

            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
            return ent;
        }

        public static DTO.MaterialDestinationRule ToDTO(MaterialDestinationRule ent)
        {
            DTO.MaterialDestinationRule dto = new DTO.MaterialDestinationRule()
            {
                MaterialId = (int?)ent.Material?.Id,
                AnyProductMaterial = ent.AllProduct,
                AnyWasteMaterial = ent.AllWaste,
                GeofenceId = (int?)ent.Geofence?.Id
            };

            DeviceRuleTranslator.ToDTO(ent, dto);
            return dto;
        }

        public static Rule ToBuf(MaterialDestinationRule ent)
        {
            Rule buf = new Rule()
            {
                GeofenceId = ent.Geofence == null ? (int?)null : (int)ent.Geofence.Id,
                MaterialId = ent.Material == null ? (int?)null : (int)ent.Material.Id,
            };

            // AllWaste is bit 0 (value 1) and AllProduct is bit 1 (value 2), so a rule with both
            // set carries RuleFlags 3. ToEntity(Rule, MasterData) reads the same bit positions
            // back.
            if (ent.AllProduct)
            {
                buf.RuleFlags |= 1 << 1;
            }
            if (ent.AllWaste)
            {
                buf.RuleFlags |= 1 << 0;
            }

            // DeviceRuleTranslator fills the common device-rule fields and receives
            // MaterialDestinationEvent as the rule type for this message.
            DeviceRuleTranslator.ToBuf(ent, (int)DeviceRuleType.MaterialDestinationEvent, buf);
            return buf;
        }

        /// <summary>
        /// Each flag is its bit shifted down and masked, and any other bits in RuleFlags are
        /// ignored. For example, RuleFlags 2 gives AllProduct true and AllWaste false.
        /// </summary>
        public static MaterialDestinationRule ToEntity(Rule buf, MasterData masterData)
        {
            MaterialDestinationRule ent = new MaterialDestinationRule()
            {
                Geofence = buf.GeofenceId == null ? null : masterData.Geofences.GetOrNewEntity(buf.GeofenceId.Value),
                Material = buf.MaterialId == null ? null : masterData.Materials.GetOrNewEntity(buf.MaterialId.Value),
                AllProduct = ((buf.RuleFlags >> 1) & 1) != 0 ? true : false,
                AllWaste = ((buf.RuleFlags >> 0) & 1) != 0 ? true : false,
            };

            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
            return ent;
        }
    }
}
