// Stand-in for the PAMS server's push feed: the ASP.NET SignalR 2 long-polling endpoints (negotiate, connect, start,
// send, poll, abort) written by hand, holding each connection's subscriptions and pushing the stand-in's data to it
// as JSON arrays of the client's SignalR structs. Not the product's code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Stubs.PamsServer
{
	internal static class Json
	{
		static JObject Make(params object[] nameValues)
		{
			var o = new JObject();
			for (int i = 0; i < nameValues.Length; i += 2)
				if (nameValues[i + 1] != null && nameValues[i + 1] != DBNull.Value)
					o[(string)nameValues[i]] = JToken.FromObject(nameValues[i + 1]);
			return o;
		}

		static object F(DataRow r, string c) => r.IsNull(c) ? null : (object)Convert.ToSingle(r[c]);

		public static JObject Event(DataRow r) => Make("Id", r["id"], "DeviceId", r["deviceid"], "EventCodeId", r["eventcodeid"], "Severity", r["severity"], "Active", r["active"],
			"Acknowledged", !r.IsNull("acknowledged"), "Value", F(r, "value"), "StartDate", r["startdate"], "EndDate", r["enddate"], "AcknowledgedDate", r["acknowledged"]);

		public static JObject Position(DataRow r) => Make("Id", r["id"], "DeviceId", r["deviceid"], "FixType", r.IsNull("fixtype") ? null : (object)(int)(byte)r["fixtype"], "DateTime", r["datetime"],
			"Speed", r["speed"], "Heading", r["heading"], "Track", r["track"], "HError", r["herr"], "VError", r["verr"], "SatellitesVisible", r["satsvisible"], "SatellitesUsed", r["satsused"],
			"GeofenceId", r["geofenceid"], "Altitude", r["altitude"], "Latitude", r["latitude"], "Longitude", r["longitude"]);

		static JObject Location(DataRow r, string p, string date) => r.IsNull(p + "posid") ? null : Make("Id", r[p + "posid"], "DeviceId", r["deviceid"], "DateTime", r[date],
			"Latitude", r[p + "_latitude"], "Longitude", r[p + "_longitude"], "Altitude", r[p + "_altitude"], "Speed", r[p + "_speed"], "Heading", r[p + "_heading"], "GeofenceId", r[p + "_geofenceid"]);

		static object Seconds(DataRow r, string c) => r.IsNull(c) ? null : (object)(float)((long)r[c] / 1000.0);

		public static JObject LoadCycle(DataRow r) => Make("Id", r["id"], "DeviceId", r["deviceid"], "LoaderId", r["loaderid"], "MaterialId", r["materialid"], "LoadGroup", r["loadgroup"],
			"LoadGroup2", r["loadgroup2"], "Tonnage", r["tonnage"], "TargetTonnage", r["targettons"], "LoaderPasses", r["loaderpasses"], "FuelUsed", r["fuelused"],
			"SecondsTravelledEmpty", Seconds(r, "travelemptytime"), "SecondsStoppedEmpty", Seconds(r, "stoppedemptytime"), "SecondsTravelledLoaded", Seconds(r, "travelloadedtime"),
			"SecondsStoppedLoaded", Seconds(r, "stoppedloadedtime"), "SecondsWithEngineIdling", Seconds(r, "idletime"), "SecondsWithEngineRunning", Seconds(r, "runtime"),
			"SecondsQueueing", Seconds(r, "queuetime"), "SecondsLoadDuration", Seconds(r, "loadduration"), "MetresTravelledEmpty", r["travelemptydistance"], "MetresTravelledLoaded", r["travelloadeddistance"],
			"StartDate", r["startdate"], "StartLocation", Location(r, "start", "startdate"), "LoadDate", r["loaddate"], "LoadLocation", Location(r, "load", "loaddate"),
			"DumpDate", r["enddate"], "DumpLocation", Location(r, "dump", "enddate"), "PlannedSourceId", r["plannedsrcid"], "PlannedDestinationId", r["planneddstid"]);

		public static JObject Text(DataRow r) => Make("MessageId", r["id"], "SourceId", r["srcid"], "DestinationId", r["dstid"], "Status", r["status"], "Message", r["message"],
			"SentDate", r["sentdate"], "DeliveredDate", r["delivered"], "ReadDate", r["readdate"]);

		public static JObject TimedStatus(DataRow r) => Make("Id", r["id"], "DeviceId", r["deviceid"], "StatusTypeId", r["statustypeid"], "ItemId", r["itemid"], "Active", r["active"],
			"StartDate", r["startdate"], "EndDate", r["enddate"]);

		public static JObject Defect(DataRow r) => Make("ReportId", r["id"], "DeviceId", r["srcid"], "OperatorId", r["reportedby"], "DefectId", r["defectid"], "Status", r["status"], "RepairDate", r["scheduledrepairdate"]);

		public static JObject PreStart(DataRow r) => Make("Id", r["id"], "Version", 1, "DeviceId", r["deviceid"], "OperatorId", r["operatorid"], "CheckStart", r["startdate"], "CheckEnd", r["enddate"],
			"Result", r["result"], "CheckListId", r["checklistid"]);

		public static JObject ServiceMeter(DataRow r) => Make("DeviceId", r["deviceid"], "MeterId", r["meterid"], "DateTime", r["datetime"], "Value", TimeSpan.FromSeconds((long)r["value"]).ToString("c"));

		public static JObject Parameter(LiveParameter p) => Make("DeviceId", p.DeviceId, "VendorId", 2, "ParameterId", p.ParameterId, "DateTime", p.LastUpdate, "Value", p.Value, "Quality", 0);
	}

	internal sealed class SignalRHub
	{
		sealed class Connection
		{
			public string Id;
			public string[] Hubs;
			public readonly List<JObject> Queue = new List<JObject>();
			public readonly SemaphoreSlim Signal = new SemaphoreSlim(0);
			public readonly HashSet<string> Kinds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			public uint[] Devices = new uint[0], ParameterIds = new uint[0], StatusTypes = new uint[0];
			public long Cursor;
			public bool Closed;
		}

		/// <summary>
		/// Long polls return after at most 10 seconds, although negotiate advertises a
		/// ConnectionTimeout of 110; a SignalR 2 server holds a poll open for up to that timeout
		/// before it answers with no messages.
		/// </summary>
		static readonly TimeSpan PollHold = TimeSpan.FromSeconds(10);
		/// <summary>
		/// Connections leave this map only on abort or CloseAll, so an abandoned connection here
		/// keeps queuing pushed items; SignalR 2 drops a connection whose client has not polled
		/// within the DisconnectTimeout.
		/// </summary>
		readonly ConcurrentDictionary<string, Connection> _connections = new ConcurrentDictionary<string, Connection>();
		readonly PamsData _data;
		readonly object _gate;

		public SignalRHub(PamsData data, object gate)
		{
			_data = data;
			_gate = gate;
		}

		// Handles /signalr/<action>; returns the JSON reply.
		public async Task<string> Handle(string action, Func<string, string> query, Func<string, string> form)
		{
			if (action == "negotiate")
			{
				var c = new Connection { Id = Guid.NewGuid().ToString(), Hubs = HubNames(query("connectionData")) };
				_connections[c.Id] = c;
				return new JObject { ["Url"] = "/signalr", ["ConnectionToken"] = c.Id, ["ConnectionId"] = c.Id, ["KeepAliveTimeout"] = 20.0, ["DisconnectTimeout"] = 30.0,
					["ConnectionTimeout"] = 110.0, ["TryWebSockets"] = false, ["ProtocolVersion"] = query("clientProtocol") ?? "1.5", ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0 }.ToString();
			}
			if (action == "ping")
				return "{\"Response\":\"pong\"}";
			if (!_connections.TryGetValue(query("connectionToken") ?? "", out var conn))
				throw new KeyNotFoundException("Unknown SignalR connection");
			// Only long polling is served, so negotiate reports TryWebSockets false; a SignalR 2
			// server also offers webSockets, serverSentEvents and foreverFrame.
			if (query("transport") != "longPolling")
				throw new NotSupportedException("Only the longPolling transport is served");
			switch (action)
			{
				case "connect":
					return new JObject { ["C"] = Cursor(conn), ["S"] = 1, ["M"] = new JArray() }.ToString();
				case "start":
					return "{\"Response\":\"started\"}";
				case "send":
					return Invoke(conn, JObject.Parse(form("data")));
				case "poll":
				case "reconnect":
					return await Poll(conn);
				case "abort":
					conn.Closed = true;
					conn.Signal.Release();
					_connections.TryRemove(conn.Id, out _);
					return "";
			}
			throw new KeyNotFoundException("Unknown SignalR action " + action);
		}

		static string[] HubNames(string connectionData)
		{
			var names = string.IsNullOrEmpty(connectionData) ? new string[0] : JArray.Parse(connectionData).Select(h => (string)h["Name"] ?? (string)h["name"]).ToArray();
			return names.Length == 0 ? new[] { "PushDataHub" } : names;
		}

		/// <summary>
		/// The cursor is a bare per-connection counter, and the messageId a client sends on poll is
		/// ignored. Each poll hands over and clears the whole queue, so a reply lost in transit is
		/// not sent again; SignalR 2 resends every message after the client's cursor.
		/// </summary>
		static string Cursor(Connection c) => Interlocked.Increment(ref c.Cursor).ToString();

		async Task<string> Poll(Connection c)
		{
			var until = DateTime.UtcNow + PollHold;
			while (!c.Closed && DateTime.UtcNow < until)
			{
				lock (c.Queue)
					if (c.Queue.Count > 0)
						break;
				await c.Signal.WaitAsync(until - DateTime.UtcNow);
			}
			var messages = new JArray();
			lock (c.Queue)
			{
				foreach (var m in c.Queue)
					messages.Add(m);
				c.Queue.Clear();
			}
			return new JObject { ["C"] = Cursor(c), ["M"] = messages }.ToString();
		}

		static uint[] UInts(JToken t) => t == null || t.Type == JTokenType.Null ? new uint[0] : t.Select(x => (uint)x).ToArray();

		string Invoke(Connection c, JObject call)
		{
			string method = ((string)call["M"]).ToLowerInvariant();
			var args = (JArray)call["A"] ?? new JArray();
			bool current = args.Count > 0 && args[0].Type == JTokenType.Boolean && (bool)args[0];
			var reply = new JObject { ["I"] = call["I"] };
			lock (_gate)
			{
				switch (method)
				{
					case "subscribedevices":
						c.Devices = UInts(args.FirstOrDefault());
						break;
					case "subscribeevents":
						Subscribe(c, "EventUpdates", current, () => _data.T("EventHistory").Select("active = true").Select(Json.Event));
						break;
					case "subscribeparametervalues":
						c.ParameterIds = UInts(args.Count > 1 ? args[1] : null);
						Subscribe(c, "ParameterUpdates", current, () => _data.LiveParameters.Select(Json.Parameter));
						break;
					case "subscribepositions":
						Subscribe(c, "PositionUpdates", current, () => _data.T("PositionHistory").Rows.Cast<DataRow>().GroupBy(r => r["deviceid"]).Select(g => Json.Position(g.OrderBy(r => (long)r["id"]).Last())));
						break;
					case "subscribeoperatortxt":
					case "subscribetextmessages":
						Subscribe(c, "TextMessageUpdates", current, () => _data.T("OperatorTxtHistory").Select("status < 4").Select(Json.Text));
						break;
					case "subscribetimedstatus":
						c.StatusTypes = UInts(args.Count > 2 ? args[2] : null);
						Subscribe(c, "TimedStatusUpdates", current, () => _data.T("TimedStatusHistory").Select("active = true").Select(Json.TimedStatus));
						break;
					case "subscribetruckloadcycles":
						Subscribe(c, "TruckLoadCycleUpdates", false, null);
						break;
					case "subscribeservicemeterreadings":
						Subscribe(c, "ServiceMeterReading", current, () => _data.T("ServiceMeterHistory").Rows.Cast<DataRow>().GroupBy(r => r["deviceid"]).Select(g => Json.ServiceMeter(g.OrderBy(r => (DateTime)r["datetime"]).Last())));
						break;
					case "subscribedefectreports":
						Subscribe(c, "DefectReportUpdates", current, () => _data.T("DefectReportHistory").Select("enddate is null").Select(Json.Defect));
						break;
					case "subscribeprestartresults":
						Subscribe(c, "PreStartResultUpdates", current, () => _data.T("PreStartResultHistory").Rows.Cast<DataRow>().Select(Json.PreStart));
						break;
					default:
						reply["E"] = "'" + (string)call["M"] + "' method could not be resolved.";
						break;
				}
			}
			return reply.ToString();
		}

		void Subscribe(Connection c, string kind, bool sendCurrent, Func<IEnumerable<JObject>> current)
		{
			c.Kinds.Add(kind);
			if (sendCurrent)
				Enqueue(c, kind, current());
		}

		// Pushes items of one kind ("PositionUpdates", ...) to every connection that subscribed to it.
		public void Push(string kind, params JObject[] items)
		{
			foreach (var c in _connections.Values)
				Enqueue(c, kind, items);
		}

		static void Enqueue(Connection c, string kind, IEnumerable<JObject> items)
		{
			if (!c.Kinds.Contains(kind))
				return;
			var kept = new JArray(items.Where(i => Wanted(c, i)));
			if (kept.Count == 0)
				return;
			lock (c.Queue)
				foreach (var hub in c.Hubs)
					c.Queue.Add(new JObject { ["H"] = hub, ["M"] = kind, ["A"] = new JArray { kept } });
			c.Signal.Release();
		}

		static bool Wanted(Connection c, JObject item) =>
			(c.Devices.Length == 0 || item["DeviceId"] == null || c.Devices.Contains((uint)item["DeviceId"]))
			&& (c.ParameterIds.Length == 0 || item["ParameterId"] == null || c.ParameterIds.Contains((uint)item["ParameterId"]))
			&& (c.StatusTypes.Length == 0 || item["StatusTypeId"] == null || c.StatusTypes.Contains((uint)(int)item["StatusTypeId"]));

		public void CloseAll()
		{
			foreach (var c in _connections.Values)
			{
				c.Closed = true;
				c.Signal.Release();
			}
			_connections.Clear();
		}
	}
}
