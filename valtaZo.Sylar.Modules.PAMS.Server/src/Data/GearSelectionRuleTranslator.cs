/*
 * Converts a gear-selection rule between DTO, entity and protocol-buffer Rule forms. In the DTO
 * the fields copy straight across. In the buffer, the Loaded and Empty booleans become bits in
 * RuleFlags and the AllowedTransmissionGears enum travels as an int in IValue2. The remaining
 * machine-abuse fields go through MachineAbuseRuleTranslator.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using valtaZo.PAMS.DataAccess;
using DataAccess = valtaZo.PAMS.DataAccess;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data {
	public static class GearSelectionRuleTranslator {
		public static GearSelectionRule ToEntity(DataAccess.GearSelectionRule dto, MasterData masterData) {

			GearSelectionRule ent = new GearSelectionRule {
				Loaded = dto.Loaded,
				Empty = dto.Empty,
				AllowedTransmissionGears = dto.AllowedTransmissionGears,
			};

			MachineAbuseRuleTranslator.ToEntity(dto, masterData, ent);

			return ent;
		}

		public static DataAccess.GearSelectionRule ToDTO(GearSelectionRule ent) {

			DataAccess.GearSelectionRule dto = new DataAccess.GearSelectionRule {
				Loaded = ent.Loaded,
				Empty = ent.Empty,
				AllowedTransmissionGears = ent.AllowedTransmissionGears,
			};

			MachineAbuseRuleTranslator.ToDTO(ent, dto);

			return dto;
		}

		public static Rule ToBuf(GearSelectionRule ent) {

			Rule buf = new Rule {
				IValue2 = (int)ent.AllowedTransmissionGears
			};

			// Each bit is ORed onto the flags already in the buffer, so setting one never clears
			// the other; for example, Loaded and Empty both true sets both bits.
			buf.RuleFlags = ent.Loaded ? buf.RuleFlags | (uint)RuleFlags.Loaded : buf.RuleFlags;
			buf.RuleFlags = ent.Empty ? buf.RuleFlags | (uint)RuleFlags.Empty : buf.RuleFlags;

			MachineAbuseRuleTranslator.ToBuf(ent, (int)DataAccess.RuleType.GearSelection, buf);

			return buf;
		}

		public static GearSelectionRule ToEntity(Rule buf, MasterData masterData) {

			RuleFlags ruleFlags = (RuleFlags)buf.RuleFlags;

			// IValue2 must hold a value, because reading .Value on an empty nullable throws
			// InvalidOperationException; each boolean comes from testing its own bit.
			GearSelectionRule ent = new GearSelectionRule {
				Loaded = ruleFlags.HasFlag(RuleFlags.Loaded),
				Empty = ruleFlags.HasFlag(RuleFlags.Empty),
				AllowedTransmissionGears = (TransmissionGears)buf.IValue2.Value,
			};

			MachineAbuseRuleTranslator.ToEntity(buf, masterData, ent);

			return ent;
		}

	}
}
