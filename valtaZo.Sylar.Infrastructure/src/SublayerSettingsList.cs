/*
 * A list of sublayer settings whose Clone builds a new list from each element's own Clone result
 * instead of copying references to the original elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valtaZo.Sylar.Infrastructure
{
    [Serializable]
    public class SublayerSettingsList : List<SublayerSettings>, ICloneable
    {
        public SublayerSettingsList()
        {
        }

        public SublayerSettingsList(IEnumerable<SublayerSettings> collection)
            : base(collection)
        {
        }

        public object Clone()
        {
            return new SublayerSettingsList(this.Select(l => (SublayerSettings)l.Clone()));
        }
    }
}
