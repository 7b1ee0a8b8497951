/*
 * Offers ShowPositionFixTypeCommand, which publishes a ShowPositionFixTypeEvent for each device in
 * Devices through the event aggregator. It then publishes one ReportIssueEvent at Information
 * level that records the press with the unit's name.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class ShowPositionFixTypeUnitTimelineToolViewModel : PamsUnitContextViewModel2
    {
        private readonly IEventAggregator _eventAggregator;

        public ShowPositionFixTypeUnitTimelineToolViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot)
            : base(eventAggregator, serverRoot)
        {
            _eventAggregator = eventAggregator;
            ShowPositionFixTypeCommand = new DelegateCommand(ExecuteShowPositionFixType);
        }

        public DelegateCommand ShowPositionFixTypeCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Publishes one event per device, so subscribers act per device. With no devices only the
        /// report is sent, and Unit?.Name yields null when no unit is set.
        /// </summary>
        private void ExecuteShowPositionFixType()
        {
            foreach (var device in Devices)
            {
                _eventAggregator.GetEvent<ShowPositionFixTypeEvent>().Publish(new ShowPositionFixTypeEventArgs(){Device = device });
            }

            _eventAggregator
                .GetEvent<ReportIssueEvent>()
                .Publish(new ReportIssueEventArgs(this, "Show position fix type on timeline pressed", GetType().FullName, IssueLevel.Information, Unit?.Name));
        }
    }
}
