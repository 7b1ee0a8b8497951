/*
 * Provides the static WPF commands that send, reply to and mark operator messages as read. New
 * message and reply open a send window and, when it closes with a positive result, turn the chosen
 * expiry option into a UTC time. TryAddMessages then commits one TextMessage per destination
 * device, publishes an informational issue and adds the messages to MessagingRoot's history as
 * already seen. Mark as read commits only the id and the Seen status, and updates the local entity
 * once the commit succeeds. Every commit failure goes through HandleCommitException, which
 * publishes an error issue and shows a message box.
 */
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.Messaging.Windows;
using valtaZo.Sylar.Modules.PAMS.Server;
using valtaZo.Sylar.Modules.PAMS.Server.Data;
using valtaZo.Sylar.Modules.PAMS.Server.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Device = valtaZo.Sylar.Modules.PAMS.Server.Device;

namespace valtaZo.Sylar.Modules.PAMS.Messaging
{
    [Serializable]
    public class CommitError
    {
        public string Exception { get; set; }
        public string[] XmlElements { get; set; }
    }

    public static class Commands
    {
        /// <summary>
        /// Resolved through the service locator on first use, so the container must be set up
        /// before an end-of-shift expiry is computed.
        /// </summary>
        static Lazy<ITimeSpanService> _timeSpanService = new Lazy<ITimeSpanService>(() => ServiceLocator.Current.GetInstance<ITimeSpanService>());

        static DelegateCommand _newMessage = new DelegateCommand(ExecuteNewMessage);
        
        public static DelegateCommand NewMessage
        {
            get
            {
                return _newMessage;
            }
        }

        static DelegateCommand<Device> _replyCommand = new DelegateCommand<Device>(ExecuteReply);

        public static DelegateCommand<Device> Reply
        {
            get
            {
                return _replyCommand;
            }
        }

        static DelegateCommand<OperatorMessage> _markAsReadCommand = new DelegateCommand<OperatorMessage>(ExecuteMarkAsRead);

        public static DelegateCommand<OperatorMessage> MarkAsRead
        {
            get
            {
                return _markAsReadCommand;
            }
        }
        
        /// <summary>
        /// Holds the one open new-message window; it is reset to null when that window closes.
        /// </summary>
        static SendMessageWindow _sendNewMessageWindow = null;

        static void ExecuteNewMessage()
        {
            // A second invocation while the window is open just brings it to the front instead of
            // opening another.
            if (_sendNewMessageWindow == null)
            {
                _sendNewMessageWindow = new SendMessageWindow();
                _sendNewMessageWindow.Closed += (sender, e) =>
                {
                    // Only devices that have a Unit and whose Unit is selected become recipients;
                    // each Id is cast to int for the DTO.
                    if (_sendNewMessageWindow.Result == true)
                    {
                        DateTime expiryDate = GetExpireDate(_sendNewMessageWindow.ExpireTime);

                        TryAddMessages(
                                (from d in _sendNewMessageWindow.Devices where d.Unit != null && d.Unit.IsSelected select (int)d.Id).ToArray(),
                                _sendNewMessageWindow.Text,
                                expiryDate);
                    }

                    // Cleared after sending so that the next command opens a fresh window.
                    _sendNewMessageWindow = null;
                };
                _sendNewMessageWindow.Owner = System.Windows.Application.Current.MainWindow;
                _sendNewMessageWindow.PredefinedMessages = GetPredefinedMessages();
                // Only enabled devices are offered as recipients.
                _sendNewMessageWindow.Devices = (from d in ServerRoot.Instance.MasterData.Devices where d.IsEnabled select d);
                _sendNewMessageWindow.Show();
            }
            else
            {
                _sendNewMessageWindow.Activate();
            }
        }

        static void ExecuteReply(Device destinationDevice)
        {
            // Unlike NewMessage, each reply opens its own window, and the message always goes to
            // the one device passed in.
            SendMessageWindow sendMessageDialog = new SendMessageWindow(destinationDevice.Name);
            sendMessageDialog.Closed += (sender, e) =>
            {
                if (sendMessageDialog.Result == true)
                {
                    DateTime expiryDate = GetExpireDate(sendMessageDialog.ExpireTime);
                    TryAddMessages(new int[] { (int)destinationDevice.Id }, sendMessageDialog.Text, expiryDate);
                }
            };
            sendMessageDialog.Owner = System.Windows.Application.Current.MainWindow;
            sendMessageDialog.PredefinedMessages = GetPredefinedMessages();
            sendMessageDialog.Show();
        }

        /// <summary>
        /// Example: at 08:00 UTC, In10Minutes gives 08:10 and In1Hour gives 09:00. EndOfShift uses
        /// the service's end time, or 08:00 the next day when that is null, which is also the
        /// default for any other value.
        /// </summary>
        static DateTime GetExpireDate(ExpiryTime expireTime)
        {
            switch (expireTime)
            {
                case ExpiryTime.In10Minutes:
                    return DateTime.UtcNow.AddMinutes(10.0f);
                case ExpiryTime.In1Hour:
                    return DateTime.UtcNow.AddMinutes(60.0f);
                case ExpiryTime.EndOfShift:
                    return _timeSpanService.Value.TryGetUtcEndTime() ?? DateTime.UtcNow.AddDays(1);
                default:
                    return DateTime.UtcNow.AddDays(1);
            }
        }

        static bool TryAddMessages(IEnumerable<int> destinationDeviceIds, string message, DateTime expiryDate)
        {
            // Starts as an empty array so the catch block always has something to pass, even if
            // building the DTOs throws.
            TextMessage[] textMessages = new TextMessage[0];

            try
            {
                textMessages =
                    (from id in destinationDeviceIds
                     select new TextMessage
                     {
                         DestinationDeviceId = id,
                         Message = message,
                         UtcExpiryDate = expiryDate
                     }).ToArray();

                // A fresh DataService does a direct commit here, separate from the asynchronous
                // service the poll controller uses.
                DataService dataService = new DataService();
                dataService.CommitEntities(ServerRoot.Instance.SessionToken, textMessages);

                // Published only after the commit returns without throwing.
                var reportIssueArgs = new ReportIssueEventArgs(null, "Operator text message sent", "iControl", IssueLevel.Information, string.Format("message: {0}, expiryDate: {1:o}, destinationDeviceIds: {2}", message, expiryDate, string.Join(", ", destinationDeviceIds)));
                var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                eventAggregator?.GetEvent<ReportIssueEvent>().Publish(reportIssueArgs);

                // Sent messages are marked seen and put into the local history right away, without
                // waiting for the next poll.
                foreach (var dto in textMessages)
                {
                    OperatorMessage message2 = OperatorMessageTranslator.ToEntity(dto, ServerRoot.Instance.MasterData);
                    message2.IsSeen = true;
                    MessagingRoot.Instance.OperatorMessageHistory.CopyOrAddEntity(message2);
                }
            }
            catch (Exception ex)
            {
                HandleCommitException(ex, textMessages);
                return false;
            }

            return true;
        }

        private static string[] GetPredefinedMessages()
        {
            return (from m in ServerRoot.Instance.MasterData.OperatorMessages where m.IsEnabled select m.Name).ToArray();
        }

        private static void ExecuteMarkAsRead(OperatorMessage operatorMessage)
        {
            DataService dataService = new DataService();

            // Only the id and the Seen status are set, so the commit carries nothing else about
            // the message.
            TextMessage dto = new TextMessage
            {
                Id = operatorMessage.Id,
                Status = TextMessageStatus.Seen
            };

            try
            {
                dataService.CommitEntities(ServerRoot.Instance.SessionToken, new TextMessage[] { dto });
                // Local fields change only after a successful commit; on failure the entity is
                // left as it was.
                operatorMessage.Status = dto.Status;
                // Falls back to the local clock when the DTO has no modification time after the
                // commit.
                operatorMessage.UtcLastModified = dto.UtcLastModified ?? DateTime.UtcNow;
                operatorMessage.IsSeen = true;

            }
            catch (Exception ex)
            {
                HandleCommitException(ex, new TextMessage[] { dto });
            }
        }

        static void HandleCommitException(Exception ex, IEnumerable<TextMessage> dtos)
        {
            // The issue is published before the dialog, so it is reported even while the modal
            // message box blocks.
            var reportIssueArgs = new ReportIssueEventArgs(null, ex.Message, "iControl", IssueLevel.Error, new CommitError { Exception = ex.ToString(), XmlElements = (dtos ?? Enumerable.Empty<TextMessage>()).Select(SerializeDto).ToArray() });
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            eventAggregator?.GetEvent<ReportIssueEvent>().Publish(reportIssueArgs);

            ShowErrorDialog("Failded to commit changes: " + ex.Message);
        }

        private static string SerializeDto(TextMessage dto)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TextMessage));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, dto);
                return writer.ToString();
            }
        }

        private static void ShowErrorDialog(string message)
        {
            // MessageBox.Show with an owner window blocks until the user closes the box.
            System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow, message, "iControl error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }
}
