/*
 * Overlay settings holding a saturation count for the event heat map, seeded from application
 * settings and, for the main map, written back to them.
 */
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
	public class EventHeatMapOverlaySettings : MapOverlaySettingsBase
	{
		public int SatuationNumber
		{
			get { return _satuationNumber; }
			set
			{
				if (value != _satuationNumber)
				{
					_satuationNumber = value;

					// Only the main map writes into the settings object; other maps keep the
					// change in memory.
					if(IsMainMap)
					  Properties.Settings.Default.EventHeatMapOverlaySettingsSatuationNumber = value;

					OnPropertyChanged(new PropertyChangedEventArgs(nameof(SatuationNumber)));
				}
			}
		}
		int _satuationNumber = Settings.Default.EventHeatMapOverlaySettingsSatuationNumber;
	}
}
