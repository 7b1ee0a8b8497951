/*
 * Keeps the model's design-file data referenced while the overlay is loaded, and tracks the map's
 * visible area as ViewBox. ViewLoaded stores the map, publishes an information report, subscribes
 * to the map's view-state changes and to location events, increments both reference counters and
 * computes ViewBox. ViewUnloaded relies on the stored map, so it must follow ViewLoaded. Each
 * view-state change recomputes ViewBox, and each location event for this map, or one with no map,
 * deselects every design file.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Design file map overlay view model.
    /// </summary>
    public class DesignFileMapOverlayViewModel : NotificationObject
    {
        private readonly Model _machineGuidanceModel;
        private readonly IEventAggregator _eventAggregator;
        private Map _map;
        private Rect _viewBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignFileMapOverlayViewModel"/> class.
        /// </summary>
        public DesignFileMapOverlayViewModel(Model model, IEventAggregator eventAggregator)
        {
            _machineGuidanceModel = model;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Gets the design files.
        /// </summary>
        /// <value>
        /// The design files.
        /// </value>
        public ObservableCollection<DesignFile> DesignFiles { get { return _machineGuidanceModel.DesignFiles; } }

        /// <summary>
        /// Gets the view box.
        /// </summary>
        /// <value>
        /// The view box.
        /// </value>
        public Rect ViewBox
        {
            get { return _viewBox; }
            private set
            {
                // Notifies only when the rectangle actually changes.
                if (value != _viewBox)
                {
                    _viewBox = value;
                    RaisePropertyChanged("ViewBox");
                }
            }
        }

        public void ViewLoaded(Map context)
        {
            var report = new ReportIssueEventArgs(this, "Design file map overlay view loaded", "MachineGuidance module", IssueLevel.Information, string.Empty);
            _eventAggregator.GetEvent<ReportIssueEvent>().Publish(report);

            _map = context;
            RegisterEventHandlers();

            // This instance is the key, and ViewUnloaded must decrement with the same instance to
            // balance the counts.
            _machineGuidanceModel.DesignFilesReferenceCounter.Increment(this);
            _machineGuidanceModel.DesignFileContentReferenceCounter.Increment(this);

            UpdateViewBox();
        }

        public void ViewUnloaded()
        {
            UnregisterEventHandlers();

            _machineGuidanceModel.DesignFilesReferenceCounter.Decrement(this);
            _machineGuidanceModel.DesignFileContentReferenceCounter.Decrement(this);
        }

        private void RegisterEventHandlers()
        {
            _map.ViewState.PropertyChanged += ViewState_PropertyChanged;
            // Handled on the UI thread and held weakly. The filter accepts events that carry no
            // map or that carry this overlay's map.
            _eventAggregator.GetEvent<LocationEvent>().Subscribe(HandleLocation, ThreadOption.UIThread, false, e => e.Map == null || e.Map == _map);
        }

        private void UnregisterEventHandlers()
        {
            _map.ViewState.PropertyChanged -= ViewState_PropertyChanged;
            _eventAggregator.GetEvent<LocationEvent>().Unsubscribe(HandleLocation);
        }

        void ViewState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateViewBox();
        }

        private void UpdateViewBox()
        {
            var boundingBox = _map.GetBoundingBox();
            // The Y axis is flipped while size is kept, so an upper-left corner of (100, 50)
            // becomes Rect(100, −50, width, height).
            ViewBox = new Rect(boundingBox.UpperLeft.X, -boundingBox.UpperLeft.Y, boundingBox.Width, boundingBox.Height);
        }
        
        private void HandleLocation(LocationEventArgs e)
        {
            SelectionHelper.Deselect(DesignFiles);
        }
    }
}
