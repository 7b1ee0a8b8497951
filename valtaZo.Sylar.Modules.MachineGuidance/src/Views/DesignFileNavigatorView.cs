/*
 * Shows the design files and their tins in a tree and supplies a separate header view. The view
 * model is told when the view loads and unloads. Double-clicking a selected item runs
 * ActivateCommand on its data. Selecting a file's item copies its selection state to all of the
 * file's tins. Releasing the left button deselects every file and tin. Toggling a file's check box
 * sets ShowOnMap on its tins and asks the view model to publish the change. Every key-up is marked
 * handled after base processing.
 */
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Interaction logic for DesignFileNavigatorView.xaml
    /// </summary>
    [ViewSortHint("99")]
    internal partial class DesignFileNavigatorView : UserControl, IProvideHeader
    {
        private readonly DesignFileNavigatorHeader _header;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignFileNavigatorView"/> class.
        /// </summary>
        public DesignFileNavigatorView(DesignFileNavigatorHeader header)
        {
            _header = header;
            InitializeComponent();

            Loaded += SimulationNavigatorView_Loaded;
            Unloaded += SimulationNavigatorView_Unloaded;
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        [Dependency]
        public DesignFileNavigatorViewModel Model
        {
            get { return DataContext as DesignFileNavigatorViewModel; }
            set { DataContext = value; }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Stops every key-up from bubbling further once base handling is done.
            e.Handled = true;
        }

        private void SimulationNavigatorView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Model.ViewLoaded();   
        }

        private void SimulationNavigatorView_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Model.ViewUnloaded();
        }

        private void TreeViewItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var treeViewItem = e.Source as TreeViewItem;
            // Only acts when the item raising the event is already selected. Marking it handled
            // stops outer tree items from also activating.
            if (treeViewItem != null && treeViewItem.IsSelected)
            {
                ActivateCommand.Execute(treeViewItem.DataContext, treeViewItem);
                e.Handled = true;
            }
        }

        private void TreeViewItem_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
            var treeViewItem = sender as TreeViewItem;
            if (treeViewItem != null)
            {
                DesignFile designFile = treeViewItem.DataContext as DesignFile;
                if (designFile != null)
                {
                    foreach (var tin in designFile.Tins)
                    {
                        // Copies the item's current selection state, selected or not, to every tin
                        // of the file.
                        tin.IsSelected = treeViewItem.IsSelected;
                    }
                }
            }
            // Marked handled even when the item isn't a design file, so ancestor items don't
            // process the same routed event.
            e.Handled = true;
        }

        private void UserControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clears the selection on all files first and then on each file's tins.
            SelectionHelper.Deselect(Model.DesignFiles);
            foreach (var designFile in Model.DesignFiles)
            {
                SelectionHelper.Deselect(designFile.Tins);
            }
        }

        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                DesignFile designFile = checkBox.DataContext as DesignFile;
                if (designFile != null)
                {
                    foreach (var tin in designFile.Tins)
                    {
                        // An indeterminate check box has a null IsChecked, which counts as false.
                        tin.ShowOnMap = checkBox.IsChecked.GetValueOrDefault();
                    }
                }
                // Runs for any data context, whether or not it is a DesignFile.
                Model.ShowOnMapChanged(checkBox.DataContext);
            }
        }

        #region IProvideHeader Members

        /// <summary>
        /// Gets the header info.
        /// </summary>
        /// <value>
        /// The header info.
        /// </value>
        public object HeaderInfo
        {
            // Returns the header view injected in the constructor.
            get { return _header; }
        }

        #endregion
    }
}
