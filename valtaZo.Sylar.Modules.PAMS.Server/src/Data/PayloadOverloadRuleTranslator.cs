/*
 * Converts a payload-overload rule between DTO, entity and protocol-buffer Rule forms. The two
 * percentage thresholds copy straight across, and the shared machine-abuse fields go through
 * MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class PayloadOverloadRuleTranslator {
		public static PayloadOverloadRule ToEntity(DataAccess.PayloadOverloadRule dto, MasterData masterData) {

			PayloadOverloadRule ent = new PayloadOverloadRule() {
				HighThresholdPercentage = dto.HighThresholdPercentage,
				UrgentThresholdPercentage = dto.UrgentThresholdPercentage,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.PayloadOverloadRule ToDTO(PayloadOverloadRule ent) {

			DataAccess.PayloadOverloadRule dto = new DataAccess.PayloadOverloadRule() {
				HighThresholdPercentage = ent.HighThresholdPercentage,
				UrgentThresholdPercentage = ent.UrgentThresholdPercentage,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(PayloadOverloadRule ent) {

			// The high threshold goes in Value1 and the urgent threshold in Value2, and ToEntity
			// reads them from the same slots, so the order must match on both sides.
			Rule buf = new Rule {
				Value1 = ent.HighThresholdPercentage,
				Value2 = ent.UrgentThresholdPercentage,
			};

			// RuleType.PayloadOverload tags the message; the Value1 and Value2 slots carry no type
			// of their own.
			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.PayloadOverload, buf);

			return buf;
		}

		public static PayloadOverloadRule ToEntity(Rule buf, MasterData masterData) {

			PayloadOverloadRule ent = new PayloadOverloadRule() {
				HighThresholdPercentage = buf.Value1,
				UrgentThresholdPercentage = buf.Value2,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
