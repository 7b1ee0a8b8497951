/*
 * After Start, every ReportIssueEvent is written to the trace log as "source: message details".
 * The trace call is chosen by the issue's level.
 */
using System.Diagnostics;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Controllers
{
    /// <summary>
    /// Writes every reported issue (ReportIssueEvent) to the trace log, at the level of the issue.
    /// </summary>
    internal class AnomalyReportingController
    {
        private readonly IEventAggregator _eventAggregator;

        public AnomalyReportingController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Start()
        {
            // The handler runs on the publisher's thread, and the true argument makes Prism hold
            // it by a strong reference. That keeps the subscription alive although this class
            // stores no delegate.
            _eventAggregator.GetEvent<ReportIssueEvent>().Subscribe(HandleReportIssue, ThreadOption.PublisherThread, true);
        }

        private void HandleReportIssue(ReportIssueEventArgs e)
        {
            var text = string.Format("{0}: {1} {2}", e.Source, e.Message, e.Details);
            switch (e.Level)
            {
                case IssueLevel.Error:
                    Trace.TraceError(text);
                    break;
                case IssueLevel.Warning:
                    Trace.TraceWarning(text);
                    break;
                // Any level other than Error or Warning is logged as information.
                default:
                    Trace.TraceInformation(text);
                    break;
            }
        }
    }
}
