/*
 * Defines three message classes that read and write the protocol buffer binary format through
 * Google.Protobuf. DozerPushCycleCache and DefectReportCache each wrap a source identification
 * string, an optional query-start Timestamp and a list of entries. DefectReport is the entry type
 * for the defect cache. In each class, WriteTo and CalculateSize must agree byte for byte, and
 * reading goes through MergeFrom(CodedInputStream), which the static Parser runs on a fresh
 * instance. Fields holding their default (zero, empty string, null Timestamp) are never written,
 * so they read back as defaults, and Clone and the copy constructors deep-copy Timestamps and
 * lists.
 */
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  #region Messages
  /// <summary>
  /// Holds a batch of DozerPushCycle entries along with the string naming their source and the UTC
  /// time the query started; every method below works only on the three private fields that hold
  /// these.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  public sealed class DozerPushCycleCache : pb::IMessage<DozerPushCycleCache> {
    /// <summary>
    /// A single parser is shared by all callers; its factory hands each parse a new empty instance,
    /// which MergeFrom(CodedInputStream) then fills from the input.
    /// </summary>
    private static readonly pb::MessageParser<DozerPushCycleCache> _parser = new pb::MessageParser<DozerPushCycleCache>(() => new DozerPushCycleCache());

    /// <summary>Field number for the "SourceIdentificationString" field.</summary>
    public const int SourceIdentificationStringFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string and the setter refuses null, so the Length checks in WriteTo,
    /// CalculateSize, GetHashCode and MergeFrom never meet a null string.
    /// </summary>
    private string sourceIdentificationString_ = "";

    /// <summary>Field number for the "UtcQueryStart" field.</summary>
    public const int UtcQueryStartFieldNumber = 4;

    /// <summary>Field number for the "Content" field.</summary>
    public const int ContentFieldNumber = 5;
    /// <summary>
    /// The codec frames each DozerPushCycle under tag 42, which is (5 &lt;&lt; 3) | 2: field 5,
    /// length-delimited; MergeFrom(CodedInputStream) must see the same tag to route entries back
    /// into the list.
    /// </summary>
    private static readonly pb::FieldCodec<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DozerPushCycle> _repeated_content_codec
        = pb::FieldCodec.ForMessage(42, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DozerPushCycle.Parser);
    /// <summary>
    /// Readonly and exposed only through a getter, so callers change the list in place; only the
    /// copy constructor assigns a different list, and it does so before anyone else can see the
    /// instance.
    /// </summary>
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DozerPushCycle> content_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DozerPushCycle>();

    public static pb::MessageParser<DozerPushCycleCache> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Picks this type from the MessageTypes list of the file descriptor in MessagesReflection by
      // position, so the index has to match this message's place in that list.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[33]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DozerPushCycleCache() {
    }

    /// <summary>
    /// Makes a deep copy: the string can be shared because strings are immutable, the Timestamp is
    /// cloned when present, and the list goes through RepeatedField.Clone, so edits to the copy do
    /// not change this instance's fields.
    /// </summary>
    public DozerPushCycleCache(DozerPushCycleCache other) : this() {
      sourceIdentificationString_ = other.sourceIdentificationString_;
      // A null Timestamp stays null, so the field stays unset in the copy and is not replaced by
      // an empty Timestamp that WriteTo would then emit.
      UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
      content_ = other.content_.Clone();
    }

    public DozerPushCycleCache Clone() {
      return new DozerPushCycleCache(this);
    }

    public string SourceIdentificationString {
      get { return sourceIdentificationString_; }
      set {
        sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// Unlike the string setter, this one accepts null, and null means unset; WriteTo,
    /// CalculateSize and GetHashCode all skip the field when it is null.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcQueryStart {
      get { return utcQueryStart_; }
      set {
        utcQueryStart_ = value;
      }
    }
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcQueryStart_;

    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DozerPushCycle> Content {
      get { return content_; }
    }

    public override bool Equals(object other) {
      return Equals(other as DozerPushCycleCache);
    }

    /// <summary>
    /// Compares field by field. object.Equals is used for the Timestamp so that two nulls count as
    /// equal. RepeatedField equality compares entries pairwise in order, so the same entries in a
    /// different order are not equal.
    /// </summary>
    public bool Equals(DozerPushCycleCache other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (SourceIdentificationString != other.SourceIdentificationString) return false;
      if (!object.Equals(UtcQueryStart, other.UtcQueryStart)) return false;
      if(!content_.Equals(other.content_)) return false;
      return true;
    }

    /// <summary>
    /// XORs the hashes of non-default fields onto a seed of 1, skipping the same defaults that
    /// Equals treats as equal. Equal instances therefore always hash alike, and an instance with no
    /// string, no Timestamp and an empty list hashes to 1 XOR the empty list's hash.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (SourceIdentificationString.Length != 0) hash ^= SourceIdentificationString.GetHashCode();
      if (utcQueryStart_ != null) hash ^= UtcQueryStart.GetHashCode();
      hash ^= content_.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in field-number order, each as a tag byte then its value. Tag 10 is (1
    /// &lt;&lt; 3) | 2 and tag 34 is (4 &lt;&lt; 3) | 2, both length-delimited. Fields at their
    /// default are left out, so a fresh instance writes zero bytes.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (SourceIdentificationString.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(UtcQueryStart);
      }
      // Writes every entry under tag 42 with its own length prefix, one after another; an empty
      // list adds nothing.
      content_.WriteTo(output, _repeated_content_codec);
    }

    /// <summary>
    /// Must mirror WriteTo exactly, because the output stream relies on these sizes. Each present
    /// field costs one tag byte plus its value with the length prefix. For example, a
    /// five-character ASCII source string adds 1 + 1 + 5 = 7 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (SourceIdentificationString.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcQueryStart);
      }
      size += content_.CalculateSize(_repeated_content_codec);
      return size;
    }

    /// <summary>
    /// Merges another instance into this one. A non-empty string replaces ours, a present Timestamp
    /// is merged into ours (created first if we have none), and the other list's entries are
    /// appended. A null argument leaves this instance unchanged.
    /// </summary>
    public void MergeFrom(DozerPushCycleCache other) {
      if (other == null) {
        return;
      }
      if (other.SourceIdentificationString.Length != 0) {
        SourceIdentificationString = other.SourceIdentificationString;
      }
      if (other.utcQueryStart_ != null) {
        if (utcQueryStart_ == null) {
          utcQueryStart_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        // Merging into our own Timestamp object, instead of assigning the other's, keeps the two
        // instances from sharing one mutable Timestamp.
        UtcQueryStart.MergeFrom(other.UtcQueryStart);
      }
      // Entries are appended and never deduplicated, so merging the same cache twice doubles the
      // list.
      content_.Add(other.content_);
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of input. When a field repeats, the last
    /// string wins, Timestamps merge into one object and list entries accumulate, which is why this
    /// method adds to existing state and does not clear it first.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag not listed below, whether another field number or an unexpected wire type,
            // is skipped and dropped, so it is lost on a read-then-write round trip.
            input.SkipLastField();
            break;
          case 10: {
            SourceIdentificationString = input.ReadString();
            break;
          }
          case 34: {
            // ReadMessage fills an existing object, so the Timestamp must exist before the call; a
            // second tag 34 then merges into the same object.
            if (utcQueryStart_ == null) {
              utcQueryStart_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcQueryStart_);
            break;
          }
          case 42: {
            // Each occurrence of tag 42 carries one entry; AddEntriesFrom parses it and appends it
            // to the list.
            content_.AddEntriesFrom(input, _repeated_content_codec);
            break;
          }
        }
      }
    }

  }
  /// <summary>
  /// One defect report with twelve fields numbered 1 to 12: four integers (including Status), five
  /// optional UTC Timestamps and three strings. Instances are the entries of
  /// DefectReportCache.Content, and they follow the same default-omitting wire rules as the cache
  /// classes.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  public sealed class DefectReport : pb::IMessage<DefectReport> {
    private static readonly pb::MessageParser<DefectReport> _parser = new pb::MessageParser<DefectReport>(() => new DefectReport());

    /// <summary>Field number for the "Id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Field 1 is a 64-bit integer, while DeviceId, VehicleDefectId and Status are 32-bit. For all
    /// four, zero is the default and is never written.
    /// </summary>
    private long id_;

    /// <summary>Field number for the "DeviceId" field.</summary>
    public const int DeviceIdFieldNumber = 2;
    private int deviceId_;

    /// <summary>Field number for the "VehicleDefectId" field.</summary>
    public const int VehicleDefectIdFieldNumber = 3;
    private int vehicleDefectId_;

    /// <summary>Field number for the "Status" field.</summary>
    public const int StatusFieldNumber = 4;
    /// <summary>
    /// Stored as a plain int; the code gives no meaning to any value except zero, which is treated
    /// as unset and omitted from output.
    /// </summary>
    private int status_;

    /// <summary>Field number for the "UtcRepairedByDate" field.</summary>
    public const int UtcRepairedByDateFieldNumber = 5;
    /// <summary>
    /// Each of the five Timestamp fields is null until it is set or read. Null means absent, which
    /// differs from a Timestamp at the Unix epoch: that Timestamp is an object and would still be
    /// written.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcRepairedByDate_;

    /// <summary>Field number for the "UtcRepairETADate" field.</summary>
    public const int UtcRepairETADateFieldNumber = 6;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcRepairETADate_;

    /// <summary>Field number for the "UtcLastModifiedDate" field.</summary>
    public const int UtcLastModifiedDateFieldNumber = 7;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModifiedDate_;

    /// <summary>Field number for the "UtcExpiryDate" field.</summary>
    public const int UtcExpiryDateFieldNumber = 8;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcExpiryDate_;

    /// <summary>Field number for the "UtcStatusUpdatedDate" field.</summary>
    public const int UtcStatusUpdatedDateFieldNumber = 9;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcStatusUpdatedDate_;

    /// <summary>Field number for the "AssignedTo" field.</summary>
    public const int AssignedToFieldNumber = 10;
    /// <summary>
    /// The three string fields start empty and their setters refuse null, so an empty string is how
    /// a caller clears one.
    /// </summary>
    private string assignedTo_ = "";

    /// <summary>Field number for the "WorkOrder" field.</summary>
    public const int WorkOrderFieldNumber = 11;
    private string workOrder_ = "";

    /// <summary>Field number for the "Notes" field.</summary>
    public const int NotesFieldNumber = 12;
    private string notes_ = "";

    public static pb::MessageParser<DefectReport> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[34]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DefectReport() {
    }

    /// <summary>
    /// Copies the numbers and strings directly and clones each Timestamp that is present, so the
    /// copy and the source never share a mutable Timestamp.
    /// </summary>
    public DefectReport(DefectReport other) : this() {
      id_ = other.id_;
      deviceId_ = other.deviceId_;
      vehicleDefectId_ = other.vehicleDefectId_;
      status_ = other.status_;
      UtcRepairedByDate = other.utcRepairedByDate_ != null ? other.UtcRepairedByDate.Clone() : null;
      UtcRepairETADate = other.utcRepairETADate_ != null ? other.UtcRepairETADate.Clone() : null;
      UtcLastModifiedDate = other.utcLastModifiedDate_ != null ? other.UtcLastModifiedDate.Clone() : null;
      UtcExpiryDate = other.utcExpiryDate_ != null ? other.UtcExpiryDate.Clone() : null;
      UtcStatusUpdatedDate = other.utcStatusUpdatedDate_ != null ? other.UtcStatusUpdatedDate.Clone() : null;
      assignedTo_ = other.assignedTo_;
      workOrder_ = other.workOrder_;
      notes_ = other.notes_;
    }

    public DefectReport Clone() {
      return new DefectReport(this);
    }

    /// <summary>
    /// The numeric setters accept any value, but because zero is never written, a report with Id 0
    /// reads back the same as one that never had an Id set.
    /// </summary>
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    public int DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    public int VehicleDefectId {
      get { return vehicleDefectId_; }
      set {
        vehicleDefectId_ = value;
      }
    }

    public int Status {
      get { return status_; }
      set {
        status_ = value;
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcRepairedByDate {
      get { return utcRepairedByDate_; }
      set {
        utcRepairedByDate_ = value;
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcRepairETADate {
      get { return utcRepairETADate_; }
      set {
        utcRepairETADate_ = value;
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModifiedDate {
      get { return utcLastModifiedDate_; }
      set {
        utcLastModifiedDate_ = value;
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcExpiryDate {
      get { return utcExpiryDate_; }
      set {
        utcExpiryDate_ = value;
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcStatusUpdatedDate {
      get { return utcStatusUpdatedDate_; }
      set {
        utcStatusUpdatedDate_ = value;
      }
    }

    /// <summary>
    /// Preconditions.CheckNotNull throws ArgumentNullException on null; the same guard is on
    /// WorkOrder and Notes.
    /// </summary>
    public string AssignedTo {
      get { return assignedTo_; }
      set {
        assignedTo_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    public string WorkOrder {
      get { return workOrder_; }
      set {
        workOrder_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    public string Notes {
      get { return notes_; }
      set {
        notes_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    public override bool Equals(object other) {
      return Equals(other as DefectReport);
    }

    /// <summary>
    /// Checks the scalars first, then the Timestamps with object.Equals so that two nulls match,
    /// then the strings by ordinal value. The first mismatch returns false.
    /// </summary>
    public bool Equals(DefectReport other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      if (DeviceId != other.DeviceId) return false;
      if (VehicleDefectId != other.VehicleDefectId) return false;
      if (Status != other.Status) return false;
      if (!object.Equals(UtcRepairedByDate, other.UtcRepairedByDate)) return false;
      if (!object.Equals(UtcRepairETADate, other.UtcRepairETADate)) return false;
      if (!object.Equals(UtcLastModifiedDate, other.UtcLastModifiedDate)) return false;
      if (!object.Equals(UtcExpiryDate, other.UtcExpiryDate)) return false;
      if (!object.Equals(UtcStatusUpdatedDate, other.UtcStatusUpdatedDate)) return false;
      if (AssignedTo != other.AssignedTo) return false;
      if (WorkOrder != other.WorkOrder) return false;
      if (Notes != other.Notes) return false;
      return true;
    }

    /// <summary>
    /// Skips every default value, just as WriteTo does, so two reports that compare equal always
    /// produce the same hash.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (VehicleDefectId != 0) hash ^= VehicleDefectId.GetHashCode();
      if (Status != 0) hash ^= Status.GetHashCode();
      if (utcRepairedByDate_ != null) hash ^= UtcRepairedByDate.GetHashCode();
      if (utcRepairETADate_ != null) hash ^= UtcRepairETADate.GetHashCode();
      if (utcLastModifiedDate_ != null) hash ^= UtcLastModifiedDate.GetHashCode();
      if (utcExpiryDate_ != null) hash ^= UtcExpiryDate.GetHashCode();
      if (utcStatusUpdatedDate_ != null) hash ^= UtcStatusUpdatedDate.GetHashCode();
      if (AssignedTo.Length != 0) hash ^= AssignedTo.GetHashCode();
      if (WorkOrder.Length != 0) hash ^= WorkOrder.GetHashCode();
      if (Notes.Length != 0) hash ^= Notes.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Tags 8, 16, 24 and 32 are fields 1 to 4 shifted left by 3 with wire type 0 (varint). Tags 42
    /// to 98 step by 8 for fields 5 to 12 with wire type 2 (length-delimited). For example, 74 = (9
    /// &lt;&lt; 3) | 2 for UtcStatusUpdatedDate.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(Id);
      }
      if (DeviceId != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(DeviceId);
      }
      if (VehicleDefectId != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(VehicleDefectId);
      }
      if (Status != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(Status);
      }
      if (utcRepairedByDate_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(UtcRepairedByDate);
      }
      if (utcRepairETADate_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(UtcRepairETADate);
      }
      if (utcLastModifiedDate_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(UtcLastModifiedDate);
      }
      if (utcExpiryDate_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(UtcExpiryDate);
      }
      if (utcStatusUpdatedDate_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(UtcStatusUpdatedDate);
      }
      if (AssignedTo.Length != 0) {
        output.WriteRawTag(82);
        output.WriteString(AssignedTo);
      }
      if (WorkOrder.Length != 0) {
        output.WriteRawTag(90);
        output.WriteString(WorkOrder);
      }
      if (Notes.Length != 0) {
        output.WriteRawTag(98);
        output.WriteString(Notes);
      }
    }

    /// <summary>
    /// Adds one tag byte per present field plus the encoded value; for example, Id 300 takes a
    /// two-byte varint, so it contributes 3 bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (DeviceId != 0) {
        // A negative int32 is sign-extended to a ten-byte varint, so a negative DeviceId costs 11
        // bytes in total, and WriteInt32 emits the same count.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (VehicleDefectId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(VehicleDefectId);
      }
      if (Status != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Status);
      }
      if (utcRepairedByDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcRepairedByDate);
      }
      if (utcRepairETADate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcRepairETADate);
      }
      if (utcLastModifiedDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModifiedDate);
      }
      if (utcExpiryDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcExpiryDate);
      }
      if (utcStatusUpdatedDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcStatusUpdatedDate);
      }
      if (AssignedTo.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(AssignedTo);
      }
      if (WorkOrder.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(WorkOrder);
      }
      if (Notes.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Notes);
      }
      return size;
    }

    /// <summary>
    /// Values from other overwrite ours only when they are non-default. A zero or empty value in
    /// other never clears ours, so a merge cannot reset Status to 0 or blank out Notes.
    /// </summary>
    public void MergeFrom(DefectReport other) {
      if (other == null) {
        return;
      }
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      if (other.VehicleDefectId != 0) {
        VehicleDefectId = other.VehicleDefectId;
      }
      if (other.Status != 0) {
        Status = other.Status;
      }
      if (other.utcRepairedByDate_ != null) {
        if (utcRepairedByDate_ == null) {
          utcRepairedByDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        // The Timestamp is merged field by field into our own object, which is created first if we
        // had none, so this report never holds a reference to other's Timestamp.
        UtcRepairedByDate.MergeFrom(other.UtcRepairedByDate);
      }
      if (other.utcRepairETADate_ != null) {
        if (utcRepairETADate_ == null) {
          utcRepairETADate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcRepairETADate.MergeFrom(other.UtcRepairETADate);
      }
      if (other.utcLastModifiedDate_ != null) {
        if (utcLastModifiedDate_ == null) {
          utcLastModifiedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLastModifiedDate.MergeFrom(other.UtcLastModifiedDate);
      }
      if (other.utcExpiryDate_ != null) {
        if (utcExpiryDate_ == null) {
          utcExpiryDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcExpiryDate.MergeFrom(other.UtcExpiryDate);
      }
      if (other.utcStatusUpdatedDate_ != null) {
        if (utcStatusUpdatedDate_ == null) {
          utcStatusUpdatedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcStatusUpdatedDate.MergeFrom(other.UtcStatusUpdatedDate);
      }
      if (other.AssignedTo.Length != 0) {
        AssignedTo = other.AssignedTo;
      }
      if (other.WorkOrder.Length != 0) {
        WorkOrder = other.WorkOrder;
      }
      if (other.Notes.Length != 0) {
        Notes = other.Notes;
      }
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0. A repeated scalar or string takes the last value read,
    /// while a repeated Timestamp tag merges into the object already held.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are skipped and dropped, so a field this class does not list is lost if
            // the report is read and written again.
            input.SkipLastField();
            break;
          case 8: {
            Id = input.ReadInt64();
            break;
          }
          case 16: {
            DeviceId = input.ReadInt32();
            break;
          }
          case 24: {
            VehicleDefectId = input.ReadInt32();
            break;
          }
          case 32: {
            Status = input.ReadInt32();
            break;
          }
          case 42: {
            // The Timestamp is created before ReadMessage, because ReadMessage fills an existing
            // object and needs one to be present.
            if (utcRepairedByDate_ == null) {
              utcRepairedByDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcRepairedByDate_);
            break;
          }
          case 50: {
            if (utcRepairETADate_ == null) {
              utcRepairETADate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcRepairETADate_);
            break;
          }
          case 58: {
            if (utcLastModifiedDate_ == null) {
              utcLastModifiedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModifiedDate_);
            break;
          }
          case 66: {
            if (utcExpiryDate_ == null) {
              utcExpiryDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcExpiryDate_);
            break;
          }
          case 74: {
            if (utcStatusUpdatedDate_ == null) {
              utcStatusUpdatedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcStatusUpdatedDate_);
            break;
          }
          case 82: {
            AssignedTo = input.ReadString();
            break;
          }
          case 90: {
            WorkOrder = input.ReadString();
            break;
          }
          case 98: {
            Notes = input.ReadString();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Holds DefectReport entries with the same source string, query-start Timestamp and appended
  /// list as DozerPushCycleCache. Its field numbers and tags match that class, so the two differ on
  /// the wire only in the type of their entries.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  public sealed class DefectReportCache : pb::IMessage<DefectReportCache> {
    private static readonly pb::MessageParser<DefectReportCache> _parser = new pb::MessageParser<DefectReportCache>(() => new DefectReportCache());

    /// <summary>Field number for the "SourceIdentificationString" field.</summary>
    public const int SourceIdentificationStringFieldNumber = 1;
    private string sourceIdentificationString_ = "";

    /// <summary>Field number for the "UtcQueryStart" field.</summary>
    public const int UtcQueryStartFieldNumber = 4;

    /// <summary>Field number for the "Content" field.</summary>
    public const int ContentFieldNumber = 5;
    /// <summary>
    /// Frames each DefectReport under tag 42, (5 &lt;&lt; 3) | 2, the same tag that
    /// MergeFrom(CodedInputStream) routes into the list.
    /// </summary>
    private static readonly pb::FieldCodec<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DefectReport> _repeated_content_codec
        = pb::FieldCodec.ForMessage(42, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DefectReport.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DefectReport> content_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DefectReport>();

    public static pb::MessageParser<DefectReportCache> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Looks this type up by its position in MessagesReflection's MessageTypes list, so the index
      // must stay aligned with that list.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[35]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DefectReportCache() {
    }

    /// <summary>
    /// Clones the Timestamp when present and the list through RepeatedField.Clone, so the copy can
    /// be edited without changing the source's fields.
    /// </summary>
    public DefectReportCache(DefectReportCache other) : this() {
      sourceIdentificationString_ = other.sourceIdentificationString_;
      UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
      content_ = other.content_.Clone();
    }

    public DefectReportCache Clone() {
      return new DefectReportCache(this);
    }

    public string SourceIdentificationString {
      get { return sourceIdentificationString_; }
      set {
        sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcQueryStart {
      get { return utcQueryStart_; }
      set {
        utcQueryStart_ = value;
      }
    }
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcQueryStart_;

    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DefectReport> Content {
      get { return content_; }
    }

    public override bool Equals(object other) {
      return Equals(other as DefectReportCache);
    }

    /// <summary>
    /// The Timestamp is compared with object.Equals so nulls match, and the lists are compared
    /// entry by entry in order, using DefectReport equality.
    /// </summary>
    public bool Equals(DefectReportCache other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (SourceIdentificationString != other.SourceIdentificationString) return false;
      if (!object.Equals(UtcQueryStart, other.UtcQueryStart)) return false;
      if(!content_.Equals(other.content_)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (SourceIdentificationString.Length != 0) hash ^= SourceIdentificationString.GetHashCode();
      if (utcQueryStart_ != null) hash ^= UtcQueryStart.GetHashCode();
      hash ^= content_.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes the string under tag 10, the Timestamp under 34 and each entry under 42, skipping
    /// defaults, so an empty cache writes nothing.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (SourceIdentificationString.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(UtcQueryStart);
      }
      content_.WriteTo(output, _repeated_content_codec);
    }

    /// <summary>
    /// Mirrors WriteTo: one tag byte plus a length-prefixed value for each present field, plus
    /// every entry framed by the codec.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (SourceIdentificationString.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcQueryStart);
      }
      size += content_.CalculateSize(_repeated_content_codec);
      return size;
    }

    /// <summary>
    /// A non-empty string replaces ours, a present Timestamp merges into ours, and a null argument
    /// changes nothing.
    /// </summary>
    public void MergeFrom(DefectReportCache other) {
      if (other == null) {
        return;
      }
      if (other.SourceIdentificationString.Length != 0) {
        SourceIdentificationString = other.SourceIdentificationString;
      }
      if (other.utcQueryStart_ != null) {
        if (utcQueryStart_ == null) {
          utcQueryStart_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcQueryStart.MergeFrom(other.UtcQueryStart);
      }
      // Other's reports are appended after ours without any check for duplicates, so the same
      // report can appear twice.
      content_.Add(other.content_);
    }

    /// <summary>
    /// Loops until ReadTag returns 0, and adds to the existing state and does not clear it first,
    /// so parsing into a filled instance combines both.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            SourceIdentificationString = input.ReadString();
            break;
          }
          case 34: {
            if (utcQueryStart_ == null) {
              utcQueryStart_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcQueryStart_);
            break;
          }
          // Each tag 42 carries one length-prefixed DefectReport, which is parsed and appended.
          case 42: {
            content_.AddEntriesFrom(input, _repeated_content_codec);
            break;
          }
        }
      }
    }

  }

  #endregion
}

#endregion Designer generated code
