/*
 * Converts a transmission-abuse rule between DTO, entity and protocol-buffer Rule forms. It copies
 * TriggerEngineSpeed and defers the shared machine-abuse fields to MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class TransmissionAbuseRuleTranslator {
		public static TransmissionAbuseRule ToEntity(DataAccess.TransmissionAbuseRule dto, MasterData masterData) {

			TransmissionAbuseRule ent = new TransmissionAbuseRule {
				TriggerEngineSpeed = dto.TriggerEngineSpeed,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.TransmissionAbuseRule ToDTO(TransmissionAbuseRule ent) {

			DataAccess.TransmissionAbuseRule dto = new DataAccess.TransmissionAbuseRule {
				TriggerEngineSpeed = ent.TriggerEngineSpeed,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(TransmissionAbuseRule ent) {

			// TriggerEngineSpeed sits in Value1, the same slot the engine overspeed and underspeed
			// rules use.
			Rule buf = new Rule {
				Value1 = ent.TriggerEngineSpeed,
			};

			// With the same payload layout as the engine-speed rules, RuleType.TransmissionAbuse
			// is what distinguishes this message.
			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.TransmissionAbuse, buf);

			return buf;
		}

		public static TransmissionAbuseRule ToEntity(Rule buf, MasterData masterData) {

			TransmissionAbuseRule ent = new TransmissionAbuseRule {
				TriggerEngineSpeed = buf.Value1,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
