/*
 * Gives the navigator the model's design files and holds both of the model's reference counters
 * while the view is loaded. ViewLoaded increments the counters with this instance as the key, and
 * ViewUnloaded must decrement them with the same instance. ShowOnMapChanged publishes whatever
 * entity the view passes as a ShowOnMapChangedEvent.
 */
using System.Collections.ObjectModel;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using static valtaZo.Sylar.Infrastructure.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

namespace valtaZo.Sylar.Modules.MachineGuidance.Views
{
    /// <summary>
    /// Design file navigator view model.
    /// </summary>
    internal class DesignFileNavigatorViewModel : NotificationObject
    {
        private readonly Model _machineGuidanceModel;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignFileNavigatorViewModel"/> class.
        /// </summary>
        /// <param name="machineGuidanceModel">The machine guidance model.</param>
        /// <param name="eventAggregator">The events.</param>
        public DesignFileNavigatorViewModel(Model machineGuidanceModel, IEventAggregator eventAggregator)
        {
            _machineGuidanceModel = machineGuidanceModel;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Gets the design files.
        /// </summary>
        /// <value>
        /// The design files.
        /// </value>
        public ObservableCollection<DesignFile> DesignFiles { get { return _machineGuidanceModel.DesignFiles; } }

        public void ViewLoaded()
        {
            RegisterEventHandlers();
            // Unloading decrements these counters before it unregisters handlers, which is the
            // reverse of this order.
            _machineGuidanceModel.DesignFilesReferenceCounter.Increment(this);
            _machineGuidanceModel.DesignFileContentReferenceCounter.Increment(this);
        }

        public void ViewUnloaded()
        {
            _machineGuidanceModel.DesignFilesReferenceCounter.Decrement(this);
            _machineGuidanceModel.DesignFileContentReferenceCounter.Decrement(this);
            UnregisterEventHandlers();
        }

        public void ShowOnMapChanged(object entity)
        {
            // The entity is published as received, with no check on its type, so any object can
            // reach subscribers.
            _eventAggregator.GetEvent<ShowOnMapChangedEvent>().Publish(new ShowOnMapChangedEventArgs() { Entity = entity });
        }

        private void RegisterEventHandlers()
        {
        }

        private void UnregisterEventHandlers()
        {
        }
    }
}
