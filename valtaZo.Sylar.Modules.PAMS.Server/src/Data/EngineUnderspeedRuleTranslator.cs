/*
 * Converts an engine-underspeed rule between DTO, entity and protocol-buffer Rule forms. It copies
 * TriggerEngineSpeed and passes the shared machine-abuse fields to MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class EngineUnderspeedRuleTranslator {
		public static EngineUnderspeedRule ToEntity(DataAccess.EngineUnderspeedRule dto, MasterData masterData) {

			EngineUnderspeedRule ent = new EngineUnderspeedRule() {
				TriggerEngineSpeed = dto.TriggerEngineSpeed,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.EngineUnderspeedRule ToDTO(EngineUnderspeedRule ent) {

			DataAccess.EngineUnderspeedRule dto = new DataAccess.EngineUnderspeedRule() {
				TriggerEngineSpeed = ent.TriggerEngineSpeed,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(EngineUnderspeedRule ent) {

			// TriggerEngineSpeed goes in Value1, the same slot the overspeed rule uses.
			Rule buf = new Rule() {
				Value1 = ent.TriggerEngineSpeed,
			};

			// Because the payload layout matches the overspeed rule, only
			// RuleType.EngineUnderspeed tells the two apart.
			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.EngineUnderspeed, buf);

			return buf;
		}

		public static EngineUnderspeedRule ToEntity(Rule buf, MasterData masterData) {

			EngineUnderspeedRule ent = new EngineUnderspeedRule() {
				TriggerEngineSpeed = buf.Value1,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
