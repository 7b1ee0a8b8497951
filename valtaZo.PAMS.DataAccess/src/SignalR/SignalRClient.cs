/*
 * Push transport of PushDataService: a SignalR 2 hub connection to http://host:port/signalr, hub
 * "PushDataHub". The Subscribe* calls are kept and sent to the hub whenever a connection is
 * established, so they may be made before Start and survive a reconnect. The hub pushes each kind of
 * record as one array argument of a client method. A connection that closes while not stopped is
 * started again after a pause.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;

namespace valtaZo.PAMS.DataAccess.SignalR
{
	/// <summary>
	/// Owns one HubConnection and its hub proxy for its whole life. Dispose stops the connection
	/// and releases it.
	/// </summary>
	internal sealed class SignalRClient : IDisposable
	{
		private const string HubName = "PushDataHub";
		/// <summary>
		/// Pause between a close or failed start and the next Start attempt.
		/// </summary>
		private static readonly TimeSpan RestartDelay = TimeSpan.FromSeconds(10);

		private readonly HubConnection _connection;
		private readonly IHubProxy _hub;
		private readonly bool _forceLongPolling;
		/// <summary>
		/// Last arguments of each hub subscription method, keyed by method name, so a repeated call
		/// replaces the earlier arguments rather than adding a second entry. Locked because Start
		/// can run from a delayed restart on another thread while Subscribe is called.
		/// </summary>
		private readonly Dictionary<string, object[]> _subscriptions = new Dictionary<string, object[]>();
		/// <summary>
		/// Starts true so a close before the first Start schedules no restart. It is volatile
		/// because the delayed restart reads it on another thread.
		/// </summary>
		private volatile bool _stopped = true;
		/// <summary>
		/// Written only by SetIsConnected from the StateChanged handler.
		/// </summary>
		private bool _isConnected;

		public SignalRClient(string hostName, int port, IWebProxy proxy, bool forceLongPolling)
		{
			_forceLongPolling = forceLongPolling;
			_connection = new HubConnection("http://" + hostName + ":" + port + "/");
			if (proxy != null)
				_connection.Proxy = proxy;
			_hub = _connection.CreateHubProxy(HubName);

			// Handlers are registered before any Start, so no pushed array arrives unhandled. Each
			// handler forwards the array to its event and does nothing when that event has no
			// subscribers.
			_hub.On<Event[]>("EventUpdates", a => EventUpdatesReceived?.Invoke(a));
			_hub.On<ParameterValue[]>("ParameterUpdates", a => ParameterUpdatesReceived?.Invoke(a));
			_hub.On<Position[]>("PositionUpdates", a => PositionUpdatesReceived?.Invoke(a));
			_hub.On<TextMessage[]>("TextMessageUpdates", a => TextMessageUpdatesReceived?.Invoke(a));
			_hub.On<TimedStatus[]>("TimedStatusUpdates", a => TimedStatusUpdatesReceived?.Invoke(a));
			_hub.On<TruckLoadCycle[]>("TruckLoadCycleUpdates", a => TruckLoadCycleUpdatesReceived?.Invoke(a));
			_hub.On<JsonServiceMeter[]>("ServiceMeterReading", a => ServiceMeterReadingReceived?.Invoke(a));
			_hub.On<DefectReport[]>("DefectReportUpdates", a => DefectReportUpdatesReceived?.Invoke(a));
			_hub.On<PrestartCheckResult[]>("PreStartResultUpdates", a => PreStartResultUpdatesReceived?.Invoke(a));

			// Every state other than Connected, including Reconnecting, counts as not connected.
			_connection.StateChanged += change => SetIsConnected(change.NewState == ConnectionState.Connected);
			_connection.Closed += OnClosed;
		}

		public bool IsConnected => _isConnected;

		public event EventHandler IsConnectedChanged;
		public event Action<Event[]> EventUpdatesReceived;
		public event Action<ParameterValue[]> ParameterUpdatesReceived;
		public event Action<Position[]> PositionUpdatesReceived;
		public event Action<TextMessage[]> TextMessageUpdatesReceived;
		public event Action<TimedStatus[]> TimedStatusUpdatesReceived;
		public event Action<TruckLoadCycle[]> TruckLoadCycleUpdatesReceived;
		public event Action<JsonServiceMeter[]> ServiceMeterReadingReceived;
		public event Action<DefectReport[]> DefectReportUpdatesReceived;
		public event Action<PrestartCheckResult[]> PreStartResultUpdatesReceived;

		/// <summary>
		/// A null id list is stored and sent as an empty array, here and in the other list-taking
		/// subscriptions.
		/// </summary>
		public void SubscribeDevices(uint[] deviceIds) => Subscribe("SubscribeDevices", deviceIds ?? new uint[0]);

		public void SubscribeEvents(bool returnCurrentActiveEvents, bool includePeriodicUpdates) =>
			Subscribe("SubscribeEvents", returnCurrentActiveEvents, includePeriodicUpdates);

		public void SubscribeParameterValues(bool returnLastKnownValues, uint[] parameterIds) =>
			Subscribe("SubscribeParameterValues", returnLastKnownValues, parameterIds ?? new uint[0]);

		public void SubscribePositions(bool returnLastKnownPositions, int aggregationSeconds) =>
			Subscribe("SubscribePositions", returnLastKnownPositions, aggregationSeconds);

		public void SubscribeOperatorTxt(bool returnActiveMessages) => Subscribe("SubscribeOperatorTxt", returnActiveMessages);

		public void SubscribeTimedStatus(bool returnCurrentlyActiveRecords, bool includePeriodicUpdates, uint[] statusTypes) =>
			Subscribe("SubscribeTimedStatus", returnCurrentlyActiveRecords, includePeriodicUpdates, statusTypes ?? new uint[0]);

		public void SubscribeTruckLoadCycles(bool includePartialUpdates) => Subscribe("SubscribeTruckLoadCycles", includePartialUpdates);

		public void SubscribeServiceMeterReadings(bool returnLastKnownValues) => Subscribe("SubscribeServiceMeterReadings", returnLastKnownValues);

		public void SubscribeDefectReports(bool returnActiveDefectReports) => Subscribe("SubscribeDefectReports", returnActiveDefectReports);

		public void SubscribePreStartResults(bool returnLastKnownValues) => Subscribe("SubscribePreStartResults", returnLastKnownValues);

		/// <summary>
		/// Connects and sends the subscriptions made so far. A failure is traced and the connection is
		/// tried again later, until Stop.
		/// </summary>
		public async Task Start()
		{
			// Cleared before connecting so that a close during the attempt leads to a retry.
			_stopped = false;
			try
			{
				if (_forceLongPolling)
					await _connection.Start(new LongPollingTransport());
				else
					await _connection.Start();

				KeyValuePair<string, object[]>[] subscriptions;
				// Copied under the lock so that Subscribe can change the dictionary while the
				// invokes below are awaited.
				lock (_subscriptions)
					subscriptions = _subscriptions.ToArray();
				// Subscriptions are replayed one at a time. A failing invoke ends the loop and
				// goes to the catch.
				foreach (var subscription in subscriptions)
					await _hub.Invoke(subscription.Key, subscription.Value);
			}
			catch (Exception ex)
			{
				Trace.TraceError($"Push data connection to {_connection.Url} failed: {ex.Message}");
				// If the connection never came up, the retry is scheduled here directly. Otherwise
				// the connection is stopped, and its Closed handler, OnClosed, schedules the
				// retry.
				if (_connection.State == ConnectionState.Disconnected)
					OnClosed();
				else
					_connection.Stop();
			}
		}

		/// <summary>
		/// The flag is set before stopping, so the close this causes schedules no restart.
		/// </summary>
		public void Stop()
		{
			_stopped = true;
			_connection.Stop();
		}

		public void Dispose()
		{
			Stop();
			_connection.Dispose();
		}

		/// <summary>
		/// Records the arguments, then sends them at once only if connected. Otherwise the next
		/// Start sends them. A failed immediate send is traced and is sent again only on the next
		/// Start.
		/// </summary>
		private void Subscribe(string method, params object[] args)
		{
			lock (_subscriptions)
				_subscriptions[method] = args;

			if (_connection.State == ConnectionState.Connected)
				_hub.Invoke(method, args).ContinueWith(t => Trace.TraceError($"{method} failed: {t.Exception?.GetBaseException().Message}"),
					TaskContinuationOptions.OnlyOnFaulted);
		}

		private void OnClosed()
		{
			// Waits RestartDelay (10 seconds), then starts again unless Stop was called during the
			// wait. The Start task is not awaited, and its own catch handles failures.
			if (!_stopped)
				Task.Delay(RestartDelay).ContinueWith(t => { if (!_stopped) Start(); });
		}

		/// <summary>
		/// Raises IsConnectedChanged only on a real change, so moving between two disconnected
		/// states fires nothing.
		/// </summary>
		private void SetIsConnected(bool value)
		{
			if (_isConnected == value)
				return;
			_isConnected = value;
			IsConnectedChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
