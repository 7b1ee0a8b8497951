/*
 * Code-behind for a loader productivity panel that passes its host's device to the view model on
 * load and releases the model on unload. Clicking the rate card or the total card opens a modal
 * dialog for editing the expected production rate or the expected total. Each dialog starts from
 * the model's current value and writes back through the model only when the user confirms it.
 */
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Dashboards.Production
{
    /// <summary>
    /// Interaction logic for LoaderProductivityStatus.xaml
    /// </summary>
    public partial class LoaderProductivityStatus : UserControl
    {
        /// <summary>
        /// Static initializers look these arrays up once from application resources when the type
        /// is first used, and the as cast gives null if a resource is not a Brush array.
        /// </summary>
        private static Brush[] _materialBrushArray = Application.Current.FindResource(Infrastructure.ResourceKeys.MaterialBrushArrayKey) as Brush[];
        private static Brush[] _wasteBrushArray = Application.Current.FindResource(Infrastructure.ResourceKeys.WasteBrushArrayKey) as Brush[];

        public LoaderProductivityStatus()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(LoaderProductivityStatusView_Loaded);
            this.Unloaded += new RoutedEventHandler(LoaderProductivityStatusView_Unloaded);
        }

        private void LoaderProductivityStatusView_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses the visual parent's DataContext, because this control's DataContext is the view
            // model.
            var device = (this.VisualParent as FrameworkElement).DataContext as Device;
            Model.ViewLoaded(device);
        }

        private void LoaderProductivityStatusView_Unloaded(Object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        [Microsoft.Practices.Unity.Dependency]
        public LoaderProductivityStatusViewModel Model
        {
            get { return this.DataContext as LoaderProductivityStatusViewModel; }
            set { this.DataContext = value; }
        }

        private void ProdRateCard_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var dialog = new ExpectedProdRateDialog();
            // Setting Owner ties the modal dialog to the window that hosts this control.
            dialog.Owner = Window.GetWindow(this);
            dialog.ExpectedRate = Model.ExpectedProdRate;

            // ShowDialog returns false or null when the dialog is cancelled or closed, and
            // GetValueOrDefault turns null into false, so only an accepted dialog updates the
            // model.
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                var value = dialog.ExpectedRate;
                Model.ExecuteSetExpectedProd(value);
            }
        }

        private void TotalProdCard_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var dialog = new ExpectedTotalProdDialog();
            dialog.Owner = Window.GetWindow(this);
            dialog.ExpectedTotal = Model.ExpectedTotalProd;

            // Applies the same confirm rule as the rate card, this time for the expected total.
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                var value = dialog.ExpectedTotal;
                Model.ExecuteSetExpectedTotalProd(value);
            }
        }
    }
}
