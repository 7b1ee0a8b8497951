using System;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers;
using DataAccess = valtaZo.PAMS.DataAccess;
using Rule = valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    /// <summary>
    /// Provides methods to translate machine abuse rules.
    /// </summary>
    public static class MachineAbuseRuleTranslator
    {
        /// <summary>
        /// Deserializes a Data Transfer Object (DTO) instance into an entity.
        /// </summary>
        /// <param name="dto">The machine abuse rule DTO.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <param name="ent">The machine abuse rule entity.</param>
        public static void ToEntity(DataAccess.MachineAbuseRuleBase dto, MasterData masterData, MachineAbuseRuleBase ent)
        {
            ent.Geofence = dto.GeofenceId.HasValue ? masterData.Geofences.GetOrNewEntity(dto.GeofenceId.Value) : null;
            ent.ActivePeriod = dto.ActivePeriod ?? TimeSpan.Zero;
            ent.MinimumAlertTime = dto.MinumumAlertTime ?? TimeSpan.Zero;
            ent.OperatorDismissableOption = dto.OperatorDismissableOption;
            ent.Severity = dto.Severity ?? 0;
            
            // Device rule
            DeviceRuleTranslator.ToEntity(dto, masterData, ent);
        }

        /// <summary>
        /// Serializes a machine abuse rule entity into its DTO representation.
        /// </summary>
        /// <param name="ent">The machine abuse rule entity.</param>
        /// <param name="dto">The machine abuse rule DTO.</param>
        public static void ToDTO(MachineAbuseRuleBase ent, DataAccess.MachineAbuseRuleBase dto)
        {
            dto.GeofenceId = (ent.Geofence != null) ? (int?)ent.Geofence.Id : null;
            dto.ActivePeriod = ent.ActivePeriod;
            dto.MinumumAlertTime = ent.MinimumAlertTime;
            dto.OperatorDismissableOption = ent.OperatorDismissableOption;
            dto.Severity = ent.Severity;

            // Device rule
            DeviceRuleTranslator.ToDTO(ent, dto);
        }
        
        /// <summary>
        /// Serializes a machine abuse rule entity into its Protocol Buffer representation.
        /// </summary>
        /// <param name="ent">The machine abuse rule entity.</param>
        /// <param name="ruleType">Rule type enumeration value.</param>
        /// <param name="buf">The rule Protocol Buffer instance.</param>
        public static void ToBuf(MachineAbuseRuleBase ent, int ruleType, Rule buf)
        {
            buf.GeofenceId = (ent.Geofence != null) ? (int?)ent.Geofence.Id : null;
            buf.ActivePeriod = (int)ent.ActivePeriod.TotalSeconds;
            buf.Value3 = (double?)ent.MinimumAlertTime.TotalSeconds;
            buf.IValue1 = ent.Severity;
            buf.RuleFlags = (ent.OperatorDismissableOption) ? buf.RuleFlags | 1u : buf.RuleFlags;

            // Device rule
            DeviceRuleTranslator.ToBuf(ent, ruleType, buf);
        }

        /// <summary>
        /// Deserializes a machine abuse rule from a data buffer into an entity.
        /// </summary>
        /// <param name="buf">The rule Protocol Buffer instance.</param>
        /// <param name="masterData">The master data instance.</param>
        /// <param name="ent">The machine abuse rule entity.</param>
        public static void ToEntity(Rule buf, MasterData masterData, MachineAbuseRuleBase ent)
        {
            ent.Geofence = (buf.GeofenceId.HasValue) ? masterData.Geofences.GetOrNewEntity((int)buf.GeofenceId.Value) : null;
            ent.ActivePeriod = TimeSpan.FromSeconds(buf.ActivePeriod ?? 0);
            ent.MinimumAlertTime = TimeSpan.FromSeconds(buf.Value3 ?? 0);
            ent.Severity = buf.IValue1 ?? 0;
            ent.OperatorDismissableOption = ((buf.RuleFlags & 1u) != 0);

            // Device rule
            DeviceRuleTranslator.ToEntity(buf, masterData, ent);
        }
    }
}
