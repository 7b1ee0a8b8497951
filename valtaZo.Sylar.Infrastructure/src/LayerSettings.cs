/*
 * Both settings types are serializable and copy themselves with a shallow memberwise clone.
 */
using System;

namespace valtaZo.Sylar.Infrastructure
{
    [Serializable]
    public class LayerSettings : ICloneable
    {
        public object Clone() => MemberwiseClone();
    }

    [Serializable]
    public class SublayerSettings : ICloneable
    {
        public object Clone() => MemberwiseClone();
    }
}
