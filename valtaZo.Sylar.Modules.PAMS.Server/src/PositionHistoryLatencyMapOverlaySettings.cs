/*
 * Holds a map overlay's position-history latency threshold. It starts from the stored application
 * setting and raises a change notification whenever a different value is assigned.
 */
using System.ComponentModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    public class PositionHistoryLatencyMapOverlaySettings : MapOverlaySettingsBase
    {
        private double _latencyThreshold = Settings.Default.PositionHistoryLatencyThreshold;
        public double LatencyThreshold
        {
            get { return _latencyThreshold; }
            set
            {
                if(value != _latencyThreshold)
                {
                    _latencyThreshold = value;
                    // Only the main map writes the new threshold back to the stored setting; other
                    // overlays keep the change on this instance alone.
                    if(IsMainMap)
                    {
                        Settings.Default.PositionHistoryLatencyThreshold = value;
                    }
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(LatencyThreshold)));
                }
            }
        }
    }
}
