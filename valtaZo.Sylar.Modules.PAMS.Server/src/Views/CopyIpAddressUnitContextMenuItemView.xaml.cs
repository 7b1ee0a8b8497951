/*
 * Context menu item for a unit. Its view model is injected and kept as the DataContext. The view
 * model gets the region context on load and is released on unload, and a click copies the device's
 * IP address.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Unit context menu item that copies the IP address of the unit's device to the clipboard.
    /// </summary>
    internal partial class CopyIpAddressUnitContextMenuItemView : MenuItem
    {
        public CopyIpAddressUnitContextMenuItemView()
        {
            InitializeComponent();
            Loaded += (s, e) => Model.ViewLoaded(RegionContext.GetObservableContext(this));
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public PamsUnitContextViewModel Model
        {
            get { return DataContext as PamsUnitContextViewModel; }
            set { DataContext = value; }
        }

        private void CopyIpAddress_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional covers a missing device. A null or empty address leaves the
            // clipboard untouched.
            if (!string.IsNullOrEmpty(Model.Device?.IPAddress))
                Clipboard.SetText(Model.Device.IPAddress);
        }
    }
}
