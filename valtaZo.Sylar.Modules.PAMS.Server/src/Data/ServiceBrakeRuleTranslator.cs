/*
 * Converts a service-brake rule between DTO, entity and protocol-buffer Rule forms. It copies
 * TriggerSpeed and defers the shared machine-abuse fields to MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class ServiceBrakeRuleTranslator {
		public static ServiceBrakeRule ToEntity(DataAccess.ServiceBrakeRule dto, MasterData masterData) {

			ServiceBrakeRule ent = new ServiceBrakeRule {
				TriggerSpeed = dto.TriggerSpeed,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.ServiceBrakeRule ToDTO(ServiceBrakeRule ent) {

			DataAccess.ServiceBrakeRule dto = new DataAccess.ServiceBrakeRule {
				TriggerSpeed = ent.TriggerSpeed,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(ServiceBrakeRule ent) {

			// TriggerSpeed is carried in Value1, which ToEntity reads back.
			Rule buf = new Rule {
				Value1 = ent.TriggerSpeed,
			};

			// This RuleType tag is the only thing separating the message from other rules that put
			// a speed in Value1.
			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.ServiceBrake, buf);

			return buf;
		}

		public static ServiceBrakeRule ToEntity(Rule buf, MasterData masterData) {

			ServiceBrakeRule ent = new ServiceBrakeRule {
				TriggerSpeed = buf.Value1,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
