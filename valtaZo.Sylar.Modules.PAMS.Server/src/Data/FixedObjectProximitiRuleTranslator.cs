/*
 * Converts fixed-object proximity rules between the DTO, entity and protocol buffer forms. The
 * rule-specific part is a fixed object and two distances, one for warning and one for alarm.
 * DeviceRuleTranslator then fills the shared device-rule fields on the same object. The Rule
 * message has no fixed-object field, so the buffer methods reuse the second-device slot for it.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
	public static class FixedObjectProximitiRuleTranslator
	{
		public static FixedObjectProximitiRule ToEntity(valtaZo.PAMS.DataAccess.FixedObjectProximitiRule dto, MasterData masterData)
		{
			// Only a fixed object is set here; this rule kind has no geofence or second device.
			FixedObjectProximitiRule ent = new FixedObjectProximitiRule
			{
				FixedObject = dto.FixedObjectId.HasValue ? masterData.FixedObjects.GetOrNewEntity(dto.FixedObjectId.Value) : null,
				WarningDistance = dto.WarningDistance,
				AlarmDistance = dto.AlarmDistance
			};

			DeviceRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static valtaZo.PAMS.DataAccess.FixedObjectProximitiRule ToDTO(FixedObjectProximitiRule ent)
		{
			valtaZo.PAMS.DataAccess.FixedObjectProximitiRule dto = new valtaZo.PAMS.DataAccess.FixedObjectProximitiRule
			{
				FixedObjectId = (int?)ent.FixedObject?.Id,
				WarningDistance = ent.WarningDistance,
				AlarmDistance = ent.AlarmDistance
			};

			DeviceRuleTranslator.ToDTO(ent, dto);
			return dto;
		}

		public static Rule ToBuf(FixedObjectProximitiRule ent)
		{
			// The fixed object's id travels in DeviceId2, and ToEntity(Rule) reads it from that
			// same slot, so both methods must keep this pairing. The warning distance goes to
			// Value1 and the alarm distance to Value2.
			Rule buf = new Rule
			{
				DeviceId2 = (int?)ent.FixedObject?.Id,
				Value1 = ent.WarningDistance,
				Value2 = ent.AlarmDistance
			};

			DeviceRuleTranslator.ToBuf(ent, (int)RuleType.FixedObjectProximity, buf);

			return buf;
		}

		public static FixedObjectProximitiRule ToEntity(Rule buf, MasterData masterData)
		{
			// The id in DeviceId2 is looked up in masterData.FixedObjects, not Devices, because
			// ToBuf stored a fixed-object id there.
			FixedObjectProximitiRule ent = new FixedObjectProximitiRule
			{
				FixedObject = buf.DeviceId2.HasValue ? masterData.FixedObjects.GetOrNewEntity(buf.DeviceId2.Value) : null,
				WarningDistance = buf.Value1,
				AlarmDistance = buf.Value2
			};

			DeviceRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}
	}
}
