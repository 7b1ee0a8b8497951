/*
 * Offers ShowEventsCommand, which publishes a ShowEventsEvent for each device in Devices, through
 * the injected event aggregator. It then publishes one ReportIssueEvent at Information level that
 * records the press together with the unit's name.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;

using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server.Views
{
    public class ShowEventsUnitTimelineToolViewModel : PamsUnitContextViewModel2
    {
        private readonly IEventAggregator _eventAggregator;

        public ShowEventsUnitTimelineToolViewModel(IEventAggregator eventAggregator, ServerRoot serverRoot)
            : base(eventAggregator, serverRoot)
        {
            _eventAggregator = eventAggregator;
            ShowEventsCommand = new DelegateCommand(ExecuteShowEvents);
        }

        public DelegateCommand ShowEventsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// With an empty Devices no ShowEventsEvent goes out, but the report is still published;
        /// Unit?.Name passes null when there is no unit.
        /// </summary>
        private void ExecuteShowEvents()
        {
            foreach (var device in Devices)
            {
                _eventAggregator.GetEvent<ShowEventsEvent>().Publish(new ShowEventsEventArgs { Device = device });
            }

            _eventAggregator
                .GetEvent<ReportIssueEvent>()
                .Publish(new ReportIssueEventArgs(this, "Show events on timeline pressed", GetType().FullName, IssueLevel.Information, Unit?.Name));
        }
    }
}
