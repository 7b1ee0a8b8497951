using System.ComponentModel;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Common
{
    /// <summary>
    /// Base of an overlay's settings for one map (see IMapOverlaySettingsService); IsMainMap tells
    /// whether they belong to the main map, whose settings are also kept as user settings.
    /// </summary>
    public class MapOverlaySettingsBase : IMapOverlaySettings, INotifyPropertyChanged
    {
        public bool IsMainMap { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
    }
}
