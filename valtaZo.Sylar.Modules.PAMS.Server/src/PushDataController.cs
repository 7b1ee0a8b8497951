/*
 * Runs a push connection to the PAMS server that streams GNSS positions and defect reports. The
 * connection is created when site settings enable it and rebuilt whenever site settings change.
 * Time-mode changes start or stop the existing service, and application exit tears it down.
 * Incoming updates are sent to the WPF dispatcher, where positions are projected onto the device's
 * unit and recorded, and defect reports are merged into the active list. Connection changes are
 * published and shown in a status entry. Updates from a service that has since been replaced are
 * dropped by comparing the sender with the current service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using valtaZo.PAMS.DataAccess;
using valtaZo.Sylar.Common;
using valtaZo.Sylar.Infrastructure;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Modules.PAMS.Server
{
    class PushDataController
    {
        readonly ICoordinateTransformService _coordinateTransformService;
        readonly IEventAggregator _eventAggregator;
        readonly IStatusService _statusService;
        readonly Root _root;
        readonly ServerRoot _serverRoot;

        PushDataService _pushDataService;
        Status _connectionStatus;
        int _numberOfPositionUpdatesReceived;

        public PushDataController(
            ICoordinateTransformService coordinateTransformService,
            IEventAggregator eventAggregator,
            IStatusService statusService,
            Root root,
            ServerRoot serverRoot)
        {
            _coordinateTransformService = coordinateTransformService;
            _eventAggregator = eventAggregator;
            _statusService = statusService;
            _root = root;
            _serverRoot = serverRoot;
        }

        public void Start()
        {
            RegisterEventHandlers();

            // CreateAndStartPushDataService always starts the service, even outside present mode.
            // The time mode is only applied on later TimeModeChanged events.
            if (ShouldStartPushDataService())
            {
                CreateAndStartPushDataService();
            }
        }

        void RegisterEventHandlers()
        {
            Application.Current.Exit += Current_Exit;
            _root.TimeModeChanged += Instance_TimeModeChanged;
            _serverRoot.SiteSettingsChanged += Instance_SiteSettingsChanged;
        }

        void Current_Exit(object sender, ExitEventArgs e)
        {
            if (_pushDataService != null)
            {
                StopAndDisposePushDataService();
            }
        }

        void Instance_TimeModeChanged(object sender, EventArgs e)
        {
            if (_pushDataService != null)
            {
                if (_root.TimeMode == TimeMode.Present)
                {
                    _pushDataService.Start();
                }
                else
                {
                    _pushDataService.Stop();
                }
            }
        }

        void Instance_SiteSettingsChanged(object sender, EventArgs e)
        {
            if (_pushDataService != null)
            {
                // Any site settings change tears the service down and builds it again, so a new
                // URL, port or proxy takes effect.
                StopAndDisposePushDataService();
            }

            if (ShouldStartPushDataService())
            {
                CreateAndStartPushDataService();
            }
        }

        bool ShouldStartPushDataService()
        {
            // All four conditions must hold, and the port must be positive. For example, a port of
            // 0 disables the push interface even when UsePushDataInterface is set.
            return _serverRoot.SiteSettings != null &&
                   _serverRoot.SiteSettings.UsePushDataInterface &&
                   !string.IsNullOrWhiteSpace(_serverRoot.SiteSettings.ServerUrl) &&
                   _serverRoot.SiteSettings.PushDataInterfacePort > 0;
        }

        void CreateAndStartPushDataService()
        {
            string serverUrl = _serverRoot.SiteSettings.ServerUrl;
            int port = _serverRoot.SiteSettings.PushDataInterfacePort;
            // The proxy is read from the session token once, here, so a proxy change made later by
            // ConnectionSettingsController only reaches the push service on the next rebuild.
            IWebProxy proxy = _serverRoot.SessionToken.Proxy;

            _pushDataService = new PushDataService(serverUrl, port, proxy);
            _pushDataService.IsConnectedChanged += _pushDataService_IsConnectedChanged;
            _pushDataService.DefectReportUpdateReceived += _pushDataService_DefectReportUpdateReceived;
            _pushDataService.PositionUpdateReceived += _pushDataService_PositionUpdateReceived;

            // Subscriptions are set up before Start, so updates are requested from the first
            // connection.
            _pushDataService.SubscribePositions(true, TimeSpan.Zero);
            _pushDataService.SubscribeDefectReports(true);
            _pushDataService.Start();

            // The status stays at "connecting" until the connection handler or
            // StopAndDisposePushDataService finishes it. The position counter restarts at 0 for
            // each new service.
            _connectionStatus = _statusService.PushStatus("Push data service connecting", this);
            _numberOfPositionUpdatesReceived = 0;
        }

        void StopAndDisposePushDataService()
        {
            // The service is stopped before its handlers are detached and it is disposed, and the
            // field is cleared afterwards. Dispatcher work already queued for it then sees a
            // sender that differs from _pushDataService and returns without doing anything.
            _pushDataService.Stop();
            _pushDataService.IsConnectedChanged -= _pushDataService_IsConnectedChanged;
            _pushDataService.DefectReportUpdateReceived -= _pushDataService_DefectReportUpdateReceived;
            _pushDataService.PositionUpdateReceived -= _pushDataService_PositionUpdateReceived;
            _pushDataService.Dispose();
            _pushDataService = null;
            _connectionStatus.Finish("Push data service stopped");
        }

        void _pushDataService_IsConnectedChanged(object sender, EventArgs e)
        {
            // IsConnected is read and the event is published on the thread that raised the change.
            // The server root flag and the status are updated later on the dispatcher, using this
            // captured value.
            bool isConnected = _pushDataService.IsConnected;
            _eventAggregator.GetEvent<PushDataConnectionStateChangedEvent>()
                .Publish(new PushDataConnectionStateChangedEventArgs { Sender = this, IsConnected = isConnected });

            Application.Current.Dispatcher.BeginInvoke(
                new ThreadStart(
                    delegate
                    {
                        _serverRoot.IsPushDataServiceConnected = isConnected;

                        if (_connectionStatus != null)
                        {
                            if (isConnected)
                            {
                                _connectionStatus.Finish("Push data service connected");
                            }
                            else
                            {
                                _connectionStatus.Finish("Push data service disconnected");
                            }
                        }
                    }));
        }

        void _pushDataService_PositionUpdateReceived(object sender, EntityUpdateEventArgs<GnssPosition> e)
        {
            var gpsPosition = e.Entity;

            // ContextIdle is a low WPF dispatcher priority, so position updates wait behind more
            // urgent UI work.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new ThreadStart(
                    delegate
                    {
                        // This drops updates that were queued by a service that has since been
                        // stopped or replaced.
                        if (sender != _pushDataService)
                        {
                            return;
                        }

                        _numberOfPositionUpdatesReceived++;
                        UpdateStatus();

                        var device = _serverRoot.MasterData.Devices.GetOrNewEntity(gpsPosition.DeviceId);

                        // A device without a unit gets no projected position, but its reading is
                        // still recorded in the server root below.
                        if (device.Unit != null)
                        {
                            Position position;
                            if (TryCreateProjectedPosition(gpsPosition, out position))
                            {
                                device.Unit.Position = position;
                            }
                            else
                            {
                                Trace.TraceError("Failed to convert live position for device {0}", gpsPosition.DeviceId);
                                _eventAggregator.GetEvent<ReportIssueEvent>().Publish(new ReportIssueEventArgs(this, "Failed to convert lla position", gpsPosition.DeviceId.ToString(), IssueLevel.Error, gpsPosition));
                            }
                        }

                        // The raw reading is recorded even when the projection failed or the
                        // device has no unit.
                        var gpsPositionEntity = Data.GpsPositionTranslator.ToEntity(gpsPosition, _serverRoot.MasterData);
                        _serverRoot.UpdatePositions(new List<GpsPosition> { gpsPositionEntity });
                    }));
        }

        void _pushDataService_DefectReportUpdateReceived(object sender, EntityUpdateEventArgs<valtaZo.PAMS.DataAccess.DefectReport> e)
        {
            // Unlike positions, defect reports are translated on the receiving thread before being
            // handed to the dispatcher.
            var defectReportEntity = Data.DefectReportTranslator.ToEntity(e.Entity, _serverRoot.MasterData);

            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.ContextIdle,
                new ThreadStart(
                    delegate
                    {
                        if (sender != _pushDataService)
                        {
                            return;
                        }

                        _serverRoot.UpdateActiveDefectReports(new List<DefectReport> { defectReportEntity });
                    }));
        }

        bool TryCreateProjectedPosition(GnssPosition gpsPosition, out Position position)
        {
            double eastings;
            double northings;
            // Missing latitude or longitude values default to 0.0 and are converted as such. The
            // spatial reference system and the geoid height both come from the active site.
            var success = _coordinateTransformService.TryConvertFromWgs84(gpsPosition.Latitude ?? 0.0, gpsPosition.Longitude ?? 0.0, _root.ActiveSite.Srs, out eastings, out northings);
            // The altitude is lowered by the geoid height. For example, 150.0 minus 42.5 gives
            // 107.5. A missing heading, track, speed or altitude becomes 0.
            if (success)
            {
                // Take geoid model into account
                position = new Position(eastings, northings, (gpsPosition.Altitude ?? 0.0) - _root.ActiveSite.GeoidHeight, gpsPosition.Heading ?? 0.0, gpsPosition.Track ?? 0.0, (double)(gpsPosition.Speed ?? 0), gpsPosition.UtcTimestamp);
            }
            else
            {
                // On failure a default Position is returned, and the caller ignores it.
                position = new Position();
            }

            return success;
        }

        void UpdateStatus()
        {
            if (_connectionStatus != null)
            {
                // "P:n" counts the position updates handled since the current service was created,
                // because the counter is reset in CreateAndStartPushDataService.
                _connectionStatus.AdditionalInfo = string.Format("P:{0}", _numberOfPositionUpdatesReceived);
            }
        }
    }
}
