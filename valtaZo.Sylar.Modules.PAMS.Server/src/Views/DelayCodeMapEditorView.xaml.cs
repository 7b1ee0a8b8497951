/*
 * Code-behind for an editor of delay code map rules. It passes load and unload to its injected
 * view model and writes grid selections straight onto the rule bound to each row. Each handler
 * finds its rule through the DataContext of the element that raised the event, so one handler
 * serves every row. On a rule, choosing a device and choosing a device type cancel each other out.
 * The delay code tree is filled on load with an "Any" entry ahead of the master data trees, and
 * Delete clears whichever rule property the sending element's Tag names.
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
    /// Interaction logic for DelayCodeMapEditorView.xaml
    /// </summary>
    internal partial class DelayCodeMapEditorView : UserControl, IProvideHeader
    {
        public DelayCodeMapEditorView()
        {
            InitializeComponent();
            // Loaded and Unloaded can fire more than once as the control enters and leaves the
            // visual tree, so the view model gets a ViewLoaded and ViewUnloaded call each time.
            Loaded += DelayCodeMapEditorView_Loaded;
            Unloaded += DelayCodeMapEditorView_Unloaded;
        }


        private void DelayCodeMapEditorView_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            // Model reads DataContext, so the injected view model must be set before the control
            // loads, or this call has no target.
            Model.ViewLoaded(this.GetParentWindow());
        }

        private void DelayCodeMapEditorView_Unloaded(
            object sender,
            RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }


        #region Device 1
        private void _device1ComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as DelayCodeMapRule;

            // Choosing a device clears the device type, so a rule names one or the other; a
            // selection with no Device in it, such as clearing the combo, only nulls Device1.
            if (e.AddedItems != null && e.AddedItems.OfType<Device>().Any())
            {
                rule.Device1 = e.AddedItems.OfType<Device>().First();
                rule.DeviceType1 = null;
            }
            else
            {
                rule.Device1 = null;
            }
        }
        #endregion


        #region DeviceType1
        private void _deviceType1ComboBox_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as DelayCodeMapRule;

            if (e.AddedItems != null && e.AddedItems.OfType<DeviceType>().Any())
            {
                // Mirrors the device handler: a chosen device type replaces any device already on
                // the rule.
                rule.Device1 = null;
                rule.DeviceType1 = e.AddedItems.OfType<DeviceType>().First();
            }
            else
            {
                rule.DeviceType1 = null;
            }
        }
        #endregion


        #region DelayCode
        private void _delayCodeDropDownTreeView_SelectedItemChanged(
            object sender,
            RoutedPropertyChangedEventArgs<object> e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as DelayCodeMapRule;
            var code = e.NewValue as TreeStructuredEntityViewModel<DelayCode>;

            // Picking the "Any" entry yields a plain TreeViewItem, which fails the cast, so the
            // rule's delay code is set to null.
            rule.DelayCode = (code != null) ? code.Entity : null;
        }
        #endregion

        #region Utility methods and event handlers
        private void Rule_KeyDown(
            object sender,
            KeyEventArgs e)
        {
            var rule = (sender as FrameworkElement).DataContext as DelayCodeMapRule;
            var propertyName = (sender as FrameworkElement).Tag as string;

            // Only Delete is acted on, and marking it handled stops the key from routing further
            // up the element tree.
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
            // Tag must name a public property of the rule's runtime type that accepts null;
            // reflection lets one handler clear whichever column raised the key.
            obj.GetType().GetProperty(propertyName).SetValue(obj, null, null);
        }

        private void _delayCodeDropDownTreeView_Loaded(
            object sender,
            RoutedEventArgs e)
        {
            // The trees are rebuilt from the master data delay codes each time the drop-down
            // loads, so they reflect the master data at that moment.
            var trees = TreeStructuredEntityViewModel<DelayCode>.BuildTrees(
                ServerRoot.Instance.MasterData.DelayCodes);

            (sender as TreeView).ItemsSource = CreateCompositeCollection(trees);
        }

        private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
        {
            var collection = new CompositeCollection();

            // "Any" option 
            collection.Add(new TreeViewItem { Header = "Any" });

            // The trees follow the "Any" entry in the order BuildTrees returns them.
            foreach (var tree in objects)
            {
                collection.Add(tree);
            }

            return collection;
        }
        #endregion

        [Dependency]
        public DelayCodeMapRuleEditorViewModel Model
        {
            // Returns null while DataContext holds anything other than this view model type.
            get { return DataContext as DelayCodeMapRuleEditorViewModel; }
            set { DataContext = value; }
        }


        #region IProvideHeader Members
        public object HeaderInfo
        {
            get { return "Delay code map"; }
        }
        #endregion
    }
}
