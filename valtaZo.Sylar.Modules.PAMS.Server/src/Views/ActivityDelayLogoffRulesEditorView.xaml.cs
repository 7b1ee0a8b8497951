/*
 * Code-behind for a grid editor of activity/delay logoff rules that writes the user's picks
 * straight onto the rule bound to each editing control. The view model is injected into the
 * DataContext and is told when the view loads and unloads. Device and device-type combo boxes set
 * a rule's Device1 or DeviceType1. Drop-down trees set Activity and DelayCode, and each tree is
 * filled from master data on its own Loaded event with an "Any" entry in front. Pressing Delete in
 * a tagged cell nulls the property that the cell names.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Common;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Modules.PAMS.Server.Data;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class ActivityDelayLogoffRulesEditorView : UserControl, IProvideHeader
    {
        public ActivityDelayLogoffRulesEditorView()
            : base()
        {
            InitializeComponent();

            // Both handlers go through Model, so the view model must be injected before the
            // control loads.
            Loaded += new RoutedEventHandler(ActivityDelayLogoffRulesEditorView_Loaded);
            Unloaded += new RoutedEventHandler(ActivityDelayLogoffRulesEditorView_Unloaded);
        }

        void ActivityDelayLogoffRulesEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            Model.ViewLoaded(this.GetParentWindow());
        }

        void ActivityDelayLogoffRulesEditorView_Unloaded(object sender, RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void Rule_KeyDown(object sender, KeyEventArgs e)
        {
            // The rule comes from the element's DataContext and the property name from its Tag,
            // which must name a public settable rule property that accepts null.
            var rule = (sender as FrameworkElement).DataContext as ActivityDelayLogoffRule;
            var propertyName = (sender as FrameworkElement).Tag as string;
            
            if (e.Key == Key.Delete)
            {
                this.ClearProperty(rule, propertyName);
                // Marking the key handled stops the Delete from bubbling on to ancestor elements.
                e.Handled = true;
            }
        }

        private void ClearProperty(object obj, string propertyName)
        {
            // Reflection lets one handler clear any property, and GetProperty returns null when no
            // public property has that exact name.
            var propertyInfo = obj.GetType().GetProperty(propertyName);
            propertyInfo.SetValue(obj, null, null);
        }

        private void _device1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as ActivityDelayLogoffRule;
            if (rule == null)
            {
                return;
            }
            // Picking a device clears DeviceType1, so a rule names a device or a device type but
            // not both; when no Device was added, only Device1 is reset.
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

        private void _deviceType1ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as ActivityDelayLogoffRule;
            if (rule == null)
            {
                return;
            }
            if ((e.AddedItems != null) && e.AddedItems.OfType<DeviceType>().Any())
            {
                // This mirrors the device handler: a device type replaces any device, while
                // clearing the selection leaves Device1 as it is.
                rule.Device1 = null;
                rule.DeviceType1 = e.AddedItems.OfType<DeviceType>().First();
            }
            else
            {
                rule.DeviceType1 = null;
            }
        }

        private void _delayCodeDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as ActivityDelayLogoffRule;
            // Only real tree nodes are TreeStructuredEntityViewModel instances, so choosing the
            // "Any" TreeViewItem gives null here and clears DelayCode.
            var viewModel = e.NewValue as TreeStructuredEntityViewModel<DelayCode>;
            if (viewModel != null) 
            {
                rule.DelayCode = viewModel.Entity;
            }
            else
            {
                rule.DelayCode = null;
            }
        }

        private void _activityDropDownTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var rule = (e.Source as FrameworkElement).DataContext as ActivityDelayLogoffRule;
            var viewModel = e.NewValue as TreeStructuredEntityViewModel<Activity>;
            if (viewModel != null)
            {
                rule.Activity = viewModel.Entity;
            }
            else
            {
                rule.Activity = null;
            }
        }

        private void _activityDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree is rebuilt from ServerRoot.Instance master data each time this TreeView
            // loads.
            var viewModels = TreeStructuredEntityViewModel<Activity>.BuildTrees(ServerRoot.Instance.MasterData.Activities);
            (sender as TreeView).ItemsSource = this.CreateCompositeCollection(viewModels);
        }

        private void _delayCodeDropDownTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModels = TreeStructuredEntityViewModel<DelayCode>.BuildTrees(ServerRoot.Instance.MasterData.DelayCodes);
            (sender as TreeView).ItemsSource = this.CreateCompositeCollection(viewModels);
        }

        /// <summary>
        /// A CompositeCollection lets a plain TreeViewItem sit beside the view-model nodes; "Any"
        /// always comes first, so with no objects the tree holds only that entry.
        /// </summary>
        private CompositeCollection CreateCompositeCollection(IEnumerable<object> objects)
        {
            var compositeCollection = new CompositeCollection();
            compositeCollection.Add(new TreeViewItem() { Header = "Any" });
            foreach (var obj in objects)
            {
                compositeCollection.Add(obj);
            }
            return compositeCollection;
        }

        private void _showDisabledItemsCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Refreshing the grid's default collection view re-evaluates its filter and sort after
            // the checkbox changes.
            System.Windows.Data.CollectionViewSource.GetDefaultView(this._rulesDataGrid.ItemsSource).Refresh();
        }

        #region IProvideHeader Members

        public object HeaderInfo
        {
            get
            {
                return "Activity/Delay logoff";
            }
        }

        /// <summary>
        /// Unity sets this property by injection, and the getter returns null if the DataContext is
        /// later replaced by an object of another type.
        /// </summary>
        [Dependency]
        public ActivityDelayLogoffRulesEditorViewModel Model
        {
            get
            {
                return this.DataContext as ActivityDelayLogoffRulesEditorViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion
    }
}
