/*
 * Code-behind for an editor of pre-start check list rules. On load it notifies the injected view
 * model and installs a filter on the rules grid. That filter hides rules that are disabled and
 * unchanged unless the show-disabled checkbox is ticked, and ticking the checkbox refreshes the
 * view to apply it again. Selection handlers write the chosen device, device type or alternative
 * check list onto the rule bound to the row, with device and device type cancelling each other
 * out. Delete clears the property the sending element's Tag names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    /// <summary>
    /// Interaction logic for PreStartCheckListRulesEditorView.xaml
    /// </summary>
    internal partial class PreStartCheckListRulesEditorView : UserControl, IProvideHeader
    {
        public PreStartCheckListRulesEditorView()
        {
            InitializeComponent();
            Loaded += PreStartCheckListRulesEditorView_Loaded;
            Unloaded += PreStartCheckListRulesEditorView_Unloaded;
        }


        private void PreStartCheckListRulesEditorView_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            Model.ViewLoaded(this.GetParentWindow());

            // The filter is set on the shared default view of the grid's source, so it only takes
            // effect after the grid has its ItemsSource and it is installed again on every load.
            CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Filter =
                (target) =>
                {
                    var rule = target as PreStartCheckListRule;
                    // The checkbox is read when each rule is tested, not when the filter is made,
                    // so a Refresh is enough to show or hide disabled rules.
                    var showDisabledItems = _showDisabledItemsCheckBox.IsChecked.GetValueOrDefault();

                    // Example: a disabled, unedited rule is shown only with the box ticked, while
                    // a disabled rule the user has just edited stays visible so it doesn't vanish
                    // mid-edit.
                    return (rule.IsChanged || rule.IsEnabled) || showDisabledItems;
                };
        }

        private void PreStartCheckListRulesEditorView_Unloaded(
            object sender,
            RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }


        #region Utility methods and event handlers
        private void Rule_KeyDown(
            object sender,
            KeyEventArgs e)
        {
            var rule = (sender as FrameworkElement).DataContext as PreStartCheckListRule;
            var propertyName = (sender as FrameworkElement).Tag as string;

            // Only Delete clears a value, and it is marked handled so it goes no further up the
            // element tree.
            if (e.Key == Key.Delete)
            {
                ClearProperty(rule, propertyName);

                e.Handled = true;
            }
        }

        private void ClearProperty(
            object obj,
            string propertyName)
        {
            // Tag must name a public property of the rule's runtime type that accepts null; the
            // value is set to null through reflection.
            obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
        }

        #endregion


        #region Device
        private void _device1ComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as PreStartCheckListRule;

            // Setting a device clears the device type, so a rule is tied to one or the other; a
            // selection with no Device clears only Device.
            if (e.AddedItems != null && e.AddedItems.OfType<Device>().Any())
            {
                rule.Device = e.AddedItems.OfType<Device>().First();
                rule.DeviceType = null;
            }
            else
            {
                rule.Device = null;
            }
        }
        #endregion


        #region DeviceType
        private void _deviceType1ComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as PreStartCheckListRule;

            if (e.AddedItems != null && e.AddedItems.OfType<DeviceType>().Any())
            {
                // A chosen device type takes the place of any device on the rule.
                rule.Device = null;
                rule.DeviceType = e.AddedItems.OfType<DeviceType>().First();
            }
            else
            {
                rule.DeviceType = null;
            }
        }
        #endregion


        #region AlternativePreStartCheckList
        private void _alternativePreStartCheckListComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as PreStartCheckListRule;

            // Unlike the device pair, this choice clears nothing else, and an empty selection sets
            // the alternative check list to null.
            if (e.AddedItems != null && e.AddedItems.OfType<PreStartCheckList>().Any())
            {
                rule.AlternativePreStartCheckList = e.AddedItems.OfType<PreStartCheckList>().First();
            }
            else
            {
                rule.AlternativePreStartCheckList = null;
            }
        }
        #endregion


        private void _showDisabledItemsCheckBox_Click(
            object sender,
            RoutedEventArgs e)
        {
            // Re-runs the filter installed on load, so rules hidden or shown by the checkbox
            // update at once.
            CollectionViewSource.GetDefaultView(_rulesDataGrid.ItemsSource).Refresh();
        }

        [Dependency]
        public PreStartCheckListRulesEditorViewModel Model
        {
            get { return DataContext as PreStartCheckListRulesEditorViewModel; }
            set { DataContext = value; }
        }


        #region IProvideHeader Members
        public object HeaderInfo
        {
            get { return "Pre-start check rules"; }
        }
        #endregion
    }
}
