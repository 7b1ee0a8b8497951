/*
 * Converts a coasting-in-neutral rule between DTO, entity and protocol-buffer Rule forms. It
 * copies TriggerSpeed and leaves the shared machine-abuse fields to MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class CoastingInNeutralRuleTranslator {
		public static CoastingInNeutralRule ToEntity(DataAccess.CoastingInNeutralRule dto, MasterData masterData) {

			CoastingInNeutralRule ent = new CoastingInNeutralRule {
				TriggerSpeed = dto.TriggerSpeed,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.CoastingInNeutralRule ToDTO(CoastingInNeutralRule ent) {

			DataAccess.CoastingInNeutralRule dto = new DataAccess.CoastingInNeutralRule {
				TriggerSpeed = ent.TriggerSpeed,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(CoastingInNeutralRule ent) {

			// TriggerSpeed is stored in Value1, the slot the buffer-to-entity ToEntity reads, so
			// the mapping round-trips only while both sides use it.
			Rule buf = new Rule {
				Value1 = ent.TriggerSpeed,
			};

			// Only this RuleType tag separates the message from other single-speed rules.
			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.CoastingInNeutral, buf);

			return buf;
		}

		public static CoastingInNeutralRule ToEntity(Rule buf, MasterData masterData) {

			CoastingInNeutralRule ent = new CoastingInNeutralRule {
				TriggerSpeed = buf.Value1,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
