/*
 * Code-behind for the versions table, headed "Versions". It passes Prism activation changes on to
 * its model as ViewActivated and ViewDeactivated calls. Clicking a version row works on the unit
 * of the version's device: a single click toggles that unit's selection among the active site's
 * units, and a double-click activates it. A click elsewhere in the grid that no row has handled
 * clears the unit selection.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    internal partial class VersionsTableView : UserControl, IProvideHeader, IActiveAware
    {
        #region Fields
        private bool _isActive;
        #endregion

        #region Constructors and finalizer
        public VersionsTableView()
        {
            InitializeComponent();

            // Every assignment to IsActive raises IsActiveChanged, even when the value does not
            // change, so each true assignment calls ViewActivated and each false assignment calls
            // ViewDeactivated.
            IsActiveChanged += (sender, e) =>
            {
                if (IsActive)
                    Model.ViewActivated();
                else
                    Model.ViewDeactivated();
            };
        }
        #endregion

        #region Event handlers
        private void entity_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region Properties
        [Dependency]
        public VersionsTableViewModel Model
        {
            get { return DataContext as VersionsTableViewModel; }
            set { DataContext = value; }
        }

        public object HeaderInfo
        {
            get { return "Versions"; }
        }
        #endregion

        #region IActiveAware Members
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
                OnIsActiveChanged(EventArgs.Empty);
            }
        }

        public event EventHandler IsActiveChanged;
        private void OnIsActiveChanged(EventArgs e)
        {
            EventHandler handler = IsActiveChanged;
            if (handler != null)
                handler(this, e);
        }
        #endregion

        private void Version_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                var version = (sender as FrameworkElement).DataContext as VersionEntity;
                if (version != null)
                {
                    // Rows whose device has no unit are left unhandled, so the grid handler below
                    // then clears the unit selection.
                    if (version.Device.Unit != null)
                    {
                        if (e.ClickCount > 1)
                        {
                            ActivateCommand.Execute(version.Device.Unit, null);
                        }
                        else
                        {
                            SelectionHelper.ToggleSelect(version.Device.Unit, Root.Instance.ActiveSite.Units);
                        }

                        // Marking the click as handled keeps DataGrid_MouseLeftButtonDown from
                        // deselecting the unit the row just selected.
                        e.Handled = true;
                    }
                }
            }
        }

        private void DataGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                SelectionHelper.Deselect(Root.Instance.ActiveSite.Units);

                e.Handled = true;
            }
        }
    }
}
