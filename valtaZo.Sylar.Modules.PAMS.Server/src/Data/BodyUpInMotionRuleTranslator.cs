/*
 * Converts a body-up-in-motion rule between DTO, entity and protocol-buffer Rule forms. It carries
 * TriggerSpeed itself and delegates the shared machine-abuse fields to MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class BodyUpInMotionRuleTranslator {
		public static BodyUpInMotionRule ToEntity(DataAccess.BodyUpInMotionRule dto, MasterData masterData) {

			BodyUpInMotionRule ent = new BodyUpInMotionRule {
				TriggerSpeed = dto.TriggerSpeed,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.BodyUpInMotionRule ToDTO(BodyUpInMotionRule ent) {

			DataAccess.BodyUpInMotionRule dto = new DataAccess.BodyUpInMotionRule {
				TriggerSpeed = ent.TriggerSpeed,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(BodyUpInMotionRule ent) {

			// TriggerSpeed travels in the generic Value1 slot, and ToEntity below reads it back
			// from the same slot, so the two must change together.
			Rule buf = new Rule {
				Value1 = ent.TriggerSpeed,
			};

			// The RuleType tag is what tells this rule apart from others that also put a speed in
			// Value1.
			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.BodyUpInMotion, buf);

			return buf;
		}

		public static BodyUpInMotionRule ToEntity(Rule buf, MasterData masterData) {

			BodyUpInMotionRule ent = new BodyUpInMotionRule {
				TriggerSpeed = buf.Value1,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
