/*
 * A code-behind control that ties a PamsdUpTimedStatusHistoryUnitHeadingViewModel to the view's
 * lifetime. On Loaded it passes the Prism region context to the view model, and on Unloaded it
 * tells the view model to release it.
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
    /// Interaction logic for DeviceActiveInTimespanBar.xaml
    /// </summary>
    public partial class DeviceActiveInTimespanBar : UserControl
    {
        public DeviceActiveInTimespanBar()
        {
            InitializeComponent();
            // Both handlers use Model, so the view model must already be injected before the
            // control loads or unloads.
            Loaded += new RoutedEventHandler(DeviceActiveInTimespanBar_Loaded);
            Unloaded += new RoutedEventHandler(DeviceActiveInTimespanBar_Unloaded);
        }

        void DeviceActiveInTimespanBar_Loaded(object sender, RoutedEventArgs e)
        {
            // The observable wrapper is passed rather than its current value, so the view model
            // can track the region context if it changes later.
            ObservableObject<Object> context = RegionContext.GetObservableContext(this);
            Model.ViewLoaded(context);
        }

        void DeviceActiveInTimespanBar_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        /// <summary>
        /// Unity's property injection sets this, which stores the view model as DataContext for
        /// XAML bindings. The getter returns null if DataContext holds some other type.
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
