/*
 * Converts an engine-overspeed rule between DTO, entity and protocol-buffer Rule forms. It copies
 * TriggerEngineSpeed and passes the shared machine-abuse fields to MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class EngineOverspeedRuleTranslator {
		public static EngineOverspeedRule ToEntity(DataAccess.EngineOverspeedRule dto, MasterData masterData) {

			EngineOverspeedRule ent = new EngineOverspeedRule() {
				TriggerEngineSpeed = dto.TriggerEngineSpeed,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.EngineOverspeedRule ToDTO(EngineOverspeedRule ent) {

			DataAccess.EngineOverspeedRule dto = new DataAccess.EngineOverspeedRule() {
				TriggerEngineSpeed = ent.TriggerEngineSpeed,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(EngineOverspeedRule ent) {

			// TriggerEngineSpeed goes in Value1, the same slot the underspeed and
			// transmission-abuse rules use for their engine speed.
			Rule buf = new Rule() {
				Value1 = ent.TriggerEngineSpeed,
			};

			// Because the payload layout matches the underspeed rule, only
			// RuleType.EngineOverspeed tells the two apart.
			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.EngineOverspeed, buf);

			return buf;
		}

		public static EngineOverspeedRule ToEntity(Rule buf, MasterData masterData) {

			EngineOverspeedRule ent = new EngineOverspeedRule() {
				TriggerEngineSpeed = buf.Value1,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
