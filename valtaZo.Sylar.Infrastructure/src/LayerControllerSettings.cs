/*
 * Holds a controller's layer settings and deep-copies them. LayerControllerSettings.Clone clones
 * its Layers list, and LayerSettingsList.Clone puts each element's own clone into a new observable
 * collection, so copies do not share elements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace valtaZo.Sylar.Infrastructure
{
    [Serializable]
    public class LayerSettingsList : ObservableCollection<LayerSettings>, ICloneable
    {
        public LayerSettingsList()
        {
        }

        public LayerSettingsList(IEnumerable<LayerSettings> collection)
            : base(collection)
        {
        }

        public object Clone()
        {
            // Each element's Clone result is cast back to LayerSettings.
            return new LayerSettingsList(this.Select(l => (LayerSettings)l.Clone()));
        }
    }

    [Serializable]
    public class LayerControllerSettings : ICloneable
    {
        public LayerControllerSettings()
        {
            this.Layers = new LayerSettingsList();
        }

        public LayerSettingsList Layers { get; set; }

        public object Clone()
        {
            // This requires Layers to be non-null. The constructor starts it as an empty list.
            return new LayerControllerSettings
            {
                Layers = (LayerSettingsList)Layers.Clone(),
            };
        }
    }
}
