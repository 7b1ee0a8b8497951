/*
 * Shows one device parameter, chosen by the fixed id passed to the base constructor, together with
 * a boost pressure threshold taken from the server's site settings. The threshold is read once at
 * construction. It is read again on each SiteSettingsChanged event that arrives between BindDevice
 * and UnbindDevice, which attach and detach that handler after the base class has done its own
 * binding.
 */
using System;
using Root = valtaZo.Sylar.Infrastructure.Root;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public class BoostPressureCellViewModel : ParameterDataCellViewModelBase
    {
        private double _boostPressThreshold;

        public BoostPressureCellViewModel( Device device, ServerRoot serverRoot, Root root) : 
                                                                                        base( device, serverRoot, root, 285212932u)
        {
            _boostPressThreshold = _serverRoot.SiteSettings.BoostPressThreshold;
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

        void serverRoot_SiteSettingsChanged(object sender, EventArgs e)
        {
            // The value is read again from the site settings, not taken from the event arguments,
            // so any settings change refreshes it.
            BoostPressThreshold = _serverRoot.SiteSettings.BoostPressThreshold;
        }

        public double BoostPressThreshold
        {
            get { return _boostPressThreshold; }
            set { _boostPressThreshold = value; }
        }
    }
}
