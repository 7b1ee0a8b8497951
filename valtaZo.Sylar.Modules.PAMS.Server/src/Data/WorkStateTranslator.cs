/*
 * Maps the three WorkState values, Any, NonWorking and Working, one to one between the entity enum
 * and the protocol-buffer enum, in both directions.
 */
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server.Data
{
    public static class WorkStateTranslator
    {
        public static ProtocolBuffers.WorkState ToBuf(WorkState ent)
        {
            switch (ent)
            {
            case WorkState.Any: return ProtocolBuffers.WorkState.Any;
            case WorkState.NonWorking: return ProtocolBuffers.WorkState.NonWorking;
            case WorkState.Working: return ProtocolBuffers.WorkState.Working;

            // Any other value, such as an integer cast to the enum, throws
            // ArgumentOutOfRangeException instead of mapping to a default.
            default:
                throw new ArgumentOutOfRangeException("Unknown WorkState value: " + ent);
            }
        }

        public static WorkState ToEntity(ProtocolBuffers.WorkState buf)
        {
            switch (buf)
            {
            case ProtocolBuffers.WorkState.Any: return WorkState.Any;
            case ProtocolBuffers.WorkState.NonWorking: return WorkState.NonWorking;
            case ProtocolBuffers.WorkState.Working: return WorkState.Working;

            // The reverse mapping fails the same way for unknown message values.
            default:
                throw new ArgumentOutOfRangeException("Unknown WorkState value: " + buf);
            }
        }
    }
}
