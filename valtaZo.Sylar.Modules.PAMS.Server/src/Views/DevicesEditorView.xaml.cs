/*
 * Forwards edits in the devices list editor to DevicesEditorViewModel. Typing in the name or IP
 * address box asks the model to flag values already used by other devices, and the duplicate
 * buttons ask it to resolve them. A device type picked in the combo box is written to the device
 * currently selected in the list.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using System.Windows;
using System.Windows.Controls;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// This is a view that allows editing of Devices.
    /// </summary>
    internal partial class DevicesEditorView : UserControl, IProvideHeader
    {
        #region Construction
        public DevicesEditorView()
        {
            InitializeComponent();

            // Name edits reach the model through the editor control's event, which is subscribed
            // once for each view instance.
            _editorControl.ListEditorNameChanged += OperatorEditorControl_NameChanged;
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// Set by Unity after construction and held as the DataContext.
        /// </summary>
        [Dependency]
        public DevicesEditorViewModel Model
        {
            get { return this.DataContext as DevicesEditorViewModel; }
            set { this.DataContext = value; }
        }
        #endregion Properties

        #region Events
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection is applied only when exactly one item was added; a selection that is
            // only cleared leaves the device's type as it is.
            if (e.AddedItems.Count == 1)
            {
                var selectedType = e.AddedItems[0] as DeviceType;
                var currentItem = Model.Entities.CurrentItem as Device;

                // Writing only when the type differs avoids a needless assignment when the combo
                // box just shows the type the device already has.
                if ((currentItem != null) && (currentItem.DeviceType != selectedType))
                {
                    currentItem.DeviceType = selectedType;
                }
            }
        }

        private void OperatorEditorControl_NameChanged(object sender, TextChangedEventArgs e)
        {
            // Only a TextBox sender is handled; any other sender is ignored.
            var nameText = sender as TextBox;
            if (nameText != null)
            {
                Model.OnNameChanged(nameText.Text);
            }
        }

        private void DuplicateName_Click(object sender, RoutedEventArgs e)
        {
            Model.ResolveNameDuplicates();
        }

        private void _ipAddressTextInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The IP address box follows the same pattern and passes its current text on every
            // change.
            var nameText = sender as TextBox;
            if (nameText != null)
            {
                Model.OnIPAddressChanged(nameText.Text);
            }
        }

        private void DuplicateIPAddress_Click(object sender, RoutedEventArgs e)
        {
            Model.ResolveIPAddressDuplicates();
        }
        #endregion Events

        #region IProvideHeader
        /// <summary>
        /// static text, no need for a data binding
        /// </summary>
        public object HeaderInfo
        {
            get { return "Devices"; }
        }
        #endregion IProvideHeader
    }
}
