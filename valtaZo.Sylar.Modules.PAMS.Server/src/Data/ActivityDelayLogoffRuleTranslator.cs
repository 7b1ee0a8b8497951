/*
 * Converts an activity-delay logoff rule between the data-access DTO, the in-memory entity and the
 * protocol-buffer Rule message. Each direction maps only the optional Activity and DelayCode links
 * itself. Going outward they become nullable int ids, with a null link giving a null id. Coming
 * back, each present id is resolved through GetOrNewEntity on the matching MasterData collection.
 * The shared device-rule fields are then handed to DeviceRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class ActivityDelayLogoffRuleTranslator {
		public static ActivityDelayLogoffRule ToEntity(DataAccess.ActivityDelayLogoffRule dto, MasterData masterData) {

			ActivityDelayLogoffRule ent = new ActivityDelayLogoffRule() {
				Activity = dto.ActivityId.HasValue ? IndexedObservableCollectionExtensionMethods.GetOrNewEntity<Activity>(masterData.Activities, dto.ActivityId.Value) : null,
				DelayCode = dto.DelayCodeId.HasValue ? IndexedObservableCollectionExtensionMethods.GetOrNewEntity<DelayCode>(masterData.DelayCodes, dto.DelayCodeId.Value) : null
			};

			DeviceRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.ActivityDelayLogoffRule ToDTO(ActivityDelayLogoffRule ent) {

			DataAccess.ActivityDelayLogoffRule dto = new DataAccess.ActivityDelayLogoffRule() {
				ActivityId = ent.Activity == null ? null as int? : (int)ent.Activity.Id,
				DelayCodeId = ent.DelayCode == null ? null as int? : (int)ent.DelayCode.Id
			};

			DeviceRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(ActivityDelayLogoffRule ent) {

			// RuleFlags is always 4 and InvertFlags always 0 here, whatever the entity holds, and
			// ToEntity from a Rule never reads either one back.
			Rule buf = new Rule() {
				ActivityId = ent.Activity == null ? null as int? : (int)ent.Activity.Id,
				DelayCodeId = ent.DelayCode == null ? null as int? : (int)ent.DelayCode.Id,
				InvertFlags = 0,
				RuleFlags = 4u
			};

			// Tags the message as RuleType.AutoLogoff before the shared device-rule fields are
			// copied into the same buffer.
			DeviceRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.AutoLogoff, buf);

			return buf;
		}

		public static ActivityDelayLogoffRule ToEntity(Rule buf, MasterData masterData) {

			ActivityDelayLogoffRule ent = new ActivityDelayLogoffRule() {
				Activity = buf.ActivityId.HasValue ? IndexedObservableCollectionExtensionMethods.GetOrNewEntity<Activity>(masterData.Activities, buf.ActivityId.Value) : null,
				DelayCode = buf.DelayCodeId.HasValue ? IndexedObservableCollectionExtensionMethods.GetOrNewEntity<DelayCode>(masterData.DelayCodes, buf.DelayCodeId.Value) : null
			};

			// The link fields are already set from the buffer ids, so this call only adds the
			// fields common to device rules.
			DeviceRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}
	}
}
