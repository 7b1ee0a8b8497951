using System;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    /// <summary>
    /// Helper class for reporting exceptions via the EventAggregator.
    /// </summary>
    public class ReportExceptionHelper
    {
        #region Methods

        /// <summary>
        /// Handles an exception by creating the required ReportIssueEventArgs and publishing that to the EventAggregator.
        /// </summary>
        public static void HandleException(object who, Exception ex, IEventAggregator eventAggregator)
        {
            if (ShouldReport(ex))
            {
                // Gather data for the event
                string action = ex.GetType().Name;
                string culprit = GetCulprit(ex);
                IssueLevel level = GetIssueLevel(ex);

                // Create event arguments
                var e = new ReportIssueEventArgs(who, action, culprit, level, ex);

                // Publish event
                eventAggregator.GetEvent<ReportIssueEvent>().Publish(e);
            }
        }

        /// <summary>
        /// Returns a boolean value indicating whether the specified exception should actually be reported.
        /// </summary>
        static bool ShouldReport(Exception ex)
        {
            if (ex is WebException && ex.Message.Contains("The remote name could not be resolved"))
            {
                // Suppress exceptions related to network name resolution
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the IssueLevel that corresponds to the given Exception.
        /// </summary>
        static IssueLevel GetIssueLevel(Exception ex)
        {
            if (IsNetworkException(ex))
            {
                return IssueLevel.Warning;
            }
            else
            {
                return IssueLevel.Error;
            }
        }

        /// <summary>
        /// Returns the "Culprit" for the given exception - i.e., who should be considered responsible for the exception in question.
        /// This can be used by subscribers to the <see cref="ReportIssueEvent"/> to decide if a certain issue should cause PAMS to go offline.
        /// </summary>
        static string GetCulprit(Exception ex)
        {
            if (IsResponseFormatException(ex))
            {
                return "PAMS Server";
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns a boolean value indicating whether the given exception is a network-related exception (WebException, SocketException etc.)
        /// </summary>
        static bool IsNetworkException(Exception ex)
        {
            return
                ex is WebException ||
                ex is SocketException ||
                ex is System.IO.IOException;
        }

        /// <summary>
        /// Returns true if the given exception is caused by a response being not in the required format or not containing the required data.
        /// </summary>
        static bool IsResponseFormatException(Exception ex)
        {
            return
                ex is XmlException;
        }

        #endregion // Methods
    }
}
