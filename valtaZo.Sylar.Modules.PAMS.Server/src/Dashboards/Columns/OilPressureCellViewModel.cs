/*
 * Shows one device parameter, chosen by the fixed id given to the base class, along with low and
 * high oil pressure thresholds from the site settings. Both thresholds are read at construction
 * and read again on every SiteSettingsChanged event while the cell is bound. Their setters raise
 * PropertyChanged, so bound views follow the new values.
 */
using System;
using Root = valtaZo.Sylar.Infrastructure.Root;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public class OilPressureCellViewModel : ParameterDataCellViewModelBase
    {
        private double _oilPressLowThreshold;
        private double _oilPressHighThreshold;

        public OilPressureCellViewModel( Device device, ServerRoot serverRoot,Root root) : 
                                                                                        base( device, serverRoot, root, 285212688u)
        {
            _oilPressLowThreshold  = _serverRoot.SiteSettings.OilPressLowThreshold;
            _oilPressHighThreshold = _serverRoot.SiteSettings.OilPressHighThreshold;
        }

        public override void BindDevice()
        {
            base.BindDevice();

            _serverRoot.SiteSettingsChanged += serverRoot_SiteSettingsChanged;
        }

        public override void UnbindDevice()
        {
            base.UnbindDevice();

            _serverRoot.SiteSettingsChanged -= serverRoot_SiteSettingsChanged;
        }

        /// <summary>
        /// Both limits are assigned through their properties on every settings change, even one
        /// that touches other settings, so each assignment raises a notification.
        /// </summary>
        void serverRoot_SiteSettingsChanged(object sender, EventArgs e)
        {
            OilPressLowThreshold = _serverRoot.SiteSettings.OilPressLowThreshold;
            OilPressHighThreshold = _serverRoot.SiteSettings.OilPressHighThreshold;
        }

        public double OilPressLowThreshold
        {
            get { return _oilPressLowThreshold; }
            set { _oilPressLowThreshold = value; RaisePropertyChanged("OilPressLowThreshold"); }
        }

        public double OilPressHighThreshold
        {
            get { return _oilPressHighThreshold; }
            set { _oilPressHighThreshold = value; RaisePropertyChanged("OilPressHighThreshold"); }
        }
    }
}
