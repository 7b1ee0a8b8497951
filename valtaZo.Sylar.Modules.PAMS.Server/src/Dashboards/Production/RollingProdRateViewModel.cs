/*
 * Bindable data point for a rolling production rate. ProdRate raises a change notification on
 * every set, even when the value is unchanged, while UtcTime, GreenValue and YellowValue raise
 * none. The constructor sets GreenValue to 100 and YellowValue to 110.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;
using System.Windows.Controls;
using System.Windows;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
	public class RollingProdRateViewModel : NotificationObject
    {
        private double _prodRate;
        DateTime _utcTime;

        public RollingProdRateViewModel()
        {
            this.GreenValue=100;
            this.YellowValue = 110;
        }
      

        public double ProdRate
        {
            get { return _prodRate; }
            set {
                _prodRate = value; 
                RaisePropertyChanged("ProdRate");
            }
        }

        public DateTime UtcTime
        {
            get { return _utcTime; }
            set { _utcTime = value; }
        }

        public int GreenValue { get; set; }
        public int YellowValue { get; set; }
    }
}
