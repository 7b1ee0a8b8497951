/*
 * Converts keep-out rules between the DTO, entity and protocol buffer forms. The rule-specific
 * part is a geofence plus warning and alarm distances. DeviceRuleTranslator handles the fields
 * shared by all device rules on the same object. In the buffer form the two distances travel in
 * Rule's generic value slots.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
	public static class KeepOutRuleTranslator
	{
		public static KeepOutRule ToEntity(valtaZo.PAMS.DataAccess.KeepOutRule dto, MasterData masterData)
		{
			// A null GeofenceId leaves Geofence null instead of looking it up.
			KeepOutRule ent = new KeepOutRule
			{
				Geofence = dto.GeofenceId.HasValue ? masterData.Geofences.GetOrNewEntity(dto.GeofenceId.Value) : null,
				WarningDistance = dto.WarningDistance,
				AlarmDistance = dto.AlarmDistance
			};

			DeviceRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static valtaZo.PAMS.DataAccess.KeepOutRule ToDTO(KeepOutRule ent)
		{
			valtaZo.PAMS.DataAccess.KeepOutRule dto = new valtaZo.PAMS.DataAccess.KeepOutRule
			{
				GeofenceId = (int?)ent.Geofence?.Id,
				WarningDistance = ent.WarningDistance,
				AlarmDistance = ent.AlarmDistance
			};

			DeviceRuleTranslator.ToDTO(ent, dto);
			return dto;
		}

		public static Rule ToBuf(KeepOutRule ent)
		{
			// No DeviceId2 is set. The warning distance goes to Value1 and the alarm distance to
			// Value2, and ToEntity(Rule) reads them back in that order. Swapping either side would
			// swap the two thresholds.
			Rule buf = new Rule
			{
				GeofenceId = (int?)ent.Geofence?.Id,
				Value1 = ent.WarningDistance,
				Value2 = ent.AlarmDistance
			};

			DeviceRuleTranslator.ToBuf(ent, (int)RuleType.KeepOut, buf);

			return buf;
		}

		public static KeepOutRule ToEntity(Rule buf, MasterData masterData)
		{
			KeepOutRule ent = new KeepOutRule
			{
				Geofence = buf.GeofenceId.HasValue ? masterData.Geofences.GetOrNewEntity(buf.GeofenceId.Value) : null,
				WarningDistance = buf.Value1,
				AlarmDistance = buf.Value2
			};

			DeviceRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}
	}
}
