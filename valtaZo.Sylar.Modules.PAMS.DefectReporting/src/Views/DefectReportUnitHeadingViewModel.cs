/*
 * Keeps MyDefectReports as the live defect reports whose Device is the current device, optionally
 * leaving out actioned ones. While loaded, it holds a reference on the server's live report
 * counter and listens both for collection changes, which it applies item by item, and for report
 * updates. A device change, a collection Reset or an update touching this device rebuilds the list
 * from scratch.
 */
using valtaZo.Sylar.Modules.PAMS.DefectReporting.Properties;
using valtaZo.Sylar.Modules.PAMS.Server;
using Microsoft.Practices.Prism;

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace valtaZo.Sylar.Modules.PAMS.DefectReporting.Views
{
    public class DefectReportUnitHeadingViewModel : DeviceContextViewModel
    {
        #region Fields

        private readonly ServerRoot _serverRoot;

        #endregion Fields

        #region Constructors

        public DefectReportUnitHeadingViewModel(ServerRoot serverRoot)
            : base(serverRoot)
        {
            _serverRoot = serverRoot;
        }
        
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Bound by the view; the instance never changes, only its contents.
        /// </summary>
        public ObservableCollection<DefectReport> MyDefectReports { get; } = new ObservableCollection<DefectReport>();

        #endregion Properties

        #region Methods

        public override void ViewLoaded(ObservableObject<object> context)
        {
            base.ViewLoaded(context);
            RegisterEventHandlers();

            // Each load increments and each unload decrements the live report counter with this
            // instance, keeping the two balanced.
            _serverRoot.LiveDefectReportsReferenceCounter.Increment(this);
        }

        public override void ViewUnloaded()
        {
            base.ViewUnloaded();
            UnregisterEventHandlers();

            _serverRoot.LiveDefectReportsReferenceCounter.Decrement(this);
        }

        protected override void OnDeviceChanged()
        {
            base.OnDeviceChanged();
            Reset();
        }

        private void RegisterEventHandlers()
        {
            _serverRoot.LiveDefectReports.CollectionChanged += ActiveDefectReports_CollectionChanged;
            _serverRoot.ActiveDefectReportsChanged += _serverRoot_ActiveDefectReportsChanged;
        }

        private void UnregisterEventHandlers()
        {
            _serverRoot.LiveDefectReports.CollectionChanged -= ActiveDefectReports_CollectionChanged;
            _serverRoot.ActiveDefectReportsChanged -= _serverRoot_ActiveDefectReportsChanged;
        }

        /// <summary>
        /// Old items are removed before new ones are added, so a replace swaps the report. A Reset
        /// carries no item lists, so the list is rebuilt from the server's current live reports.
        /// </summary>
        private void ActiveDefectReports_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var defectReport in e.OldItems.Cast<DefectReport>())
                {
                    MyDefectReports.Remove(defectReport);
                }
            }

            if (e.NewItems != null)
            {
                foreach (var defectReport in e.NewItems.Cast<DefectReport>())
                {
                    AddToMyDefectReportsIfNotCompleted(defectReport);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Reset();
            }
        }

        /// <summary>
        /// Only update events that include a report on this device trigger a rebuild, which
        /// reapplies the actioned filter to the changed reports.
        /// </summary>
        private void _serverRoot_ActiveDefectReportsChanged(object sender, EntitiesChangedEventArgs<DefectReport> e)
        {
            if (e.Action == EntitiesChangedAction.Update && e.ChangedItems.Any(defectReport => defectReport.Device == Device))
            {
                Reset();
            }
        }

        private void Reset()
        {
            MyDefectReports.Clear();
            foreach (var defectReport in _serverRoot.LiveDefectReports)
            {
                AddToMyDefectReportsIfNotCompleted(defectReport);
            }
        }

        /// <summary>
        /// A report is kept when it belongs to the current device and either the
        /// TreatActionedDefectReportsAsClosed setting is off or the report is not actioned; with
        /// the setting on, an actioned report is skipped.
        /// </summary>
        private void AddToMyDefectReportsIfNotCompleted(DefectReport defectReport)
        {
            if (defectReport.Device == Device)
            {
                if (!Settings.Default.TreatActionedDefectReportsAsClosed || !defectReport.IsActioned)
                {
                    MyDefectReports.Add(defectReport);
                }
            }
        }

        #endregion Methods
    }
} //end ns
