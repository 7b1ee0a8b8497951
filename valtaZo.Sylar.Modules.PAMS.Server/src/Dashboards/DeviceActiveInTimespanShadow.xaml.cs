/*
 * The same wiring as the bar control, for the shadow visual. It passes the Prism region context to
 * a PamsdUpTimedStatusHistoryUnitHeadingViewModel on Loaded and calls ViewUnloaded on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Regions;
using valtaZo.Sylar.Modules.PAMS.Server.Views;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards
{
    /// <summary>
    /// Interaction logic for DeviceActiveInTimespanShadow.xaml
    /// </summary>
    public partial class DeviceActiveInTimespanShadow : UserControl
    {
        public DeviceActiveInTimespanShadow()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(DeviceActiveInTimespanShadow_Loaded);
            Unloaded += new RoutedEventHandler(DeviceActiveInTimespanShadow_Unloaded);
        }

        void DeviceActiveInTimespanShadow_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model gets the observable wrapper, not a snapshot of the value.
            ObservableObject<Object> context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void DeviceActiveInTimespanShadow_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Set by Unity injection and kept only in DataContext. The getter yields null if
        /// DataContext was replaced with another type.
        /// </summary>
        [Dependency]
        public PamsdUpTimedStatusHistoryUnitHeadingViewModel Model
        {
            get
            {
                return this.DataContext as PamsdUpTimedStatusHistoryUnitHeadingViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
