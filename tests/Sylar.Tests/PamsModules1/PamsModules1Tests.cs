/*
 * Round trips defect reports and text messages through DataService to a PamsServerStub on a free
 * local port, then runs the operator-message history poller until a sent message appears and is
 * cached. The constructor starts the stub and issues a one-hour token. Dispose stops the stub and
 * deletes the per-instance data folder that the cache writes into. Span supplies a fixed two-hour
 * time window to the poller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using Stubs.PamsServer;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using valtaZo.Sylar.Modules.PAMS.DefectReporting;
using valtaZo.Sylar.Modules.PAMS.Messaging;
using valtaZo.Sylar.Modules.PAMS.Server;
using Sylar.Tests.PamsServer;
using Xunit;
using DefectReport = valtaZo.PAMS.DataAccess.DefectReport;
using OperatorMessage = valtaZo.Sylar.Modules.PAMS.Server.OperatorMessage;
using Shift = valtaZo.Sylar.Infrastructure.Shift;

namespace Sylar.Tests.PamsModules1
{
    /// <summary>
    /// Defect reports and operator messages against the PAMS stand-in, built as the modules' commands build them
    /// (the commands themselves hold WPF windows, which Mono cannot load).
    /// </summary>
    public class PamsModules1Tests : IDisposable
    {
        private readonly PamsServerStub _server = new PamsServerStub();
        private readonly SessionToken _token;
        /// <summary>
        /// A GUID makes the folder unique to each test instance. Dispose checks that it exists
        /// because only the caching test writes into it.
        /// </summary>
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "pams-mod1-" + Guid.NewGuid().ToString("N"));

        public PamsModules1Tests()
        {
            int port = PamsTestSupport.FreePort();
            _server.Start(port);
            _token = new SessionToken("127.0.0.1") { Port = port, AccessToken = _server.CreateToken(TimeSpan.FromHours(1)) };
        }

        public void Dispose()
        {
            _server.Dispose();
            if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
        }

        [Fact]
        public void ADefectReportSentAndEditedIsReadBackWithItsStatusAndRepairDate()
        {
            var service = new DataService();
            // Id 0 marks a new report. The later edits address it by sent.Id as read after this
            // commit.
            var sent = new DefectReport { Id = 0, DeviceId = 101, PredefinedDefectId = 1, ReportedById = 1, Notes = "Cracked mirror" };
            service.CommitEntities(_token, new[] { sent });

            // The navigator's status menu and repair-date picker commit only the id and the edited value.
            service.CommitEntities(_token, new[] { new DefectReport { Id = sent.Id, Status = DefectReportStatus.ClosedNotFixedSafe } });
            // Picks the next-service option. GetMagicDateTime turns it into a date, and FindOption
            // must map that date back to the very same option instance, which Assert.Same checks.
            var nextService = RepairDueOption.Options.Single(o => o.DisplayValue == RepairDueOption.NextServiceString);
            service.CommitEntities(_token, new[] { new DefectReport { Id = sent.Id, UtcRepairDueDate = RepairDueOption.GetMagicDateTime(nextService, DateTime.UtcNow) } });

            // Device and defect ids must survive the two partial edits, neither of which set them.
            var read = service.GetActiveDefectReports(_token).Single(d => d.Id == sent.Id);
            Assert.Equal((101, 1), (read.DeviceId, read.PredefinedDefectId));
            Assert.Equal(DefectReportStatus.ClosedNotFixedSafe, read.Status);
            Assert.Same(nextService, RepairDueOption.FindOption(read.UtcRepairDueDate.Value));
        }

        [Fact]
        public void EditedRepairActionsOfADefectReportAreReadBack()
        {
            // DefectReportEditorViewModel commits the id and the actions picked in its dialog.
            new DataService().CommitEntities(_token, new[] { new DefectReport { Id = 2, ActionTagIds = new[] { 1, 2 } } });

            // Assert.Equal compares the two arrays element by element.
            Assert.Equal(new[] { 1, 2 }, new DataService().GetActiveDefectReports(_token).Single(d => d.Id == 2).ActionTagIds);
        }

        [Fact]
        public void AMessageMarkedAsReadIsReadOnTheServer()
        {
            // Commands.MarkAsRead commits the id and the Seen status (Commands holds a WPF window field, so it can't load under Mono).
            new DataService().CommitEntities(_token, new[] { new TextMessage { Id = 3, Status = TextMessageStatus.Seen } });

            // Besides the Seen status, the server is expected to fill in UtcReadDate.
            var read = new DataService().GetTextMessages(_token, 101, 3, 1).Single();
            Assert.Equal((3L, TextMessageStatus.Seen, 101), (read.Id, read.Status, read.DestinationDeviceId));
            Assert.NotNull(read.UtcReadDate);
        }

        [Fact]
        public void ASentMessageIsSeenInTheHistoryPollAndCachedWhenThePollStops()
        {
            // Installs the test dispatcher context on this thread before any poller objects are
            // built.
            SynchronizationContext.SetSynchronizationContext(new PamsTestSupport.DispatcherContext());
            // A fresh Root, not Root.Instance, so the cache writes into this instance's temporary
            // folder.
            var root = new Root { LocalDataPath = _dataPath, ActiveSite = new Site { Name = "pams-mod1" } };
            var serverRoot = new ServerRoot { SessionToken = _token };
            // The GUID makes the text unique, so the history lookups below find only this message.
            var text = "Go to the crusher " + Guid.NewGuid().ToString("N");
            // No source device is set, hence the null SourceDevice asserted later. The expiry is
            // ten minutes ahead.
            new DataService().CommitEntities(_token, new[] { new TextMessage { DestinationDeviceId = 101, Message = text, UtcExpiryDate = DateTime.UtcNow.AddMinutes(10) } });

            var history = MessagingRoot.Instance;
            // The window opens one hour ago and runs two hours, so it covers the present.
            var poller = new OperatorMessageHistoryPollController(new EventAggregator(), new PamsTestSupport.Statuses(), new Span(DateTime.UtcNow.AddHours(-1)),
                new ProtocolBuffersCache(root), new DispatcherSchedulerService(), new EventBasedAsynchronousDataService(), root, serverRoot, history);
            poller.Start();
            // The reference counter is raised while the history is needed and lowered after the
            // poller stops. Pump waits until the message shows up.
            history.OperatorMessageHistoryReferenceCounter.Increment(this);
            PamsTestSupport.Pump(() => history.OperatorMessageHistory.Any(m => m.Text == text));
            poller.Stop();
            history.OperatorMessageHistoryReferenceCounter.Decrement(this);

            // Single also fails if the poll added the message twice.
            var seen = history.OperatorMessageHistory.Single(m => m.Text == text);
            Assert.Equal(101L, seen.DestinationDevice.Id);
            Assert.Null(seen.SourceDevice);
            var cached = new List<OperatorMessage>();
            // A second cache over the same root reads from disk, which shows the history was saved
            // there.
            Assert.True(new ProtocolBuffersCache(root).TryLoad(cached, serverRoot.MasterData, out _, out _));
            Assert.Contains(cached, m => m.Id == seen.Id && m.Text == text);
        }

        /// <summary>Two hours from the given UTC time.</summary>
        private sealed class Span : ITimeSpanService
        {
            /// <summary>
            /// The window is [_start, _start + 2 h), so the end is excluded. With a 10:00 start,
            /// 11:59 is inside and 12:00 is not. Changed never fires, and Mode is the enum default.
            /// </summary>
            private readonly DateTime _start;
            public Span(DateTime start) { _start = start; }
            public bool IsInTimeSpan(DateTime utcTime) => utcTime >= _start && utcTime < _start.AddHours(2);
            public void SetSelectedDateAndShift(DateTime utcTime) { }
            /// <summary>
            /// Returns only the date part of the start.
            /// </summary>
            public DateTime GetCurrentUtcDate() => _start.Date;
            public Shift TryGetCurrentShift() => null;
            public DateTime GetUtcStartTime() => _start;
            public DateTime GetUtcEndTime() => _start.AddHours(2);
            public DateTime? TryGetUtcStartTime() => _start;
            public bool TryGetUtcStartTime(out DateTime utcStartTime) { utcStartTime = _start; return true; }
            public DateTime? TryGetUtcEndTime() => _start.AddHours(2);
            public bool TryGetUtcEndTime(out DateTime utcEndTime) { utcEndTime = _start.AddHours(2); return true; }
            public TimeSpanMode Mode => default(TimeSpanMode);
            public Shift[] Shifts { get; set; }
            public Shift SelectedShift { get; set; }
            public TimeSpan TimeSpan { get; set; }
            public DateTime SelectedUtcDate { get; set; }
            public bool HasTimeSpan => true;
            public event EventHandler<TimeSpanChangedArgs> Changed { add { } remove { } }
        }
    }
}
