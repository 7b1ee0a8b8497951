// Stand-in for the PAMS fleet server (which commands machines and can't be had) and for the machines' HTTP plug-ins
// (lighting plant pg=plantManager, service meter pg=smu). Listens on 127.0.0.1 at one port and answers from data it
// holds in memory (PamsData): browser login with a JWT, /live, /sync (commits change the data), /ic histories as
// typed DataSet XML, and the SignalR 2 push feed (SignalRHub). Run "PamsServerStub.exe <port>" or use
// new PamsServerStub().Start(port) in-process. Not the product's code.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.PamsServer
{
	public sealed class PamsServerStub : IDisposable
	{
		static readonly byte[] SigningKey = Encoding.UTF8.GetBytes("pams-server-stand-in");
		readonly object _gate = new object();
		readonly PamsData _data = new PamsData();
		readonly SignalRHub _hub;
		readonly DateTime _started = DateTime.UtcNow;
		HttpListener _listener;

		public PamsServerStub()
		{
			_hub = new SignalRHub(_data, _gate);
		}

		public int Port { get; private set; }

		/// <summary>When true (the default) /live, /sync and /ic answer 401 unless a valid Bearer token from this stand-in is sent.</summary>
		public bool RequireToken { get; set; } = true;

		/// <summary>Permissions the /login redirect hands back, as [AccessCode,AccessLevel] names.</summary>
		public string[] Permissions { get; set; } =
		{
			"Assets", "ScheduledActivity", "Operators", "Materials", "DelayCodes", "Geofences", "DecAccuracyProfiles", "DecGeneralSettings", "VibrationSummary", "Activity",
			"SpeedSummary", "ThermalSummary", "BucketData", "Utilization", "Status", "DelayCode", "Material", "Operator_Op", "BlastFrontHaulSpread", "BlastPreCheck", "BlastSummary",
			"CycleTimeProductivity", "Diagnostic", "ReconciliationAnomalies", "EquipmentUtilization", "FuelConsumption", "Geofence", "HaulCycleAnomaly", "HaulCycle",
			"DispatchMetrics", "WorkflowStatus", "DispatchPlanSummary", "AnomalyDetection", "Synchronization", "Map", "System",
		};

		/// <summary>The lighting plant's engine state: off, starting, on or stopping.</summary>
		public string LightingPlantEngine { get; private set; } = "off";

		/// <summary>The hours last set through the service meter plug-in, if any.</summary>
		public double? ServiceMeterHours { get; private set; }

		public void Start(int port)
		{
			Port = port;
			_listener = new HttpListener { IgnoreWriteExceptions = true };
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			Task.Run(AcceptLoop);
		}

		public void Stop()
		{
			_hub.CloseAll();
			var listener = _listener;
			_listener = null;
			listener?.Close();
		}

		public void Dispose() => Stop();

		/// <summary>Records a new position of a device and pushes it to the push-feed connections that subscribed to positions.</summary>
		public long PushPosition(int deviceId, double latitude, double longitude, float altitude = 0, float speed = 0, float heading = 0)
		{
			JObject json;
			long id;
			lock (_gate)
			{
				var table = _data.T("PositionHistory");
				var now = DateTime.UtcNow;
				id = PamsData.NextId(table);
				json = Json.Position(_data.Put(table, "id", id, "deviceid", deviceId, "datetime", now, "latitude", latitude, "longitude", longitude, "altitude", altitude,
					"speed", speed, "track", heading, "heading", heading, "fixtype", (byte)4, "created", now, "satsused", (short)9, "satsvisible", (short)12));
			}
			_hub.Push("PositionUpdates", json);
			return id;
		}

		/// <summary>Makes a token the stand-in accepts (an HS256 JWT whose exp is now + validFor).</summary>
		public string CreateToken(TimeSpan validFor)
		{
			string header = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
			var claims = new JObject { ["sub"] = "stub", ["name"] = "Stand-in User", ["email"] = "user@pams.local", ["iat"] = Unix(DateTime.UtcNow), ["exp"] = Unix(DateTime.UtcNow + validFor) };
			string payload = B64(Encoding.UTF8.GetBytes(claims.ToString(Newtonsoft.Json.Formatting.None)));
			return header + "." + payload + "." + Sign(header + "." + payload);
		}

		static long Unix(DateTime t) => (long)(t - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

		static string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');

		static string Sign(string text)
		{
			using (var h = new HMACSHA256(SigningKey))
				return B64(h.ComputeHash(Encoding.UTF8.GetBytes(text)));
		}

		static bool IsValidToken(string authorization)
		{
			var parts = authorization != null && authorization.StartsWith("Bearer ") ? authorization.Substring(7).Trim().Split('.') : new string[0];
			if (parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2])
				return false;
			string payload = parts[1].Replace('-', '+').Replace('_', '/');
			var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))));
			return (long)claims["exp"] >= Unix(DateTime.UtcNow);
		}

		async Task AcceptLoop()
		{
			while (_listener != null)
			{
				HttpListenerContext context;
				try
				{
					context = await _listener.GetContextAsync();
				}
				catch (Exception) when (_listener == null || !_listener.IsListening)
				{
					return;
				}
				var _ = Task.Run(() => Handle(context));
			}
		}

		sealed class Reply
		{
			public int Status = 200;
			public string ContentType = "text/xml", Body = "", Location;
		}

		async Task Handle(HttpListenerContext context)
		{
			var request = context.Request;
			Reply reply;
			try
			{
				string body = request.HasEntityBody ? new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd() : "";
				string path = request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
				if (path.StartsWith("/signalr/"))
				{
					var form = ParseForm(body);
					reply = new Reply { ContentType = "application/json; charset=UTF-8",
						Body = await _hub.Handle(path.Substring(9), k => request.QueryString[k], k => form.TryGetValue(k, out var v) ? v : null) };
				}
				else
					lock (_gate)
						reply = Route(request, path, body);
			}
			catch (Exception ex)
			{
				reply = new Reply { Status = ex is KeyNotFoundException ? 404 : ex is NotSupportedException ? 400 : 500, ContentType = "text/plain", Body = ex.Message };
			}
			try
			{
				var response = context.Response;
				response.StatusCode = reply.Status;
				if (reply.Location != null)
					response.RedirectLocation = reply.Location;
				if (reply.Status != 204)
				{
					var bytes = Encoding.UTF8.GetBytes(reply.Body);
					response.ContentType = reply.ContentType;
					response.ContentLength64 = bytes.Length;
					response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				response.Close();
			}
			catch (Exception)
			{
				// The client went away.
			}
		}

		static Dictionary<string, string> ParseForm(string body) =>
			body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2))
				.ToDictionary(p => Uri.UnescapeDataString(p[0].Replace('+', ' ')), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "", StringComparer.OrdinalIgnoreCase);

		Reply Route(HttpListenerRequest request, string path, string body)
		{
			if (path == "/login" || path == "/logout")
			{
				string target = request.QueryString["redirectUri"] ?? throw new InvalidOperationException("redirectUri is missing");
				if (path == "/login")
					target += (target.Contains("?") ? "&" : "?") + "token=" + CreateToken(TimeSpan.FromHours(12)) + "&permissions="
						+ Uri.EscapeDataString(string.Join(";", Permissions.Select(p => "[" + p + ",Edit]"))) + "&name=" + Uri.EscapeDataString("Stand-in User") + "&email=" + Uri.EscapeDataString("user@pams.local");
				return new Reply { Status = 302, Location = target, ContentType = "text/plain" };
			}
			if (path == "/plugin.php")
				return Plugin(request, body);
			if (RequireToken && (path.StartsWith("/live/") || path.StartsWith("/sync/") || path.StartsWith("/ic/")) && !IsValidToken(request.Headers["Authorization"]))
				return new Reply { Status = 401, ContentType = "text/plain", Body = "401 Unauthorized" };
			var now = DateTime.UtcNow;
			switch (path)
			{
				case "/live/server":
					return Xml(new XElement("live", new XElement("server", new XAttribute("version", "4.2.0.0"), new XAttribute("framework", "4.8.0.0"), new XAttribute("uptime", (now - _started).ToString(@"d\.hh\:mm\:ss"))),
						new XElement("db", new XAttribute("schema", "202112010"), new XAttribute("dbguid", "6f1c2a3e-0b7d-4c1e-9a55-2f0d8e6b4a10"))));
				case "/live/events":
					return Xml(new XElement("events", _data.T("EventHistory").Select("active = true", "id").Select(r => new XElement("event", new XAttribute("id", r["id"]),
						r.IsNull("eventcodeid") ? null : new XAttribute("eventcodeid", r["eventcodeid"]), new XAttribute("did", r["deviceid"]), new XAttribute("vid", r["vendorid"]), new XAttribute("eventtype", 0),
						new XAttribute("eventcode", r["code"]), new XAttribute("severity", r["severity"]), new XAttribute("started", r["startdate"]), new XAttribute("value", r.IsNull("value") ? 0.0 : r["value"]),
						r.IsNull("acknowledged") ? null : new XAttribute("acknowledged", r["acknowledged"])))));
				case "/live/defectreports":
					return Xml(new XElement("defectreports", _data.T("DefectReportHistory").Select("enddate is null", "id").Select(r => new XElement("defectreport",
						new XAttribute("id", r["id"]), new XAttribute("srcid", r["srcid"]), new XAttribute("defectid", r["defectid"]), new XAttribute("expirydate", r["expirydate"]),
						r.IsNull("reportedby") ? null : new XAttribute("reportedby", r["reportedby"]), new XAttribute("assignedto", r["assignedto"]), new XAttribute("workorder", r["workorder"]),
						new XAttribute("statuscode", r["status"]), new XAttribute("modified", r["modified"]), r.IsNull("scheduledrepairdate") ? null : new XAttribute("repairdue", r["scheduledrepairdate"]),
						new XElement("statushistory", new XElement("status", new XAttribute("updated", r["modified"]))), new XElement("notes", r["reporternotes"]),
						new XElement("actions", _data.T("DefectReportHistory", 1).Select("reportid = " + r["id"]).Select(a => new XElement("action", new XAttribute("id", a["actionid"]))))))));
				case "/live/params":
					var pids = (request.QueryString["pids"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(uint.Parse).ToList();
					string modified = request.QueryString["modified"];
					return Xml(new XElement("params", _data.LiveParameters
						.Where(p => (pids.Count == 0 || pids.Contains(p.ParameterId)) && (modified == null || p.LastUpdate > PamsData.ParseUtc(modified)))
						.Select(p => new XElement("param", new XAttribute("pid", p.ParameterId), new XAttribute("did", p.DeviceId), new XAttribute("value", p.Value), new XAttribute("lastupdate", p.LastUpdate)))));
				case "/sync/updates":
					var replies = new XElement("sync");
					foreach (var e in XElement.Parse(body).Elements())
						replies.Add(_data.Commit(e, now, (kind, json) => _hub.Push(kind, json)));
					return Xml(replies);
			}
			if (path.StartsWith("/sync/"))
				return Sync(path.Substring(6), request.QueryString["enabled"], request.QueryString["modified"]);
			if (path.StartsWith("/ic/") && _data.Procedures.TryGetValue(path.Substring(4), out var procedure))
				return History(procedure, XElement.Parse(body).Elements("param").ToDictionary(p => (string)p.Attribute("name"), p => (string)p.Attribute("value")));
			throw new KeyNotFoundException("No such path: " + path);
		}

		static Reply Xml(XElement root) => new Reply { Body = new XDeclaration("1.0", "utf-8", "yes") + Environment.NewLine + root };

		Reply Sync(string list, string enabled, string modified)
		{
			var names = list == "all"
				? PamsData.Lists.Where(l => l[0] != "versions" && l[0] != "parametercodes").Select(l => l[1]).ToList()
				: PamsData.Lists.Where(l => l[0] == list).Select(l => l[1]).ToList();
			if (names.Count == 0)
				throw new KeyNotFoundException("No such list: " + list);
			var since = modified == null ? (DateTime?)null : PamsData.ParseUtc(modified);
			return Xml(new XElement("sync", _data.Master.Where(e => names.Contains(e.Name.LocalName)
				&& (enabled == null || enabled == "any" || ((string)e.Attribute("enabled") != "no") == (enabled == "yes"))
				&& (since == null || (DateTime?)e.Attribute("modified") > since)).Select(e => new XElement(e))));
		}

		// Answers POST /ic/<procedure>: rows with id > lastid, filtered by device, dates, modified and parameter ids, up to count, ascending.
		static Reply History(Procedure p, Dictionary<string, string> args)
		{
			string Arg(string name) => args.TryGetValue(name, out var v) ? v : null;
			long lastId = Arg("lastid") == null ? long.MinValue : long.Parse(Arg("lastid"), CultureInfo.InvariantCulture);
			int count = Arg("count") == null ? int.MaxValue : int.Parse(Arg("count"), CultureInfo.InvariantCulture);
			int? device = Arg("deviceid") == null ? (int?)null : int.Parse(Arg("deviceid"), CultureInfo.InvariantCulture);
			DateTime? start = Arg("startdate") == null ? (DateTime?)null : PamsData.ParseUtc(Arg("startdate"));
			DateTime? end = Arg("enddate") == null ? (DateTime?)null : PamsData.ParseUtc(Arg("enddate"));
			DateTime? modified = Arg("modified") == null ? (DateTime?)null : PamsData.ParseUtc(Arg("modified"));
			var paramIds = (Arg("paramids") ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToList();
			DateTime? D(DataRow r, string c) => c == null || r.IsNull(c) ? (DateTime?)null : (DateTime)r[c];
			var table = p.Data.Tables[0];
			var rows = table.Rows.Cast<DataRow>()
				.Where(r => Convert.ToInt64(r["id"]) > lastId)
				.Where(r => device == null || p.DeviceColumns.Split(',').Any(c => !r.IsNull(c) && (int)r[c] == device))
				.Where(r => start == null || ((p.EndColumn != null ? D(r, p.EndColumn) : D(r, p.StartColumn)) ?? DateTime.MaxValue) >= start)
				.Where(r => end == null || (D(r, p.StartColumn) ?? DateTime.MinValue) <= end)
				.Where(r => modified == null || !table.Columns.Contains("modified") || D(r, "modified") > modified)
				.Where(r => paramIds.Count == 0 || paramIds.Contains((int)r["parameterid"]))
				.OrderBy(r => Convert.ToInt64(r["id"])).Take(count).ToList();
			if (rows.Count == 0)
				return new Reply { Status = 204 };
			var result = p.Data.Clone();
			result.ExtendedProperties["@ReturnValue"] = p.Version.ToString(CultureInfo.InvariantCulture);
			foreach (var r in rows)
				result.Tables[0].ImportRow(r);
			if (p.ChildKey != null)
			{
				var ids = new HashSet<long>(rows.Select(r => Convert.ToInt64(r["id"])));
				foreach (var r in p.Data.Tables[1].Rows.Cast<DataRow>().Where(r => ids.Contains(Convert.ToInt64(r[p.ChildKey]))))
					result.Tables[1].ImportRow(r);
			}
			using (var stream = new MemoryStream())
			{
				result.WriteXml(stream, XmlWriteMode.WriteSchema);
				return new Reply { Body = Encoding.UTF8.GetString(stream.ToArray()) };
			}
		}

		// The machines' plug-ins: pg=plantManager (lighting plant: lpstatus=1 polls, lpctl=1/0 switches) and pg=smu (sets the service meter hours).
		Reply Plugin(HttpListenerRequest request, string body)
		{
			string page = request.QueryString["pg"];
			if (page == "plantManager")
			{
				if (request.QueryString["lpctl"] != null)
				{
					bool on = request.QueryString["lpctl"] == "1";
					if (on != (LightingPlantEngine == "on" || LightingPlantEngine == "starting"))
						LightingPlantEngine = on ? "starting" : "stopping";
				}
				else if (LightingPlantEngine == "starting" || LightingPlantEngine == "stopping")
					LightingPlantEngine = LightingPlantEngine == "starting" ? "on" : "off";
				bool running = LightingPlantEngine == "on" || LightingPlantEngine == "stopping";
				return Xml(new XElement("nexis", new XElement("lightingplant", new XAttribute("engine", LightingPlantEngine), new XAttribute("enginestarttype", "remote"), new XAttribute("errormask", 0),
					new XAttribute("siren", "off"), new XAttribute("lightsenabled", running), new XAttribute("fuelpercent", 80), new XAttribute("coolantdeg", running ? 85 : 20), new XAttribute("coolantlvl", 95),
					new XAttribute("oilpresspa", running ? 350000 : 0), new XAttribute("batteryvoltage", 24.6), new XAttribute("fuelalarm", false), new XAttribute("coolanttempalarm", false),
					new XAttribute("coolantlevelalarm", false), new XAttribute("oilalarm", false), new XAttribute("boomup", true), new XAttribute("door0up", false), new XAttribute("door1up", false))));
			}
			if (page == "smu" && ParseForm(body).TryGetValue("setsmuvalue", out var value))
			{
				double hours = double.Parse(value, CultureInfo.InvariantCulture);
				ServiceMeterHours = hours;
				var now = DateTime.UtcNow;
				var table = _data.T("ServiceMeterHistory");
				foreach (var device in _data.Master.Where(e => e.Name == "vehicle" && (string)e.Attribute("ipaddress") == request.Url.Host).Select(e => (int)e.Attribute("id")).ToList())
				{
					var row = _data.Put(table, "id", PamsData.NextId(table), "deviceid", device, "datetime", now, "meterid", 1, "value", (long)(hours * 3600), "created", now,
						"readingtype", (byte)2, "enabled", true, "modified", now);
					_hub.Push("ParameterUpdates", Json.Parameter(_data.SetLive(device, PamsData.ServiceMeterParameter, (long)(hours * 3600), now)));
					_hub.Push("ServiceMeterReading", Json.ServiceMeter(row));
				}
				return new Reply { ContentType = "text/html", Body = "<html><body>Service meter set to " + hours.ToString(CultureInfo.InvariantCulture) + " hours</body></html>" };
			}
			throw new KeyNotFoundException("No such plug-in page: " + page);
		}

		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 18080;
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			using (var stub = new PamsServerStub())
			{
				stub.Start(port);
				Console.WriteLine("PAMS server stand-in listening on http://127.0.0.1:" + port + "/ (Ctrl+C stops)");
				Console.WriteLine("Bearer token for 12 h: " + stub.CreateToken(TimeSpan.FromHours(12)));
				stop.WaitOne();
			}
		}
	}
}
