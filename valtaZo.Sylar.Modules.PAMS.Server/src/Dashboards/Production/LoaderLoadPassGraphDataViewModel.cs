/*
 * Wraps a loader load pass for charting, with its tonnage and end time set to zero when they are
 * missing.
 */
using System;
using Microsoft.Practices.Prism.ViewModel;


namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    public class LoaderLoadPassGraphDataViewModel : NotificationObject
    {
        private LoaderLoadPass _loadPass;

        public LoaderLoadPassGraphDataViewModel(LoaderLoadPass loadPass)
        {
            _loadPass = loadPass;
        }

        public LoaderLoadPass LoadPass
        {
            get { return _loadPass; }
            set { _loadPass = value; }
        }

        public double Tonnage
        {
            // Returns 0 for a missing pass or tonnage, so a chart never sees null.
            get { return _loadPass != null && _loadPass.Tonnage.HasValue ? _loadPass.Tonnage.Value : 0; }
        }

        public DateTime UtcEnd
        {
            get { return _loadPass != null && _loadPass.UtcEnd.HasValue ? _loadPass.UtcEnd.Value : new DateTime(0); }
        }
    }
}
