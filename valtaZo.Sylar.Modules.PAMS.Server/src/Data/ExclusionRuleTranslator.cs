/*
 * Converts exclusion rules between the data-access DTO, the entity and the protocol buffer Rule
 * message. Each method first sets the fields that only exclusion rules carry: a second device, a
 * geofence and one warning distance. It then passes the same object to DeviceRuleTranslator to
 * fill the fields that all device rules share. Ids become entities through the MasterData
 * collections the caller passes in.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
	public static class ExclusionRuleTranslator
	{
		public static ExclusionRule ToEntity(valtaZo.PAMS.DataAccess.ExclusionRule dto, MasterData masterData)
		{
			// A null DeviceId2 or GeofenceId leaves that reference null; only ids that are present
			// are looked up through masterData.
			ExclusionRule ent = new ExclusionRule
			{
				Device2 = dto.DeviceId2.HasValue ? masterData.Devices.GetOrNewEntity(dto.DeviceId2.Value) : null,
				Geofence = dto.GeofenceId.HasValue ? masterData.Geofences.GetOrNewEntity(dto.GeofenceId.Value) : null,
				WarningDistance = dto.WarningDistance
			};

			DeviceRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static valtaZo.PAMS.DataAccess.ExclusionRule ToDTO(ExclusionRule ent)
		{
			valtaZo.PAMS.DataAccess.ExclusionRule dto = new valtaZo.PAMS.DataAccess.ExclusionRule
			{
				DeviceId2 = (int?)ent.Device2?.Id,
				GeofenceId = (int?)ent.Geofence?.Id,
				WarningDistance = ent.WarningDistance
			};

			DeviceRuleTranslator.ToDTO(ent, dto);
			return dto;
		}

		public static Rule ToBuf(ExclusionRule ent)
		{
			// Rule has generic value slots, so the warning distance goes in Value1 and Value2 is
			// left unset. For example, a warning distance of 5 is sent as Value1 = 5.
			Rule buf = new Rule
			{
				DeviceId2 = (int?)ent.Device2?.Id,
				GeofenceId = (int?)ent.Geofence?.Id,
				Value1 = ent.WarningDistance
			};

			DeviceRuleTranslator.ToBuf(ent, (int)RuleType.Exclusion, buf);

			return buf;
		}

		public static ExclusionRule ToEntity(Rule buf, MasterData masterData)
		{
			// Reads the warning distance back from Value1, the same slot ToBuf writes; Value2 is
			// not read.
			ExclusionRule ent = new ExclusionRule
			{
				Device2 = buf.DeviceId2.HasValue ? masterData.Devices.GetOrNewEntity(buf.DeviceId2.Value) : null,
				Geofence = buf.GeofenceId.HasValue ? masterData.Geofences.GetOrNewEntity(buf.GeofenceId.Value) : null,
				WarningDistance = buf.Value1
			};

			DeviceRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}
	}
}
