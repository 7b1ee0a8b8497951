/*
 * Converts vehicle protection rules between the DTO, entity and protocol buffer forms. This rule
 * kind carries a second device, a geofence, a warning distance and an alarm distance. Each method
 * sets these fields and then passes the same object to DeviceRuleTranslator for the shared
 * device-rule fields. Absent ids map to null references, and present ids are looked up through
 * MasterData.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
	public static class VehicleProtectionRuleTranslator
	{
		public static VehicleProtectionRule ToEntity(valtaZo.PAMS.DataAccess.VehicleProtectionRule dto, MasterData masterData)
		{
			// Either reference may be missing on its own; each is looked up only when its id has a
			// value.
			VehicleProtectionRule ent = new VehicleProtectionRule
			{
				Device2 = dto.DeviceId2.HasValue ? masterData.Devices.GetOrNewEntity(dto.DeviceId2.Value) : null,
				Geofence = dto.GeofenceId.HasValue ? masterData.Geofences.GetOrNewEntity(dto.GeofenceId.Value) : null,
				WarningDistance = dto.WarningDistance,
				AlarmDistance = dto.AlarmDistance
			};

			DeviceRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static Rule ToBuf(VehicleProtectionRule ent)
		{
			// The second device and the geofence are sent by id, or as null when absent. Value1
			// holds the warning distance and Value2 the alarm distance. For example, warning 10
			// and alarm 4 become Value1 = 10 and Value2 = 4.
			Rule buf = new Rule
			{
				DeviceId2 = (int?)ent.Device2?.Id,
				GeofenceId = (int?)ent.Geofence?.Id,
				Value1 = ent.WarningDistance,
				Value2 = ent.AlarmDistance
			};

			DeviceRuleTranslator.ToBuf(ent, (int)RuleType.VehicleProtection, buf);

			return buf;
		}

		public static VehicleProtectionRule ToEntity(Rule buf, MasterData masterData)
		{
			// Reverses ToBuf slot for slot: DeviceId2 is read against Devices, GeofenceId against
			// Geofences, Value1 as the warning distance and Value2 as the alarm distance.
			VehicleProtectionRule ent = new VehicleProtectionRule
			{
				Device2 = buf.DeviceId2.HasValue ? masterData.Devices.GetOrNewEntity(buf.DeviceId2.Value) : null,
				Geofence = buf.GeofenceId.HasValue ? masterData.Geofences.GetOrNewEntity(buf.GeofenceId.Value) : null,
				WarningDistance = buf.Value1,
				AlarmDistance = buf.Value2
			};

			DeviceRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

		public static valtaZo.PAMS.DataAccess.VehicleProtectionRule ToDTO(VehicleProtectionRule ent)
		{
			// References become nullable ids, so an entity with no second device or geofence gives
			// a DTO with null in that id.
			valtaZo.PAMS.DataAccess.VehicleProtectionRule dto = new valtaZo.PAMS.DataAccess.VehicleProtectionRule
			{
				DeviceId2 = (int?)ent.Device2?.Id,
				GeofenceId = (int?)ent.Geofence?.Id,
				WarningDistance = ent.WarningDistance,
				AlarmDistance = ent.AlarmDistance
			};

			DeviceRuleTranslator.ToDTO(ent, dto);
			return dto;
		}
	}
}
