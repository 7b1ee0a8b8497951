/*
 * Dashboard cell model that combines four per-brake parameter cells for the same device into one
 * value and one warning flag. It forwards BindDevice and UnbindDevice to each brake cell and turns
 * their Parameter changes into MaxTemperature and IsOverThreshold notifications. The threshold is
 * read from the site settings at construction and again on each SiteSettingsChanged while bound.
 * BindDevice and UnbindDevice must be called in pairs, since they add and remove the same
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using valtaZo.PAMS.DataAccess;
using Root = valtaZo.Sylar.Infrastructure.Root;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Columns
{
    /// <summary>
    /// The four brake temperatures of a device; the cell shows the hottest against the site threshold.
    /// </summary>
    public class BrakeTemperatureCellViewModel : DataCellViewModelBase
    {
        private readonly ParameterDataCellViewModelBase[] _brakes;
        private double _brakeTempThreshold;

        public BrakeTemperatureCellViewModel(Device device, ServerRoot serverRoot, Root root)
            : base(device, serverRoot)
        {
            // The order is front left, front right, rear left, rear right, and Brakes exposes the
            // cells in this order.
            _brakes = new[] { Parameters.FrontLeftBrakeTemperature, Parameters.FrontRightBrakeTemperature, Parameters.RearLeftBrakeTemperature, Parameters.RearRightBrakeTemperature }
                .Select(id => new ParameterDataCellViewModelBase(device, serverRoot, root, id)).ToArray();
            _brakeTempThreshold = _serverRoot.SiteSettings.BrakeTempThreshold;
        }

        public override void BindDevice()
        {
            foreach (var brake in _brakes)
            {
                // The handler is attached before the brake binds, so any Parameter change raised
                // while binding still reaches this cell.
                brake.PropertyChanged += Brake_PropertyChanged;
                brake.BindDevice();
            }
            _serverRoot.SiteSettingsChanged += ServerRoot_SiteSettingsChanged;
        }

        public override void UnbindDevice()
        {
            foreach (var brake in _brakes)
            {
                brake.UnbindDevice();
                brake.PropertyChanged -= Brake_PropertyChanged;
            }
            _serverRoot.SiteSettingsChanged -= ServerRoot_SiteSettingsChanged;
        }

        private void Brake_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Parameter")
            {
                RaisePropertyChanged("MaxTemperature");
                RaisePropertyChanged("IsOverThreshold");
            }
        }

        private void ServerRoot_SiteSettingsChanged(object sender, EventArgs e)
        {
            BrakeTempThreshold = _serverRoot.SiteSettings.BrakeTempThreshold;
        }

        public IList<ParameterDataCellViewModelBase> Brakes => _brakes;

        public double BrakeTempThreshold
        {
            get { return _brakeTempThreshold; }
            set { _brakeTempThreshold = value; RaisePropertyChanged("BrakeTempThreshold"); RaisePropertyChanged("IsOverThreshold"); }
        }

        /// <summary>
        /// Brakes without a Parameter are left out, and when none has one DefaultIfEmpty yields 0.
        /// Example: values 310, 295, none and 330 give 330.
        /// </summary>
        public double MaxTemperature => _brakes.Where(b => b.Parameter != null).Select(b => b.DoubleValue).DefaultIfEmpty().Max();

        /// <summary>
        /// True if any brake with a Parameter is strictly above the threshold. A value equal to the
        /// threshold does not count.
        /// </summary>
        public bool IsOverThreshold => _brakes.Any(b => b.Parameter != null && b.DoubleValue > _brakeTempThreshold);
    }
}
