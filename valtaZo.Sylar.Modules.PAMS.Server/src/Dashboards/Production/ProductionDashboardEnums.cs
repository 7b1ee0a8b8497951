/*
 * Enumerations for the production dashboard: value kind, haul circuit state, excavator
 * productivity against target, and payload target colour.
 */
using System;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public enum ValueType
    {
        Total,
        Rate,
    }

    public enum CircuitState
    {
        TowardsDump,
        TowardsLoader,
        Queued,
        Loading,
        Dumping,
        Inactive,
    }

    /// <summary>
    /// ProductionRate indicator for Excavator
    /// </summary>
    public enum Productivity : int
    {
        /// <summary>
        /// NoTarget is 0, the default for an unset Productivity, ahead of OnTarget (1) and
        /// UnderTarget (2).
        /// </summary>
        NoTarget,

        OnTarget,
        UnderTarget
    }

    public enum PayloadTargetState : int
    {
        /// <summary>
        /// Undefined is 0, so an unset state is never read as Green (1).
        /// </summary>
        Undefined,

        Green,
        Yellow,
        Red,
    }
}
