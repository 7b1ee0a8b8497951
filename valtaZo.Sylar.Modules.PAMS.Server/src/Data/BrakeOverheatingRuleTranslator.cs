/*
 * Converts a brake-overheating rule between DTO, entity and protocol-buffer Rule forms. The DTO
 * names its two thresholds TriggerBrakeOilTemperature and UntriggerBrakeOilTemperature, while the
 * entity names them TriggerOilTemperature and UntriggerOilTemperature. The shared machine-abuse
 * fields go through MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class BrakeOverheatingRuleTranslator {
		public static BrakeOverheatingRule ToEntity(DataAccess.BrakeOverheatingRule dto, MasterData masterData) {

			BrakeOverheatingRule ent = new BrakeOverheatingRule {
				TriggerOilTemperature = dto.TriggerBrakeOilTemperature,
				UntriggerOilTemperature = dto.UntriggerBrakeOilTemperature,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.BrakeOverheatingRule ToDTO(BrakeOverheatingRule ent) {

			DataAccess.BrakeOverheatingRule dto = new DataAccess.BrakeOverheatingRule {
				TriggerBrakeOilTemperature = ent.TriggerOilTemperature,
				UntriggerBrakeOilTemperature = ent.UntriggerOilTemperature,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(BrakeOverheatingRule ent) {

			// The trigger temperature goes in Value1 and the untrigger temperature in Value2, and
			// ToEntity reads them from the same slots, so swapping either side swaps the
			// thresholds.
			Rule buf = new Rule {
				Value1 = ent.TriggerOilTemperature,
				Value2 = ent.UntriggerOilTemperature,
			};

			// Tagged as RuleType.Overheating rather than a brake-specific type name.
			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.Overheating, buf);

			return buf;
		}

		public static BrakeOverheatingRule ToEntity(Rule buf, MasterData masterData) {

			BrakeOverheatingRule ent = new BrakeOverheatingRule {
				TriggerOilTemperature = buf.Value1,
				UntriggerOilTemperature = buf.Value2,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
