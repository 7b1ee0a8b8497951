/*
 * Gives the units table a name-sorted view of the active site's units that is rebuilt whenever the
 * active site changes. ViewLoaded subscribes to the site change and builds the first view;
 * ViewUnloaded unsubscribes, so a table that is not loaded stops rebuilding.
 */
using System;
using System.ComponentModel;
using System.Windows;
using valtaZo.Sylar.Infrastructure;
using System.Windows.Controls;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Common;

namespace valtaZo.Sylar.Views
{
    internal class UnitsTableViewModel : NotificationObject
    {
        #region Member Data

        private ICollectionView _units;

        #endregion // Member Data

        #region Constructors

        public UnitsTableViewModel()
        {
        }

        #endregion // Constructors

        #region Public Methods

        public void ViewLoaded()
        {
            RegisterEventHandlers();

            UpdateUnits();
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();
        }

        public ICollectionView Units
        {
            get { return _units; }
            // There is no equality check, so each assignment raises a change notification and
            // every rebuilt view reaches the table.
            set
            {
                _units = value;
                RaisePropertyChanged(() => Units);
            }
        }

        #endregion // Public Methods

        #region Private Methods

        private void RegisterEventHandlers()
        {
            Root.Instance.ActiveSiteChanged += Instance_ActiveSiteChanged;
        }

        private void UnregisterEventHandlers()
        {
            Root.Instance.ActiveSiteChanged -= Instance_ActiveSiteChanged;
        }

        private void UpdateUnits()
        {
            // A new view is built each time because it must wrap the units collection of whichever
            // site is active now.
            var unitList = new ListCollectionViewEx(Root.Instance.ActiveSite.Units);
            unitList.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            Units = unitList;
        }

        #endregion // Private Methods

        #region Event Handlers

        private void Instance_ActiveSiteChanged(object sender, EventArgs e)
        {
            UpdateUnits();
        }

        #endregion Event Handlers
    }
}
