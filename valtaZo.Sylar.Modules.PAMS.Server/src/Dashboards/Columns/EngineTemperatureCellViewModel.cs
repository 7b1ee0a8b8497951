/*
 * Cell model for engine coolant temperature, built on the single-parameter base, that adds an
 * over-threshold flag. The threshold comes from the site settings at construction and is refreshed
 * on SiteSettingsChanged while bound. Every parameter update and every threshold change raise
 * IsOverThreshold, so bindings re-read it.
 */
using System;
using valtaZo.PAMS.DataAccess;
using Root = valtaZo.Sylar.Infrastructure.Root;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    public class EngineTemperatureCellViewModel : ParameterDataCellViewModelBase
    {
        private double _engineTempThreshold;

        public EngineTemperatureCellViewModel(Device device, ServerRoot serverRoot, Root root)
            : base(device, serverRoot, root, Parameters.EngineCoolantTemperature)
        {
            _engineTempThreshold = _serverRoot.SiteSettings.EngineTempThreshold;
        }

        public override void BindDevice()
        {
            base.BindDevice();
            // Subscribed after the base binding and removed in UnbindDevice, so the handler only
            // exists while the cell is bound.
            _serverRoot.SiteSettingsChanged += ServerRoot_SiteSettingsChanged;
        }

        public override void UnbindDevice()
        {
            base.UnbindDevice();
            _serverRoot.SiteSettingsChanged -= ServerRoot_SiteSettingsChanged;
        }

        private void ServerRoot_SiteSettingsChanged(object sender, EventArgs e)
        {
            EngineTempThreshold = _serverRoot.SiteSettings.EngineTempThreshold;
        }

        protected override void OnParameterUpdated()
        {
            base.OnParameterUpdated();
            RaisePropertyChanged("IsOverThreshold");
        }

        public double EngineTempThreshold
        {
            get { return _engineTempThreshold; }
            set { _engineTempThreshold = value; RaisePropertyChanged("EngineTempThreshold"); RaisePropertyChanged("IsOverThreshold"); }
        }

        /// <summary>
        /// False while there is no parameter value. A value equal to the threshold is not over it.
        /// </summary>
        public bool IsOverThreshold => Parameter != null && DoubleValue > _engineTempThreshold;
    }
}
