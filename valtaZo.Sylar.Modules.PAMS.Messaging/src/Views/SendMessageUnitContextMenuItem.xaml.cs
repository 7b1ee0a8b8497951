/*
 * Menu item whose Unity-injected PamsUnitContextViewModel becomes its DataContext and is told when
 * the item loads and unloads.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Modules.PAMS.Server;

namespace valtaZo.Sylar.Modules.PAMS.Messaging.Views
{
    /// <summary>
    /// Unit context menu item that opens a message window to the unit's device.
    /// </summary>
    public partial class SendMessageUnitContextMenuItem : MenuItem
    {
        public SendMessageUnitContextMenuItem()
        {
            InitializeComponent();
            // Loaded hands the model this element's region context as an observable, and Unloaded
            // calls ViewUnloaded, so each load is matched by one unload call.
            Loaded += (s, e) => Model.ViewLoaded(RegionContext.GetObservableContext(this));
            Unloaded += (s, e) => Model.ViewUnloaded();
        }

        [Dependency]
        public PamsUnitContextViewModel Model
        {
            get { return DataContext as PamsUnitContextViewModel; }
            set { DataContext = value; }
        }
    }
}
