using System;
using System.Xml.Linq;
using valtaZo.PAMS.DataAccess.Sync;

namespace valtaZo.PAMS.DataAccess
{
    /// <summary>
    /// Represents a truck load cycle.
    /// </summary>
    public sealed class TruckLoadCycle : ModifiableDataEntityBase
    {
        private DateTime _utcCreated = UtcMinValue;

        private string _note;
        private bool _commitNote;

        private DateTime? _utcStartTime;
        private DateTime? _utcLoadDate;
        private DateTime? _utcEndTime;

        /// <summary>
        /// Shall be set to true if this is a partial cycle upload.
        /// </summary>
        public bool IsPartialCycle { get; set; }

        /// <summary>
        /// The ID of the device this cycle belongs to.
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        /// The loader ID associated with this load cycle.
        /// </summary>
        public int? LoaderId { get; set; }

        /// <summary>
        /// The tonnage associated with this load. Can be null.
        /// </summary>
        public double? Tonnage { get; set; }

        /// <summary>
        /// The target tonnage associated with this load. Can be null.
        /// </summary>
        public double? TargetTons { get; set; }

        /// <summary>
        /// The fuel used, in litres. Can be null.
        /// </summary>
        public double? FuelUsed { get; set; }

        /// <summary>
        /// The number of loader passes. Can be null.
        /// </summary>
        public int? LoaderPasses { get; set; }

        /// <summary>
        /// The number of gear changes. Can be null.
        /// </summary>
        public int? GearChanges { get; set; }

        /// <summary>
        /// The time it took to load loader/track/s this cycle. Null if not available or not calculated.
        /// </summary>
        public TimeSpan? LoadDuration { get; set; }

        /// <summary>
        /// The time the truck was stopped and unladen. Can be null.
        /// </summary>
        public TimeSpan? StoppedEmptyTime { get; set; }

        /// <summary>
        /// The time the truck was moving forwards and unladen. Can be null.
        /// </summary>
        public TimeSpan? TravelEmptyTime { get; set; }

        /// <summary>
        /// The time the truck was stopped and laden. Can be null.
        /// </summary>
        public TimeSpan? StoppedLoadedTime { get; set; }

        /// <summary>
        /// The time the truck was moving forwards and laden. Can be null.
        /// </summary>
        public TimeSpan? TravelLoadedTime { get; set; }

        /// <summary>
        /// The time the engine was idling. Can be null
        /// </summary>
        public TimeSpan? EngineIdlingTime { get; set; }

        /// <summary>
        /// The total time the engine was on.
        /// </summary>
        public TimeSpan? EngineRunningTime { get; set; }

        /// <summary>
        /// The time the truck was stopped and on the road. Can be null. This is an extension of the valtazo legacy cycle time model.
        /// </summary>
        public TimeSpan? QueueingTime { get; set; }

        /// <summary>
        /// The time the truck spent making wide turns and slowly moving (such as near the loader or dump) at the start of the load cycle. Can be null. This is an extension of the valtazo legacy cycle time model.
        /// </summary>
        public TimeSpan? SpottingTime { get; set; }

        /// <summary>
        /// The time the truck spent making wide turns and slowly moving (such as near the loader or dump) after the first loader pass or a significant stop near the last loader pass, until the end of the load cycle. Can be null. This is an extension of the valtazo legacy cycle time model.
        /// </summary>
        public TimeSpan? RespottingTime { get; set; }

        /// <summary>
        /// The distance the truck travelled when it was empty, in kilometers.
        /// </summary>
        public double? TravelEmptyDistance { get; set; }

        /// <summary>
        /// The distance the truck travelled when it was laden, in kilometers.
        /// </summary>
        public double? TravelLoadedDistance { get; set; }

        /// <summary>
        /// The distance the truck travelled when it was on an upward slope and laden, in kilometers.
        /// </summary>
        public double? RisingLoadedDistance { get; set; }

        /// <summary>
        /// Cycle start time.
        /// </summary>
        public DateTime? UtcStartTime
        {
            get { return _utcStartTime; }
            set
            {
                if (value != null)
                {
                    if (value.Value.Kind != DateTimeKind.Utc)
                        throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                }
                _utcStartTime = value;
            }
        }

        /// <summary>
        /// Load time. Can be null.
        /// </summary>
        public DateTime? UtcLoadDate
        {
            get { return _utcLoadDate; }
            set
            {
                if (value != null)
                {
                    if (value.Value.Kind != DateTimeKind.Utc)
                        throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                }
                _utcLoadDate = value;
            }
        }

        /// <summary>
        /// Dump time. Can be null.
        /// </summary>
        public DateTime? UtcEndTime
        {
            get { return _utcEndTime; }
            set
            {
                if (value != null)
                {
                    if (value.Value.Kind != DateTimeKind.Utc)
                        throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                }
                _utcEndTime = value;
            }
        }

        /// <summary>
        /// Current material ID for this cycle.
        /// </summary>
        public int? MaterialId { get; set; }

        /// <summary>
        /// The load group ID of tags scanned between the beginning of the load site stay time and the begining of the tr_onstart stay time.
        /// This could be null.
        /// </summary>
        public int? LoadGroupId { get; set; }

        /// <summary>
        /// The load group 2 ID of tags scanned between the beginning of the dump site stay time and the beginning of the tr_stop stay time.
        /// This could be null.
        /// </summary>
        public int? LoadGroup2Id { get; set; }

        /// <summary>
        /// Cycle start position (begins the stay time at the load site). This could be null.
        /// </summary>
        public GnssPosition StartPosition { get; set; }

        /// <summary>
        /// Load position, can be null.
        /// </summary>
        public GnssPosition LoadPosition { get; set; }

        /// <summary>
        /// Dump position, can be null.
        /// </summary>
        public GnssPosition DumpPosition { get; set; }

        /// <summary>
        /// Cycle state flags.
        /// </summary>
        public TruckLoadCycleFlags Flags { get; set; }

        /// <summary>
        /// Determines whether this cycle is enabled.
        /// </summary>
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// UTC timestamp of when this entry was created server-side.
        /// </summary>
        public DateTime UtcCreated
        {
            get { return _utcCreated; }
            internal set
            {
                if (value.Kind != DateTimeKind.Utc)
                    throw new ArgumentException("DateTime kind must be Utc", nameof(value));
                _utcCreated = value;
            }
        }

        /// <summary>
        /// The ID of the recorded load cycle note. Can be null.
        /// </summary>
        public int? NoteId { get; set; }

        /// <summary>
        /// The text of the Note associated with this load cycle with the matching NoteId.
        /// </summary>
        public string Note
        {
            get => _note;
            set
            {
                if (_note != value && value != null)
                {
                    _note = value;
                    _commitNote = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the truck centre of gravity (X), a value between -100 to 100.
        /// </summary>
        public sbyte? CentreOfGravityX { get; set; }

        /// <summary>
        /// Gets or sets the truck centre of gravity (Y), a value between -100 to 100.
        /// </summary>
        public sbyte? CentreOfGravityY { get; set; }

        /// <summary>
        /// The ID of the geofence site allocated to the truck operator before commencing a haul cycle.
        /// Can be null.
        /// </summary>
        public int? PlannedSourceId { get; set; }

        /// <summary>
        /// The ID of the geofence site allocated to the truck operator before commencing a haul cycle.
        /// Can be null.
        /// </summary>
        public int? PlannedDestinationId { get; set; }

        /// <summary>
        /// Converts this instance to a Sync Element of type "loadcycle".
        /// </summary>
        public override void ToSyncXElement(SyncXElement xelm)
        {
            xelm.Name = "loadcycle";

            xelm.AddAttribute("id", Id);
            xelm.AddAttribute("truckid", DeviceId);
            xelm.AddAttribute("loaderid", LoaderId);
            xelm.AddAttribute("materialid", MaterialId);
            if (StartPosition != null && StartPosition.GeofenceId != null)
                xelm.AddAttribute("startlocid", StartPosition.GeofenceId);
            if (LoadPosition != null && LoadPosition.GeofenceId != null)
                xelm.AddAttribute("loadlocid", LoadPosition.GeofenceId);
            if (DumpPosition != null && DumpPosition.GeofenceId != null)
                xelm.AddAttribute("dumplocid", DumpPosition.GeofenceId);

            xelm.AddAttribute("tonnage", Tonnage);
            xelm.AddAttribute("targettonnage", TargetTons);
            xelm.AddAttribute("fuel", FuelUsed);
            xelm.AddAttribute("loadgroupid", LoadGroupId);
            xelm.AddAttribute("startdate", UtcStartTime);
            xelm.AddAttribute("loaddate", UtcLoadDate);
            xelm.AddAttribute("dumpdate", UtcEndTime);
            xelm.AddAttributeAsMilliseconds("stoppedemptytime", StoppedEmptyTime);
            xelm.AddAttributeAsMilliseconds("travelemptytime", TravelEmptyTime);
            xelm.AddAttribute("travelemptydistance", TravelEmptyDistance);
            xelm.AddAttributeAsMilliseconds("stoppedloadedtime", StoppedLoadedTime);
            xelm.AddAttributeAsMilliseconds("travelloadedtime", TravelLoadedTime);
            xelm.AddAttribute("travelloadeddistance", TravelLoadedDistance);
            xelm.AddAttributeAsMilliseconds("idletime", EngineIdlingTime);
            xelm.AddAttributeAsMilliseconds("queuetime", QueueingTime);
            xelm.AddAttributeAsMilliseconds("runtime", EngineRunningTime);
            xelm.AddAttribute("enabled", Enabled);

            if (LoadGroupId != null || LoadGroup2Id != null)
            {
                var tagsElement = new XElement("tags");
                SetTagInTags(tagsElement, LoadGroupId);
                SetTagInTags(tagsElement, LoadGroup2Id);
                xelm.Add(tagsElement);
            }
            
            if(_commitNote)
            {
                var notesElement = new XElement("notes");
                if (!string.IsNullOrWhiteSpace(Note))
                {
                    var noteElement = new SyncXElement();
                    noteElement.Name = "note";
                    noteElement.Add(Note);
                    notesElement.Add(noteElement);
                }
                xelm.Add(notesElement);
            }
        }

        private void SetTagInTags(XElement tagsElement, int? tagId)
        {
            if (tagId != null)
            {
                SyncXElement xelm2 = new SyncXElement();
                xelm2.Name = "tag";
                xelm2.AddAttribute("id", tagId.Value);
                tagsElement.Add(xelm2);
            }

        }
    }
}
