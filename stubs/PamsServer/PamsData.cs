// Stand-in for the PAMS server's database: the data the PAMS stand-in serves, held in memory (master-data lists as
// XML elements, the /ic histories as typed DataTables, live parameters), a small fixed seed, and the commits of
// /sync/updates applied to it. Not the product's code.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs.PamsServer
{
	internal sealed class Procedure
	{
		public string DeviceColumns, StartColumn, EndColumn, ChildKey;
		public int Version;
		public DataSet Data = new DataSet();
	}

	internal sealed class LiveParameter
	{
		public int DeviceId;
		public uint ParameterId;
		public double Value;
		public DateTime LastUpdate;
	}

	internal sealed class PamsData
	{
		public static readonly DateTime Seed = new DateTime(2024, 5, 1, 6, 0, 0, DateTimeKind.Utc);
		public const uint ServiceMeterParameter = 0x02000100;

		// /sync/<list> path and the element its items are sent as.
		public static readonly string[][] Lists =
		{
			new[] { "activities", "activity" }, new[] { "delaycodes", "delaycode" }, new[] { "devices", "vehicle" },
			new[] { "devicetypes", "devicetype" }, new[] { "eventcodes", "eventcode" }, new[] { "geofences", "geofence" },
			new[] { "loadgroups", "loadgroup" }, new[] { "materials", "material" }, new[] { "operators", "operator" },
			new[] { "predefinedtxt", "predefinedtxt" }, new[] { "shifts", "shift" }, new[] { "spatialmodels", "spatialmodel" },
			new[] { "fixedobjects", "fixedobject" }, new[] { "prestartchecks", "prestartcheck" },
			new[] { "prestartchecklists", "prestartchecklist" }, new[] { "prestartchecklistrules", "prestartchecklistrule" },
			new[] { "requiredversions", "requiredversion" }, new[] { "rules", "rule" }, new[] { "defects", "defect" },
			new[] { "tagsets", "tagset" }, new[] { "tags", "tag" }, new[] { "versions", "version" }, new[] { "parametercodes", "parametercode" },
		};

		public readonly List<XElement> Master;
		public readonly Dictionary<string, Procedure> Procedures = new Dictionary<string, Procedure>(StringComparer.OrdinalIgnoreCase);
		public readonly List<LiveParameter> LiveParameters = new List<LiveParameter>();

		const string MasterSeed = @"<all>
<devicetype id='1' name='Truck' code='TRK' type='2'/><devicetype id='2' name='Loader' code='LDR' type='4'/><devicetype id='3' name='Lighting plant' code='LP' type='9'/>
<vehicle id='101' name='TRK01' code='T1' type='2' subtype='0' vendor='2' serialno='S101' description='Haul truck 1' spatialmodelid='1' ipaddress='127.0.0.1'><properties><property id='67108865' value='0'/></properties></vehicle>
<vehicle id='102' name='LDR01' code='L1' type='4' vendor='2' serialno='S102' description='Loader 1'/>
<vehicle id='103' name='LP01' code='P1' type='9' vendor='2' serialno='S103' description='Lighting plant 1' ipaddress='127.0.0.1'/>
<operator id='1' name='Operator One' code='OP1'/><activity id='1' name='Production' code='PRD' workstate='working'/>
<delaycode id='1' name='Crib' code='CRB' workstate='delay' planned='yes'/>
<material id='1' name='Ore' code='ORE' density='2.6'/><material id='2' name='High grade' code='HG' parentid='1' density='2.8'/><material id='3' name='Waste' code='WST' waste='yes'/>
<loadgroup id='1' name='Bench 1' code='B1'/>
<geofence id='1' name='Pit' code='PIT' nx='0' ny='0' nz='1'><points><point latitude='-23.30' longitude='119.70'/><point latitude='-23.30' longitude='119.72'/><point latitude='-23.32' longitude='119.72'/></points><materials><material id='1'/></materials><loaders><loader id='102'/></loaders></geofence>
<geofence id='2' name='Dump' code='DMP' parentid='1' top='600' bottom='500'><points><point latitude='-23.33' longitude='119.73'/><point latitude='-23.33' longitude='119.74'/><point latitude='-23.34' longitude='119.74'/></points></geofence>
<eventcode id='1' name='Overspeed' code='1001' vendor='2' eventtype='information' severity='2'/>
<eventcode id='2' name='Low oil pressure' oemcode='E-OIL' vendor='2' eventtype='maintenance' mid='128' fmi='1' severity='3'/>
<shift id='1' name='Day' code='D' starttime='0' endtime='43200000' startoffsetms='21600000' durationms='43200000'/>
<predefinedtxt id='1' name='Return to crib' code='CRIB'/>
<rule id='1' name='Pit speed' ruletype='3' ordinal='1' ruleflags='0' geofenceid='1' value1='40'/>
<rule id='2' name='Comms' ruletype='5' ordinal='2' ruleflags='0' geofenceid='1' activeperiod='60'/>
<version id='1' name='pamsd 1.2.3' deviceid='101' platform='linux' created='2024-05-01T00:00:00Z'/>
<requiredversion id='1' name='pamsd 1.2.3' devicetypeid='1' severity='1' platform='linux'/>
<prestartcheck id='1' name='Tyres' code='Check tyres' severity='2' subsystem='Chassis' defectid='1'/>
<prestartchecklist id='1' name='Truck checks' passmsg='OK' faillowmsg='Low' failhighmsg='High' failurgentmsg='Urgent' defectpolicy='0'><prestartchecklistitem checkid='1' ordinal='1'/></prestartchecklist>
<prestartchecklistrule id='1' name='Trucks' devicetypeid='1' checklistid='1' prestartpolicy='1' allowskip='no' allownotrequired='no'/>
<spatialmodel id='1' name='Truck model'><footprint><vertex x='-3' y='-5'/><vertex x='3' y='-5'/><vertex x='3' y='5'/><vertex x='-3' y='5'/></footprint><geometry><component id='1' name='Body'><vertex x1='-3' y1='-5' z1='0' x2='-3' y2='-5' z2='4'/></component></geometry></spatialmodel>
<fixedobject id='1' name='Power pole' spatialmodelid='1' latitude='-23.31' longitude='119.71' altitude='550' yaw='90' pitch='0' roll='0'/>
<defect id='1' name='Flat tyre' code='TYR' severity='2' oos='yes'/><tagset id='2' name='Load groups II' multiselect='no'/><tag id='2' name='Bench 1' tagsetid='2'/><tagset id='3' name='Defect actions'/><tag id='1' name='Replace tyre' tagsetid='3'/>
<parametercode id='1' name='Engine speed' code='RPM' vendor='2' parameter='16777217'/>
</all>";

		public PamsData()
		{
			Master = XElement.Parse(MasterSeed).Elements().ToList();
			foreach (var e in Master)
			{
				e.SetAttributeValue("enabled", "yes");
				e.SetAttributeValue("modified", Seed);
			}
			DefineProcedures();
			SeedHistories();
		}

		// Column specs "name:type", type l=long i=int s=short b=byte f=float d=double t=UTC date o=bool x=string.
		static string Pos(string p, bool date) =>
			(date ? p + "date:t," : "") + p + "posid:l," + p + "_latitude:d," + p + "_longitude:d," + p + "_altitude:f," + p + "_speed:f," + p + "_track:f," + p + "_heading:f," + p + "_geofenceid:i";

		void DefineProcedures()
		{
			string ev = "id:l,deviceid:i,code:i,severity:b,active:o,startdate:t,enddate:t,value:d,start_latitude:d,start_longitude:d,start_altitude:f,start_speed:f,start_track:f,start_geofenceid:i,end_latitude:d,end_longitude:d,end_altitude:f,end_speed:f,end_track:f,end_geofenceid:i,vendorid:b,modified:t,startheading:f,endheading:f,acknowledged:t,eventcodeid:i";
			Define("EventHistory", 6, "deviceid", "startdate", "enddate", ev);
			Define("PositionHistory", 7, "deviceid", "datetime", null, "id:l,deviceid:i,datetime:t,latitude:d,longitude:d,altitude:f,speed:f,track:f,heading:f,fixtype:b,created:t,geofenceid:i,herr:f,verr:f,locktype:b,satsused:s,satsvisible:s");
			Define("ParameterHistory", 1, "deviceid", "timestamp", null, "id:l,deviceid:i,timestamp:t,vendorid:i,parameterid:i,value:d");
			Define("DozerPushCycleHistory", 1, "deviceid", "startdate", "enddate", "id:l,deviceid:i,materialid:i,worktime:f,idletime:f,fuelused:f,gpsdistance:f,trackdistance:f,roll:f,pitch:f,volume:f,"
				+ Pos("start", true) + "," + Pos("pushstart", true) + "," + Pos("pushend", true) + "," + Pos("end", true) + ",flags:i,enabled:o,modified:t,created:t");
			Define("TruckLoadCycleHistory", 10, "deviceid,loaderid", "startdate", "enddate", "id:l,deviceid:i,loaderid:i,tonnage:f,targettons:f,fuelused:f,loaderpasses:i,gearchanges:i,loadduration:l,stoppedemptytime:l,travelemptytime:l,travelemptydistance:i,stoppedloadedtime:l,travelloadedtime:l,travelloadeddistance:i,idletime:l,queuetime:l,runtime:l,startdate:t,loaddate:t,enddate:t,materialid:i,loadgroup:i,loadgroup2:i,"
				+ Pos("start", false) + "," + Pos("load", false) + "," + Pos("dump", false) + ",flags:i,enabled:o,modified:t,created:t,notes:x,cogx:s,cogy:s,plannedsrcid:i,planneddstid:i");
			Define("LoaderLoadCycleHistory", 1, "deviceid,truckid", "startdate", "enddate", "id:l,deviceid:i,truckid:i,tonnage:f,targettons:f,fuelused:f,loaderpasses:i,loadduration:l,runtime:l,startdate:t,enddate:t,materialid:i,flags:i,enabled:o,modified:t,created:t",
				"cycleid", "id:l,cycleid:l,tonnage:f,starttime:t,dumptime:t,modified:t,created:t");
			Define("TimedStatusHistory", 3, "deviceid", "startdate", "enddate", "id:i,deviceid:i,statustypeid:i,itemid:i,startdate:t,enddate:t,modified:t,active:o,enabled:o");
			Define("PlantManagerCycleHistory", 1, "deviceid", "startdate", "offdate", "id:l,deviceid:i," + Pos("start", true) + ",ondate:t,onmethod:i,onsmu:l," + Pos("on", false)
				+ ",offdate:t,offmethod:i,offsmu:l," + Pos("off", false) + ",fuelused:f,flags:i,enabled:o,modified:t,created:t");
			Define("OperatorTxtHistory", 2, "srcid,dstid", "created", null, "id:i,srcid:i,dstid:i,message:x,status:b,modified:t,created:t,sentdate:t,delivered:t,readdate:t,expirydate:t");
			Define("ServiceMeterHistory", 3, "deviceid", "datetime", null, "id:l,deviceid:i,datetime:t,meterid:i,value:l,created:t,readingtype:b,enabled:o,modified:t");
			Define("DefectReportHistory", 1, "srcid", "startdate", "enddate", "id:i,srcid:i,defectid:i,reportedby:i,assignedto:x,scheduledrepairdate:t,notes:x,reporternotes:x,workorder:x,startdate:t,enddate:t,expirydate:t,status:b,modified:t,created:t",
				"reportid", "id:i,reportid:i,actionid:i,created:t");
			Define("PreStartResultHistory", 1, "deviceid", "startdate", "enddate", "id:i,deviceid:i,checklistid:i,operatorid:i,startdate:t,enddate:t,result:i,created:t",
				"resultid", "id:i,resultid:i,checkid:i,datetime:t,result:b,notes:x");
			Define("MachinePoseHistory", 1, "deviceid", "datetime", null, "id:l,datetime:t,deviceid:i,north:d,east:d,elevation:f,yaw:f,pitch:f,roll:f,implement_north:d,implement_east:d,implement_elevation:f,implement_yaw:f,implement_pitch:f,implement_roll:f,implement_size:f,fixtype:b,faults:b,reason:b");
		}

		void Define(string name, int version, string devices, string start, string end, string columns, string childKey = null, string childColumns = null)
		{
			var p = new Procedure { Version = version, DeviceColumns = devices, StartColumn = start, EndColumn = end, ChildKey = childKey };
			p.Data.Tables.Add(Table("Table", columns));
			if (childColumns != null)
				p.Data.Tables.Add(Table("Table1", childColumns));
			Procedures[name] = p;
		}

		static DataTable Table(string name, string spec)
		{
			var types = new Dictionary<char, Type> { { 'l', typeof(long) }, { 'i', typeof(int) }, { 's', typeof(short) }, { 'b', typeof(byte) }, { 'f', typeof(float) }, { 'd', typeof(double) }, { 't', typeof(DateTime) }, { 'o', typeof(bool) }, { 'x', typeof(string) } };
			var table = new DataTable(name);
			foreach (var c in spec.Split(','))
			{
				var column = table.Columns.Add(c.Split(':')[0], types[c.Split(':')[1][0]]);
				if (column.DataType == typeof(DateTime))
					column.DateTimeMode = DataSetDateTime.Utc;
			}
			return table;
		}

		public DataTable T(string procedure, int index = 0) => Procedures[procedure].Data.Tables[index];

		public DataRow Put(DataTable table, params object[] nameValues)
		{
			var row = table.NewRow();
			for (int i = 0; i < nameValues.Length; i += 2)
				row[(string)nameValues[i]] = nameValues[i + 1] ?? DBNull.Value;
			table.Rows.Add(row);
			return row;
		}

		public static long NextId(DataTable table) => table.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["id"])).DefaultIfEmpty(0).Max() + 1;

		public static DataRow Find(DataTable table, long id) => table.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt64(r["id"]) == id);

		void SeedHistories()
		{
			DateTime M(int minutes) => Seed.AddMinutes(minutes);
			for (int i = 1; i <= 5; i++)
			{
				bool active = i > 3;
				Put(T("EventHistory"), "id", (long)i, "deviceid", i % 2 == 1 ? 101 : 102, "code", 1001, "severity", (byte)2, "active", active, "startdate", M(10 * i), "enddate", active ? (object)null : M(10 * i + 2),
					"value", 40.0 + i, "start_latitude", -23.31, "start_longitude", 119.71, "start_altitude", 550f, "start_speed", 12f, "start_track", 90f, "start_geofenceid", 1,
					"vendorid", (byte)2, "modified", M(10 * i), "startheading", 90f, "eventcodeid", 1);
				Put(T("ParameterHistory"), "id", (long)i, "deviceid", 101, "timestamp", M(5 * i), "vendorid", 2, "parameterid", 0x1D000002, "value", 30.0 * i);
				Put(T("TruckLoadCycleHistory"), "id", (long)i, "deviceid", 101, "loaderid", 102, "tonnage", 180f + i, "targettons", 185f, "fuelused", 20f, "loaderpasses", 4, "gearchanges", 12,
					"loadduration", 120000L, "stoppedemptytime", 60000L, "travelemptytime", 300000L, "travelemptydistance", 2500, "stoppedloadedtime", 60000L, "travelloadedtime", 420000L,
					"travelloadeddistance", 2500, "idletime", 30000L, "queuetime", 45000L, "runtime", 1200000L, "startdate", M(20 * i), "loaddate", M(20 * i + 7), "enddate", M(20 * i + 18),
					"materialid", 1, "loadgroup", 1, "loadposid", (long)(100 + i), "load_latitude", -23.31, "load_longitude", 119.71, "load_altitude", 540f, "load_speed", 0f, "load_heading", 45f, "load_geofenceid", 1,
					"dumpposid", (long)(200 + i), "dump_latitude", -23.335, "dump_longitude", 119.735, "dump_altitude", 560f, "dump_speed", 0f, "dump_heading", 180f, "dump_geofenceid", 2,
					"flags", 0, "enabled", true, "modified", M(20 * i + 18), "created", M(20 * i + 18));
				Put(T("MachinePoseHistory"), "id", (long)i, "datetime", M(i), "deviceid", 102, "north", 7420000.0 + i, "east", 450000.0 + i, "elevation", 540f, "yaw", 0.5f, "pitch", 0f, "roll", 0f,
					"implement_north", 7420003.0 + i, "implement_east", 450001.0 + i, "implement_elevation", 538f, "implement_yaw", 0.5f, "implement_pitch", 0.1f, "implement_roll", 0f, "implement_size", 4.5f, "fixtype", (byte)4, "faults", (byte)0, "reason", (byte)1);
				Put(T("TimedStatusHistory"), "id", i, "deviceid", 101, "statustypeid", 0x10000001, "itemid", 1, "startdate", M(60 * (i - 1)), "enddate", M(60 * i), "modified", M(60 * i), "active", i == 5, "enabled", true);
				Put(T("TimedStatusHistory"), "id", 5 + i, "deviceid", 101, "statustypeid", 9, "itemid", i % 2 == 1 ? 1 : 2, "startdate", M(60 * (i - 1)), "enddate", M(60 * i), "modified", M(60 * i), "active", i == 5, "enabled", true);
			}
			for (int i = 1; i <= 6; i++)
				Put(T("PositionHistory"), "id", (long)i, "deviceid", 101, "datetime", M(i), "latitude", -23.31 - 0.001 * i, "longitude", 119.71 + 0.001 * i, "altitude", 550f, "speed", 10f + i, "track", 135f,
					"heading", 135f, "fixtype", (byte)4, "created", M(i), "geofenceid", 1, "herr", 0.5f, "verr", 0.8f, "locktype", (byte)1, "satsused", (short)9, "satsvisible", (short)12);
			for (int i = 1; i <= 3; i++)
			{
				Put(T("DozerPushCycleHistory"), "id", (long)i, "deviceid", 102, "materialid", 3, "worktime", 90f, "idletime", 10f, "fuelused", 2f, "gpsdistance", 60f, "trackdistance", 65f, "roll", 1f, "pitch", 2f, "volume", 40f,
					"startdate", M(30 * i), "startposid", (long)(300 + i), "start_latitude", -23.32, "start_longitude", 119.72, "start_altitude", 545f, "start_speed", 0f, "start_heading", 10f,
					"enddate", M(30 * i + 2), "flags", 0, "enabled", true, "modified", M(30 * i + 2), "created", M(30 * i + 2));
				Put(T("LoaderLoadCycleHistory"), "id", (long)i, "deviceid", 102, "truckid", 101, "tonnage", 181f, "targettons", 185f, "fuelused", 3f, "loaderpasses", 2, "loadduration", 120000L, "runtime", 600000L,
					"startdate", M(20 * i), "enddate", M(20 * i + 7), "materialid", 1, "flags", 0, "enabled", true, "modified", M(20 * i + 7), "created", M(20 * i + 7));
				for (int j = 1; j <= 2; j++)
					Put(T("LoaderLoadCycleHistory", 1), "id", (long)(10 * i + j), "cycleid", (long)i, "tonnage", 90.5f, "starttime", M(20 * i + 2 * j), "dumptime", M(20 * i + 2 * j + 1), "modified", M(20 * i + 7), "created", M(20 * i + 7));
				Put(T("PlantManagerCycleHistory"), "id", (long)i, "deviceid", 103, "startdate", M(120 * i), "ondate", M(120 * i + 1), "onmethod", 1, "onsmu", 3600000L + 7200 * i,
					"offdate", M(120 * i + 100), "offmethod", 1, "offsmu", 3600000L + 7200 * i + 6000, "fuelused", 12f, "flags", 0, "enabled", true, "modified", M(120 * i + 100), "created", M(120 * i + 100));
				Put(T("OperatorTxtHistory"), "id", i, "srcid", i == 1 ? (object)101 : null, "dstid", i == 1 ? null : (object)101, "message", "Message " + i, "status", (byte)(i == 3 ? 3 : 4),
					"modified", M(15 * i), "created", M(15 * i), "sentdate", M(15 * i), "delivered", M(15 * i + 1), "readdate", i == 3 ? null : (object)M(15 * i + 2), "expirydate", M(15 * i + 60));
				Put(T("DefectReportHistory"), "id", i, "srcid", 101, "defectid", 1, "reportedby", 1, "assignedto", "Workshop", "notes", "", "reporternotes", "Left front tyre " + i, "workorder", "WO" + i,
					"startdate", M(40 * i), "enddate", i == 1 ? (object)M(40 * i + 30) : null, "expirydate", M(40 * i).AddDays(30), "status", (byte)(i == 1 ? 5 : 1), "modified", M(40 * i), "created", M(40 * i));
				Put(T("DefectReportHistory", 1), "id", i, "reportid", i, "actionid", 1, "created", M(40 * i));
				Put(T("PreStartResultHistory"), "id", i, "deviceid", 101, "checklistid", 1, "operatorid", 1, "startdate", M(300 * i), "enddate", M(300 * i + 5), "result", 1, "created", M(300 * i + 5));
				for (int j = 1; j <= 2; j++)
					Put(T("PreStartResultHistory", 1), "id", 10 * i + j, "resultid", i, "checkid", 1, "datetime", M(300 * i + j), "result", (byte)1, "notes", "ok");
			}
			for (int i = 1; i <= 4; i++)
				Put(T("ServiceMeterHistory"), "id", (long)i, "deviceid", 101, "datetime", M(60 * i), "meterid", 1, "value", 3600000L + 3600 * i, "created", M(60 * i), "readingtype", (byte)3, "enabled", true, "modified", M(60 * i));
			SetLive(101, ServiceMeterParameter, 3600000 + 3600 * 4, M(240));
			SetLive(101, 0x1D000002, 182.5, M(240));
			SetLive(101, 0x1D000010, 1, M(240));
			SetLive(102, 0x1F000000, 2, M(240));
		}

		public LiveParameter SetLive(int deviceId, uint parameterId, double value, DateTime time)
		{
			var p = LiveParameters.FirstOrDefault(x => x.DeviceId == deviceId && x.ParameterId == parameterId);
			if (p == null)
				LiveParameters.Add(p = new LiveParameter { DeviceId = deviceId, ParameterId = parameterId });
			p.Value = value;
			p.LastUpdate = time;
			return p;
		}

		public static DateTime ParseUtc(string s) =>
			DateTime.Parse(s.Replace(' ', '+'), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

		public static object Value(DataColumn c, string s)
		{
			if (string.IsNullOrEmpty(s))
				return DBNull.Value;
			if (c.DataType == typeof(bool))
				return s == "yes" || s == "1" || s == "true";
			if (c.DataType == typeof(DateTime))
				return ParseUtc(s);
			return Convert.ChangeType(s, c.DataType, CultureInfo.InvariantCulture);
		}

		// Writes the attributes of a committed element to the row, through a map "attribute=column,...".
		static void Apply(DataRow row, XElement e, string map)
		{
			foreach (var pair in map.Split(','))
			{
				var a = e.Attribute(pair.Split('=')[0]);
				var column = row.Table.Columns[pair.Split('=').Last()];
				if (a != null)
					row[column] = Value(column, a.Value);
			}
		}

		// Applies one child of a /sync/updates body and returns the reply element, or one carrying error="...".
		public XElement Commit(XElement e, DateTime now, Action<string, JObject> push)
		{
			var reply = new XElement(e.Name);
			try
			{
				long id = string.IsNullOrEmpty((string)e.Attribute("id")) ? 0 : (long)e.Attribute("id");
				switch (e.Name.LocalName)
				{
					case "event":
						var ev = Find(T("EventHistory"), id) ?? throw new InvalidOperationException("No event with id " + id);
						if (e.Attribute("ack") != null)
							ev["acknowledged"] = (string)e.Attribute("ack") == "1" ? (object)now : DBNull.Value;
						if (e.Attribute("active") != null)
						{
							ev["active"] = (string)e.Attribute("active") == "yes";
							if (!(bool)ev["active"] && ev.IsNull("enddate"))
								ev["enddate"] = now;
						}
						ev["modified"] = now;
						push("EventUpdates", Json.Event(ev));
						break;
					case "txt":
						var txt = id == 0 ? Put(T("OperatorTxtHistory"), "id", (int)NextId(T("OperatorTxtHistory")), "status", (byte)1, "created", now, "sentdate", now) : Find(T("OperatorTxtHistory"), id);
						if (txt == null)
							throw new InvalidOperationException("No text message with id " + id);
						Apply(txt, e, "srcid,dstid,status,expirydate");
						if (!string.IsNullOrEmpty(e.Value) || txt.IsNull("message"))
							txt["message"] = e.Value;
						if ((byte)txt["status"] == 3 && txt.IsNull("delivered"))
							txt["delivered"] = now;
						if ((byte)txt["status"] == 4 && txt.IsNull("readdate"))
							txt["readdate"] = now;
						txt["modified"] = now;
						reply.Add(new XAttribute("sentdate", txt["sentdate"]), new XAttribute("status", txt["status"]));
						push("TextMessageUpdates", Json.Text(txt));
						id = Convert.ToInt64(txt["id"]);
						break;
					case "loadcycle":
						var cycles = T("TruckLoadCycleHistory");
						var lc = id == 0 ? Put(cycles, "id", NextId(cycles), "flags", 0, "enabled", true, "created", now) : Find(cycles, id);
						if (lc == null)
							throw new InvalidOperationException("No load cycle with id " + id);
						// An update of an existing cycle sets only what it carries: the rest comes empty, the truck as 0.
						if (id != 0)
							e.Attributes().Where(a => a.Value == "" || a.Name == "truckid" && a.Value == "0").Remove();
						Apply(lc, e, "truckid=deviceid,loaderid,materialid,startlocid=start_geofenceid,loadlocid=load_geofenceid,dumplocid=dump_geofenceid,tonnage,targettonnage=targettons,fuel=fuelused,"
							+ "loadgroupid=loadgroup,startdate,loaddate,dumpdate=enddate,stoppedemptytime,travelemptytime,travelemptydistance,stoppedloadedtime,travelloadedtime,travelloadeddistance,idletime,queuetime,runtime,enabled");
						if (e.Element("tags") != null)
							lc["loadgroup2"] = e.Element("tags").Elements("tag").Select(t => (int?)t.Attribute("id")).FirstOrDefault(t => t != (lc.IsNull("loadgroup") ? null : (int?)lc["loadgroup"])) ?? (object)DBNull.Value;
						if (e.Element("notes") != null)
							lc["notes"] = (object)(string)e.Element("notes").Element("note") ?? DBNull.Value;
						lc["modified"] = now;
						push("TruckLoadCycleUpdates", Json.LoadCycle(lc));
						id = (long)lc["id"];
						break;
					case "defectreport":
						var reports = T("DefectReportHistory");
						var dr = id == 0 ? Put(reports, "id", (int)NextId(reports), "status", (byte)1, "startdate", now, "expirydate", now.AddDays(30), "created", now) : Find(reports, id);
						if (dr == null)
							throw new InvalidOperationException("No defect report with id " + id);
						Apply(dr, e, "srcid,defectid,reportedby,assignedto,workorder,status,statuscode=status,repairdue=scheduledrepairdate,expirydate,startdate,enddate,notes,reporternotes");
						foreach (var name in new[] { "notes", "reporternotes" })
							if (e.Element(name) != null)
								dr[name] = e.Element(name).Value;
						var actions = e.Descendants("action").Select(a => (int)a.Attribute("id")).ToList();
						var actionTable = T("DefectReportHistory", 1);
						if (e.Element("actions") != null)
						{
							foreach (var old in actionTable.Select("reportid = " + dr["id"]))
								old.Delete();
							actionTable.AcceptChanges();
							foreach (var a in actions)
								Put(actionTable, "id", (int)NextId(actionTable), "reportid", dr["id"], "actionid", a, "created", now);
						}
						dr["modified"] = now;
						push("DefectReportUpdates", Json.Defect(dr));
						id = Convert.ToInt64(dr["id"]);
						break;
					default:
						id = CommitMasterEntity(e, id, now);
						break;
				}
				reply.Add(new XAttribute("id", id), new XAttribute("modified", now));
			}
			catch (Exception ex)
			{
				reply.Add(new XAttribute("error", ex.Message));
			}
			return reply;
		}

		long CommitMasterEntity(XElement e, long id, DateTime now)
		{
			string name = e.Name.LocalName == "device" ? "vehicle" : e.Name.LocalName;
			if (!Lists.Any(l => l[1] == name))
				throw new InvalidOperationException("Unknown element " + e.Name.LocalName);
			XElement target;
			if (id == 0)
			{
				id = Master.Where(x => x.Name == name).Select(x => (long)x.Attribute("id")).DefaultIfEmpty(0).Max() + 1;
				Master.Add(target = new XElement(name, new XAttribute("id", id), new XAttribute("enabled", "yes")));
				// A server's rule list carries every rule's flags and ordinal, which the client reads as required.
				if (name == "rule")
					target.Add(new XAttribute("ruleflags", 0), new XAttribute("ordinal", 0));
			}
			else
				target = Master.FirstOrDefault(x => x.Name == name && (long)x.Attribute("id") == id) ?? throw new InvalidOperationException(name + " " + id + " does not exist");
			foreach (var a in e.Attributes().Where(a => a.Name != "id"))
				target.SetAttributeValue(a.Name, a.Value == "" ? null : a.Value);
			foreach (var c in e.Elements())
			{
				target.Elements(c.Name).Remove();
				target.Add(new XElement(c));
			}
			target.SetAttributeValue("modified", now);
			return id;
		}
	}
}
