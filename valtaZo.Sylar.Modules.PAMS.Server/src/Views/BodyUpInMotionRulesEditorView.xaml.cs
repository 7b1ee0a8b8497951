/*
 * Code-behind for the body-up-in-motion rules editor that writes the user's picks straight onto
 * the rule bound to each control, treating that rule as MachineAbuseRuleBase. The injected view
 * model becomes the DataContext and is told when the view loads and unloads. Combo boxes set
 * Device1 or DeviceType1, and a geofence drop-down tree filled from master data sets Geofence.
 * Pressing Delete in a tagged cell nulls the property named by its Tag.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class BodyUpInMotionRulesEditorView : UserControl, IProvideHeader
    {
        public BodyUpInMotionRulesEditorView()
            : base()
        {
            InitializeComponent();

            Loaded += new RoutedEventHandler(View_Loaded);
            Unloaded += new RoutedEventHandler(View_Unloaded);
        }

        #region IProvideHeader Members

        public object HeaderInfo
        {
            get
            {
                return "Body up in motion rules";
            }
        }

        /// <summary>
        /// Unity injects this property, and the getter reads the view model back from the
        /// DataContext.
        /// </summary>
        [Dependency]
        public BodyUpInMotionRulesEditorViewModel Model
        {
            get
            {
                return this.DataContext as BodyUpInMotionRulesEditorViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded(this.GetParentWindow());
        }

        private void View_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void Rule_KeyDown(object sender, KeyEventArgs e)
        {
            // The Tag must name a public settable property of the rule that accepts null, or
            // ClearProperty cannot set it.
            var rule = (sender as FrameworkElement).DataContext as MachineAbuseRuleBase;
            var propertyName = (sender as FrameworkElement).Tag as string;

            if (e.Key == Key.Delete)
            {
                this.ClearProperty(rule, propertyName);
                e.Handled = true;
            }
        }

        private void ClearProperty(object obj, string propertyName)
        {
            var propertyInfo = obj.GetType().GetProperty(propertyName);
            propertyInfo.SetValue(obj, null, null);
        }

        private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            if (rule != null)
            {
                // Choosing a device clears DeviceType1; an empty selection resets only Device1.
                if ((e.AddedItems != null) && e.AddedItems.OfType<Device>().Any())
                {
                    rule.Device1 = e.AddedItems.OfType<Device>().First();
                    rule.DeviceType1 = null;
                }
                else
                {
                    rule.Device1 = null;
                }
            }
        }

        private void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            if (rule != null)
            {
                // Choosing a device type clears Device1; an empty selection resets only
                // DeviceType1.
                if ((e.AddedItems != null) && e.AddedItems.OfType<DeviceType>().Any())
                {
                    rule.Device1 = null;
                    rule.DeviceType1 = e.AddedItems.OfType<DeviceType>().First();
                }
                else
                {
                    rule.DeviceType1 = null;
                }
            }
        }

        private void _geofenceDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var treeView = (sender as TreeView);
            // The tree is rebuilt from ServerRoot.Instance geofences each time it loads.
            if (treeView != null)
            {
                var viewModels = TreeStructuredEntityViewModel<Geofence>.BuildTrees(ServerRoot.Instance.MasterData.Geofences);
                treeView.ItemsSource = this.CreateCompositeCollection(viewModels);
            }
        }

        private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
        {
            var compositeCollection = new CompositeCollection();
            // The "Any" entry always comes first, ahead of the geofence roots.
            compositeCollection.Add(new TreeViewItem() { Header = "Any" });
            foreach (var obj in objects)
            {
                compositeCollection.Add(obj);
            }
            return compositeCollection;
        }

        private void _geofenceDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as MachineAbuseRuleBase;
            // Picking "Any", a plain TreeViewItem rather than a view model, leaves viewModel null
            // and clears Geofence.
            var viewModel = e.NewValue as TreeStructuredEntityViewModel<Geofence>;
            if (viewModel != null)
            {
                rule.Geofence = viewModel.Entity;
            }
            else
            {
                rule.Geofence = null;
            }
        }

        private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Refreshing re-evaluates the grid view's filter and sort after the checkbox changes.
            System.Windows.Data.CollectionViewSource.GetDefaultView(this._rulesDataGrid.ItemsSource).Refresh();
        }
    }
}
