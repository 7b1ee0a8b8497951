/*
 * Holds one rule's settings as a protocol buffer message and moves them to and from the binary
 * wire format. It has plain scalar fields, where zero, false or an empty string means "not sent",
 * and nullable fields sent as wrapped values, where null means absent and zero is still a real
 * value. Data comes in through MergeFrom(CodedInputStream), which Parser drives on a fresh
 * instance, or through MergeFrom(Rule) and the copy constructor. Data goes out through WriteTo.
 * CalculateSize must report exactly the bytes WriteTo writes, so the two must change together. The
 * static codecs at the end hold the tags that the write, size and read paths share for the
 * nullable fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  #region Messages
  /// <summary>
  /// Sealed message type implementing IMessage&lt;Rule&gt;; the DebuggerNonUserCode attribute on
  /// every member makes the debugger step over this code.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Rule : pb::IMessage<Rule> {
    /// <summary>
    /// One parser shared by all callers; its factory makes an empty Rule each time, so every parsed
    /// Rule starts from defaults (zeros, empty strings, a null timestamp and null nullable fields)
    /// before input is merged in.
    /// </summary>
    private static readonly pb::MessageParser<Rule> _parser = new pb::MessageParser<Rule>(() => new Rule());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<Rule> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Returns the entry at index 21 of MessagesReflection.Descriptor's message list;
      // reflection-based code, including ToString's JSON output, takes field names from whatever
      // descriptor sits at that index.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[21]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // Explicit IMessage implementation that forwards to the static property, so callers holding
      // the interface get the same descriptor.
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every field at its declared default: numbers 0, flags false, strings empty, and the
    /// Timestamp and all nullable fields null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Rule() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Rule(Rule other) : this() {
      id_ = other.id_;
      // A null timestamp stays null rather than becoming an empty Timestamp, so Equals, WriteTo
      // and CalculateSize treat the copy exactly like the source.
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
      isEnabled_ = other.isEnabled_;
      Name = other.name_;
      Code = other.code_;
      RuleType = other.RuleType;
      InvertFlags = other.InvertFlags;
      ordinal_ = other.ordinal_;
      DeviceTypeId1 = other.DeviceTypeId1;
      DeviceId1 = other.DeviceId1;
      DeviceTypeId2 = other.DeviceTypeId2;
      DeviceId2 = other.DeviceId2;
      StartTime = other.StartTime;
      EndTime = other.EndTime;
      GeofenceId = other.GeofenceId;
      OperatorId = other.OperatorId;
      ActivityId = other.ActivityId;
      DelayCodeId = other.DelayCodeId;
      MaterialId = other.MaterialId;
      Value1 = other.Value1;
      Value2 = other.Value2;
      Value3 = other.Value3;
      Value4 = other.Value4;
      ActivePeriod = other.ActivePeriod;
      InactivePeriod = other.InactivePeriod;
      IValue1 = other.IValue1;
      IValue2 = other.IValue2;
      IValue3 = other.IValue3;
      IValue4 = other.IValue4;
      ruleFlags_ = other.ruleFlags_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Rule Clone() {
      // Same deep copy as the copy constructor; changing the clone's timestamp never reaches this
      // instance.
      return new Rule(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Int64 field 1, written only when non-zero, so an Id of 0 is left off the wire and reads back
    /// as 0.
    /// </summary>
    private long id_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    /// <summary>Field number for the "utc_last_modified" field.</summary>
    public const int UtcLastModifiedFieldNumber = 2;
    /// <summary>
    /// Message field 2; null means absent. An empty but non-null Timestamp is still written as tag
    /// 18 plus a zero length, so null and empty differ both on the wire and in Equals.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    /// <summary>Field number for the "is_enabled" field.</summary>
    public const int IsEnabledFieldNumber = 3;
    /// <summary>
    /// False is the default and is never written; reading input without field 3 leaves it false.
    /// </summary>
    private bool isEnabled_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 4;
    /// <summary>
    /// Starts as an empty string, so the Length checks in GetHashCode, WriteTo, CalculateSize and
    /// MergeFrom never see null.
    /// </summary>
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Name {
      get { return name_; }
      set {
        // CheckNotNull throws ArgumentNullException on null; assign an empty string to clear the
        // name, which also drops it from the wire.
        name_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "code" field.</summary>
    public const int CodeFieldNumber = 5;
    private string code_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Code {
      get { return code_; }
      set {
        code_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "rule_type" field.</summary>
    public const int RuleTypeFieldNumber = 6;
    /// <summary>
    /// Plain int32 with no range check; a negative value is sign-extended to a 10-byte varint when
    /// written.
    /// </summary>
    private int ruleType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int RuleType {
      get { return ruleType_; }
      set {
        ruleType_ = value;
      }
    }

    /// <summary>Field number for the "invert_flags" field.</summary>
    public const int InvertFlagsFieldNumber = 7;
    /// <summary>
    /// Unsigned 64-bit field 7 written as a uint64 varint, so all 64 bits survive a round trip.
    /// </summary>
    private ulong invertFlags_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ulong InvertFlags {
      get { return invertFlags_; }
      set {
        invertFlags_ = value;
      }
    }

    /// <summary>Field number for the "ordinal" field.</summary>
    public const int OrdinalFieldNumber = 8;
    /// <summary>
    /// Int32 field 8, handled like RuleType: written only when non-zero.
    /// </summary>
    private int ordinal_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int Ordinal {
      get { return ordinal_; }
      set {
        ordinal_ = value;
      }
    }

    /// <summary>Field number for the "DeviceTypeId1" field.</summary>
    public const int DeviceTypeId1FieldNumber = 9;
    /// <summary>
    /// First of the nullable fields. Null omits the field; any value, including 0, is written as a
    /// length-delimited wrapper through its codec. For example, DeviceTypeId1 = 0 writes tag 74 and
    /// a wrapper, while null writes nothing, so 0 survives a round trip as 0 rather than as absent.
    /// </summary>
    private int? deviceTypeId1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? DeviceTypeId1 {
      get { return deviceTypeId1_; }
      set {
        deviceTypeId1_ = value;
      }
    }

    /// <summary>Field number for the "DeviceId1" field.</summary>
    public const int DeviceId1FieldNumber = 10;
    private int? deviceId1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? DeviceId1 {
      get { return deviceId1_; }
      set {
        deviceId1_ = value;
      }
    }

    /// <summary>Field number for the "DeviceTypeId2" field.</summary>
    public const int DeviceTypeId2FieldNumber = 11;
    private int? deviceTypeId2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? DeviceTypeId2 {
      get { return deviceTypeId2_; }
      set {
        deviceTypeId2_ = value;
      }
    }

    /// <summary>Field number for the "DeviceId2" field.</summary>
    public const int DeviceId2FieldNumber = 12;
    private int? deviceId2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? DeviceId2 {
      get { return deviceId2_; }
      set {
        deviceId2_ = value;
      }
    }

    /// <summary>Field number for the "StartTime" field.</summary>
    public const int StartTimeFieldNumber = 13;
    /// <summary>
    /// StartTime and EndTime are separate nullable ints; this class does not relate one to the
    /// other and stores any pair exactly as given.
    /// </summary>
    private int? startTime_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? StartTime {
      get { return startTime_; }
      set {
        startTime_ = value;
      }
    }

    /// <summary>Field number for the "EndTime" field.</summary>
    public const int EndTimeFieldNumber = 14;
    private int? endTime_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? EndTime {
      get { return endTime_; }
      set {
        endTime_ = value;
      }
    }

    /// <summary>Field number for the "geofence_id" field.</summary>
    public const int GeofenceIdFieldNumber = 15;
    private int? geofenceId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? GeofenceId {
      get { return geofenceId_; }
      set {
        geofenceId_ = value;
      }
    }

    /// <summary>Field number for the "operator_id" field.</summary>
    public const int OperatorIdFieldNumber = 16;
    private int? operatorId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? OperatorId {
      get { return operatorId_; }
      set {
        operatorId_ = value;
      }
    }

    /// <summary>Field number for the "activity_id" field.</summary>
    public const int ActivityIdFieldNumber = 17;
    private int? activityId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? ActivityId {
      get { return activityId_; }
      set {
        activityId_ = value;
      }
    }

    /// <summary>Field number for the "DelayCodeId" field.</summary>
    public const int DelayCodeIdFieldNumber = 18;
    private int? delayCodeId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? DelayCodeId {
      get { return delayCodeId_; }
      set {
        delayCodeId_ = value;
      }
    }

    /// <summary>Field number for the "material_id" field.</summary>
    public const int MaterialIdFieldNumber = 19;
    private int? materialId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? MaterialId {
      get { return materialId_; }
      set {
        materialId_ = value;
      }
    }

    /// <summary>Field number for the "value1" field.</summary>
    public const int Value1FieldNumber = 20;
    /// <summary>
    /// Value1 to Value4 are nullable doubles carried in wrappers by the double codecs, so 0.0 stays
    /// distinct from absent, just as 0 does for the int fields.
    /// </summary>
    private double? value1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public double? Value1 {
      get { return value1_; }
      set {
        value1_ = value;
      }
    }

    /// <summary>Field number for the "value2" field.</summary>
    public const int Value2FieldNumber = 21;
    private double? value2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public double? Value2 {
      get { return value2_; }
      set {
        value2_ = value;
      }
    }

    /// <summary>Field number for the "value3" field.</summary>
    public const int Value3FieldNumber = 22;
    private double? value3_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public double? Value3 {
      get { return value3_; }
      set {
        value3_ = value;
      }
    }

    /// <summary>Field number for the "value4" field.</summary>
    public const int Value4FieldNumber = 23;
    private double? value4_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public double? Value4 {
      get { return value4_; }
      set {
        value4_ = value;
      }
    }

    /// <summary>Field number for the "active_period" field.</summary>
    public const int ActivePeriodFieldNumber = 24;
    /// <summary>
    /// ActivePeriod and InactivePeriod are independent nullable ints; neither is checked against
    /// the other.
    /// </summary>
    private int? activePeriod_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? ActivePeriod {
      get { return activePeriod_; }
      set {
        activePeriod_ = value;
      }
    }

    /// <summary>Field number for the "inactive_period" field.</summary>
    public const int InactivePeriodFieldNumber = 25;
    private int? inactivePeriod_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? InactivePeriod {
      get { return inactivePeriod_; }
      set {
        inactivePeriod_ = value;
      }
    }

    /// <summary>Field number for the "IValue1" field.</summary>
    public const int IValue1FieldNumber = 26;
    /// <summary>
    /// IValue1 to IValue4 are separate nullable ints; setting one has no effect on the Value field
    /// with the same digit.
    /// </summary>
    private int? iValue1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? IValue1 {
      get { return iValue1_; }
      set {
        iValue1_ = value;
      }
    }

    /// <summary>Field number for the "IValue2" field.</summary>
    public const int IValue2FieldNumber = 27;
    private int? iValue2_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? IValue2 {
      get { return iValue2_; }
      set {
        iValue2_ = value;
      }
    }

    /// <summary>Field number for the "IValue3" field.</summary>
    public const int IValue3FieldNumber = 28;
    private int? iValue3_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? IValue3 {
      get { return iValue3_; }
      set {
        iValue3_ = value;
      }
    }

    /// <summary>Field number for the "IValue4" field.</summary>
    public const int IValue4FieldNumber = 29;
    private int? iValue4_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int? IValue4 {
      get { return iValue4_; }
      set {
        iValue4_ = value;
      }
    }

    /// <summary>Field number for the "rule_flags" field.</summary>
    public const int RuleFlagsFieldNumber = 30;
    /// <summary>
    /// Field 30 is unsigned 32-bit. Its number is above 15, so its tag takes two bytes, which
    /// WriteTo writes as a pair and CalculateSize counts as 2.
    /// </summary>
    private uint ruleFlags_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public uint RuleFlags {
      get { return ruleFlags_; }
      set {
        ruleFlags_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      // The as cast gives null for any object that is not a Rule, and Equals(Rule) maps null to
      // false.
      return Equals(other as Rule);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(Rule other) {
      // A null argument is never equal; the reference check that follows skips the field-by-field
      // comparison for the same instance.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      // object.Equals treats two null timestamps as equal and one null as unequal before it calls
      // Timestamp.Equals.
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      if (IsEnabled != other.IsEnabled) return false;
      // String inequality here compares characters ordinally, so case and culture are not ignored.
      if (Name != other.Name) return false;
      if (Code != other.Code) return false;
      if (RuleType != other.RuleType) return false;
      if (InvertFlags != other.InvertFlags) return false;
      if (Ordinal != other.Ordinal) return false;
      // Lifted comparison on int?: null equals null, but null differs from 0. For example,
      // DeviceTypeId1 null against 0 returns false, matching the wire, where only 0 is sent.
      if (DeviceTypeId1 != other.DeviceTypeId1) return false;
      if (DeviceId1 != other.DeviceId1) return false;
      if (DeviceTypeId2 != other.DeviceTypeId2) return false;
      if (DeviceId2 != other.DeviceId2) return false;
      if (StartTime != other.StartTime) return false;
      if (EndTime != other.EndTime) return false;
      if (GeofenceId != other.GeofenceId) return false;
      if (OperatorId != other.OperatorId) return false;
      if (ActivityId != other.ActivityId) return false;
      if (DelayCodeId != other.DelayCodeId) return false;
      if (MaterialId != other.MaterialId) return false;
      // Lifted double comparison: null equals null and null differs from 0.0.
      if (Value1 != other.Value1) return false;
      if (Value2 != other.Value2) return false;
      if (Value3 != other.Value3) return false;
      if (Value4 != other.Value4) return false;
      if (ActivePeriod != other.ActivePeriod) return false;
      if (InactivePeriod != other.InactivePeriod) return false;
      if (IValue1 != other.IValue1) return false;
      if (IValue2 != other.IValue2) return false;
      if (IValue3 != other.IValue3) return false;
      if (IValue4 != other.IValue4) return false;
      if (RuleFlags != other.RuleFlags) return false;
      // Reached only when all 30 fields match.
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each field that is not at its default. Defaults add
      // nothing, and equal messages hash alike. Worked example: a Rule with only Id = 5 gives 1 ^
      // 5 = 4; with only IsEnabled true it gives 1 ^ 1 = 0.
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      if (IsEnabled) hash ^= IsEnabled.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Code.Length != 0) hash ^= Code.GetHashCode();
      if (RuleType != 0) hash ^= RuleType.GetHashCode();
      if (InvertFlags != 0UL) hash ^= InvertFlags.GetHashCode();
      if (Ordinal != 0) hash ^= Ordinal.GetHashCode();
      // A present 0 hashes to 0 and leaves the hash unchanged, so null and 0 collide here even
      // though Equals tells them apart; equal messages still get equal hashes.
      if (deviceTypeId1_ != null) hash ^= DeviceTypeId1.GetHashCode();
      if (deviceId1_ != null) hash ^= DeviceId1.GetHashCode();
      if (deviceTypeId2_ != null) hash ^= DeviceTypeId2.GetHashCode();
      if (deviceId2_ != null) hash ^= DeviceId2.GetHashCode();
      if (startTime_ != null) hash ^= StartTime.GetHashCode();
      if (endTime_ != null) hash ^= EndTime.GetHashCode();
      if (geofenceId_ != null) hash ^= GeofenceId.GetHashCode();
      if (operatorId_ != null) hash ^= OperatorId.GetHashCode();
      if (activityId_ != null) hash ^= ActivityId.GetHashCode();
      if (delayCodeId_ != null) hash ^= DelayCodeId.GetHashCode();
      if (materialId_ != null) hash ^= MaterialId.GetHashCode();
      if (value1_ != null) hash ^= Value1.GetHashCode();
      if (value2_ != null) hash ^= Value2.GetHashCode();
      if (value3_ != null) hash ^= Value3.GetHashCode();
      if (value4_ != null) hash ^= Value4.GetHashCode();
      if (activePeriod_ != null) hash ^= ActivePeriod.GetHashCode();
      if (inactivePeriod_ != null) hash ^= InactivePeriod.GetHashCode();
      if (iValue1_ != null) hash ^= IValue1.GetHashCode();
      if (iValue2_ != null) hash ^= IValue2.GetHashCode();
      if (iValue3_ != null) hash ^= IValue3.GetHashCode();
      if (iValue4_ != null) hash ^= IValue4.GetHashCode();
      if (RuleFlags != 0) hash ^= RuleFlags.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      // Renders the message as JSON for logs and debugging, using the field names from Descriptor.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      // Fields are written in ascending field-number order and skipped at their defaults. Tag 8 is
      // field 1 shifted left three bits with varint wire type 0.
      if (Id != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(Id);
      }
      if (utcLastModified_ != null) {
        // Tag 18 is field 2 with wire type 2; WriteMessage writes the Timestamp's length and then
        // its bytes.
        output.WriteRawTag(18);
        output.WriteMessage(UtcLastModified);
      }
      if (IsEnabled != false) {
        // Tag 24 is field 3 as a varint; true is written as one byte.
        output.WriteRawTag(24);
        output.WriteBool(IsEnabled);
      }
      if (Name.Length != 0) {
        // Tag 34 is field 4, length-delimited: a length prefix followed by the UTF-8 bytes.
        output.WriteRawTag(34);
        output.WriteString(Name);
      }
      if (Code.Length != 0) {
        // Tag 42 is field 5, encoded the same way as Name.
        output.WriteRawTag(42);
        output.WriteString(Code);
      }
      if (RuleType != 0) {
        // Tags 48, 56 and 64 are fields 6, 7 and 8 as varints.
        output.WriteRawTag(48);
        output.WriteInt32(RuleType);
      }
      if (InvertFlags != 0UL) {
        output.WriteRawTag(56);
        output.WriteUInt64(InvertFlags);
      }
      if (Ordinal != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(Ordinal);
      }
      if (deviceTypeId1_ != null) {
        // From here to field 29, each codec writes its own tag and the wrapped value; the null
        // check in front keeps absent fields off the wire.
        _single_deviceTypeId1_codec.WriteTagAndValue(output, DeviceTypeId1);
      }
      if (deviceId1_ != null) {
        _single_deviceId1_codec.WriteTagAndValue(output, DeviceId1);
      }
      if (deviceTypeId2_ != null) {
        _single_deviceTypeId2_codec.WriteTagAndValue(output, DeviceTypeId2);
      }
      if (deviceId2_ != null) {
        _single_deviceId2_codec.WriteTagAndValue(output, DeviceId2);
      }
      if (startTime_ != null) {
        _single_startTime_codec.WriteTagAndValue(output, StartTime);
      }
      if (endTime_ != null) {
        _single_endTime_codec.WriteTagAndValue(output, EndTime);
      }
      if (geofenceId_ != null) {
        _single_geofenceId_codec.WriteTagAndValue(output, GeofenceId);
      }
      if (operatorId_ != null) {
        _single_operatorId_codec.WriteTagAndValue(output, OperatorId);
      }
      if (activityId_ != null) {
        _single_activityId_codec.WriteTagAndValue(output, ActivityId);
      }
      if (delayCodeId_ != null) {
        _single_delayCodeId_codec.WriteTagAndValue(output, DelayCodeId);
      }
      if (materialId_ != null) {
        _single_materialId_codec.WriteTagAndValue(output, MaterialId);
      }
      if (value1_ != null) {
        _single_value1_codec.WriteTagAndValue(output, Value1);
      }
      if (value2_ != null) {
        _single_value2_codec.WriteTagAndValue(output, Value2);
      }
      if (value3_ != null) {
        _single_value3_codec.WriteTagAndValue(output, Value3);
      }
      if (value4_ != null) {
        _single_value4_codec.WriteTagAndValue(output, Value4);
      }
      if (activePeriod_ != null) {
        _single_activePeriod_codec.WriteTagAndValue(output, ActivePeriod);
      }
      if (inactivePeriod_ != null) {
        _single_inactivePeriod_codec.WriteTagAndValue(output, InactivePeriod);
      }
      if (iValue1_ != null) {
        _single_iValue1_codec.WriteTagAndValue(output, IValue1);
      }
      if (iValue2_ != null) {
        _single_iValue2_codec.WriteTagAndValue(output, IValue2);
      }
      if (iValue3_ != null) {
        _single_iValue3_codec.WriteTagAndValue(output, IValue3);
      }
      if (iValue4_ != null) {
        _single_iValue4_codec.WriteTagAndValue(output, IValue4);
      }
      if (RuleFlags != 0) {
        // Tag 240 is field 30 with wire type 0; because 240 is above 127, its varint form takes
        // the two bytes 240 and 1.
        output.WriteRawTag(240, 1);
        output.WriteUInt32(RuleFlags);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      // Each branch mirrors a WriteTo branch under the same condition, and the sum must equal the
      // bytes WriteTo produces. ComputeMessageSize relies on it when a Rule is nested, so a
      // mismatch corrupts length prefixes.
      int size = 0;
      if (Id != 0L) {
        // One tag byte plus the varint length: Id 300 takes two varint bytes, giving 3; a negative
        // Id takes ten, giving 11.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (utcLastModified_ != null) {
        // ComputeMessageSize includes the length prefix; an empty Timestamp counts as 1 + 1 = 2.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      if (IsEnabled != false) {
        // One tag byte plus one byte for the true value.
        size += 1 + 1;
      }
      if (Name.Length != 0) {
        // ComputeStringSize counts the length prefix and the UTF-8 bytes: Name "Pit" gives 1 + 1 +
        // 3 = 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (Code.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Code);
      }
      if (RuleType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RuleType);
      }
      if (InvertFlags != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(InvertFlags);
      }
      if (Ordinal != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Ordinal);
      }
      if (deviceTypeId1_ != null) {
        // The codec counts its own tag, which is two bytes for fields 16 and above, plus the
        // wrapped value.
        size += _single_deviceTypeId1_codec.CalculateSizeWithTag(DeviceTypeId1);
      }
      if (deviceId1_ != null) {
        size += _single_deviceId1_codec.CalculateSizeWithTag(DeviceId1);
      }
      if (deviceTypeId2_ != null) {
        size += _single_deviceTypeId2_codec.CalculateSizeWithTag(DeviceTypeId2);
      }
      if (deviceId2_ != null) {
        size += _single_deviceId2_codec.CalculateSizeWithTag(DeviceId2);
      }
      if (startTime_ != null) {
        size += _single_startTime_codec.CalculateSizeWithTag(StartTime);
      }
      if (endTime_ != null) {
        size += _single_endTime_codec.CalculateSizeWithTag(EndTime);
      }
      if (geofenceId_ != null) {
        size += _single_geofenceId_codec.CalculateSizeWithTag(GeofenceId);
      }
      if (operatorId_ != null) {
        size += _single_operatorId_codec.CalculateSizeWithTag(OperatorId);
      }
      if (activityId_ != null) {
        size += _single_activityId_codec.CalculateSizeWithTag(ActivityId);
      }
      if (delayCodeId_ != null) {
        size += _single_delayCodeId_codec.CalculateSizeWithTag(DelayCodeId);
      }
      if (materialId_ != null) {
        size += _single_materialId_codec.CalculateSizeWithTag(MaterialId);
      }
      if (value1_ != null) {
        size += _single_value1_codec.CalculateSizeWithTag(Value1);
      }
      if (value2_ != null) {
        size += _single_value2_codec.CalculateSizeWithTag(Value2);
      }
      if (value3_ != null) {
        size += _single_value3_codec.CalculateSizeWithTag(Value3);
      }
      if (value4_ != null) {
        size += _single_value4_codec.CalculateSizeWithTag(Value4);
      }
      if (activePeriod_ != null) {
        size += _single_activePeriod_codec.CalculateSizeWithTag(ActivePeriod);
      }
      if (inactivePeriod_ != null) {
        size += _single_inactivePeriod_codec.CalculateSizeWithTag(InactivePeriod);
      }
      if (iValue1_ != null) {
        size += _single_iValue1_codec.CalculateSizeWithTag(IValue1);
      }
      if (iValue2_ != null) {
        size += _single_iValue2_codec.CalculateSizeWithTag(IValue2);
      }
      if (iValue3_ != null) {
        size += _single_iValue3_codec.CalculateSizeWithTag(IValue3);
      }
      if (iValue4_ != null) {
        size += _single_iValue4_codec.CalculateSizeWithTag(IValue4);
      }
      if (RuleFlags != 0) {
        // The two-byte tag 240 plus the varint: RuleFlags 1 gives 2 + 1 = 3.
        size += 2 + pb::CodedOutputStream.ComputeUInt32Size(RuleFlags);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(Rule other) {
      // Merging from null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Scalars follow the usual merge rule: a non-default value in other overwrites, and a
      // default never clears. For example, with this.Ordinal 3, other.Ordinal 0 keeps 3 and
      // other.Ordinal 7 gives 7, so no field can be reset to 0, false or empty through a merge.
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.utcLastModified_ != null) {
        // Creates this message's own Timestamp rather than sharing other's instance, then merges
        // other's timestamp into it.
        if (utcLastModified_ == null) {
          utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLastModified.MergeFrom(other.UtcLastModified);
      }
      if (other.IsEnabled != false) {
        IsEnabled = other.IsEnabled;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.Code.Length != 0) {
        Code = other.Code;
      }
      if (other.RuleType != 0) {
        RuleType = other.RuleType;
      }
      if (other.InvertFlags != 0UL) {
        InvertFlags = other.InvertFlags;
      }
      if (other.Ordinal != 0) {
        Ordinal = other.Ordinal;
      }
      if (other.deviceTypeId1_ != null) {
        // A nullable field is copied from other unless this field already holds a value and
        // other's value is 0. For example, this 4 and other 0 keeps 4; this null and other 0 gives
        // 0; this 4 and other 9 gives 9.
        if (deviceTypeId1_ == null || other.DeviceTypeId1 != 0) {
          DeviceTypeId1 = other.DeviceTypeId1;
        }
      }
      if (other.deviceId1_ != null) {
        if (deviceId1_ == null || other.DeviceId1 != 0) {
          DeviceId1 = other.DeviceId1;
        }
      }
      if (other.deviceTypeId2_ != null) {
        if (deviceTypeId2_ == null || other.DeviceTypeId2 != 0) {
          DeviceTypeId2 = other.DeviceTypeId2;
        }
      }
      if (other.deviceId2_ != null) {
        if (deviceId2_ == null || other.DeviceId2 != 0) {
          DeviceId2 = other.DeviceId2;
        }
      }
      if (other.startTime_ != null) {
        if (startTime_ == null || other.StartTime != 0) {
          StartTime = other.StartTime;
        }
      }
      if (other.endTime_ != null) {
        if (endTime_ == null || other.EndTime != 0) {
          EndTime = other.EndTime;
        }
      }
      if (other.geofenceId_ != null) {
        if (geofenceId_ == null || other.GeofenceId != 0) {
          GeofenceId = other.GeofenceId;
        }
      }
      if (other.operatorId_ != null) {
        if (operatorId_ == null || other.OperatorId != 0) {
          OperatorId = other.OperatorId;
        }
      }
      if (other.activityId_ != null) {
        if (activityId_ == null || other.ActivityId != 0) {
          ActivityId = other.ActivityId;
        }
      }
      if (other.delayCodeId_ != null) {
        if (delayCodeId_ == null || other.DelayCodeId != 0) {
          DelayCodeId = other.DelayCodeId;
        }
      }
      if (other.materialId_ != null) {
        if (materialId_ == null || other.MaterialId != 0) {
          MaterialId = other.MaterialId;
        }
      }
      if (other.value1_ != null) {
        // The same rule applies to the doubles with 0D; -0.0 compares equal to 0D, so it also
        // leaves an existing value in place.
        if (value1_ == null || other.Value1 != 0D) {
          Value1 = other.Value1;
        }
      }
      if (other.value2_ != null) {
        if (value2_ == null || other.Value2 != 0D) {
          Value2 = other.Value2;
        }
      }
      if (other.value3_ != null) {
        if (value3_ == null || other.Value3 != 0D) {
          Value3 = other.Value3;
        }
      }
      if (other.value4_ != null) {
        if (value4_ == null || other.Value4 != 0D) {
          Value4 = other.Value4;
        }
      }
      if (other.activePeriod_ != null) {
        if (activePeriod_ == null || other.ActivePeriod != 0) {
          ActivePeriod = other.ActivePeriod;
        }
      }
      if (other.inactivePeriod_ != null) {
        if (inactivePeriod_ == null || other.InactivePeriod != 0) {
          InactivePeriod = other.InactivePeriod;
        }
      }
      if (other.iValue1_ != null) {
        if (iValue1_ == null || other.IValue1 != 0) {
          IValue1 = other.IValue1;
        }
      }
      if (other.iValue2_ != null) {
        if (iValue2_ == null || other.IValue2 != 0) {
          IValue2 = other.IValue2;
        }
      }
      if (other.iValue3_ != null) {
        if (iValue3_ == null || other.IValue3 != 0) {
          IValue3 = other.IValue3;
        }
      }
      if (other.iValue4_ != null) {
        if (iValue4_ == null || other.IValue4 != 0) {
          IValue4 = other.IValue4;
        }
      }
      // A non-zero RuleFlags replaces the whole value rather than combining bits: 5 merged with 2
      // gives 2.
      if (other.RuleFlags != 0) {
        RuleFlags = other.RuleFlags;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, or at the end of the enclosing length limit
      // when this Rule is nested, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags, including a known field number sent with a different wire type, are
            // skipped and not kept, so writing the message back out drops them.
            input.SkipLastField();
            break;
          case 8: {
            // If a scalar field appears more than once, the last occurrence wins.
            Id = input.ReadInt64();
            break;
          }
          case 18: {
            // An existing Timestamp is reused, so repeated field 2 occurrences, or parsing into a
            // Rule that already has a timestamp, merge into it rather than replace it.
            if (utcLastModified_ == null) {
              utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModified_);
            break;
          }
          case 24: {
            IsEnabled = input.ReadBool();
            break;
          }
          case 34: {
            // ReadString decodes UTF-8 and always returns a string, so the setter's null check
            // does not fire here.
            Name = input.ReadString();
            break;
          }
          case 42: {
            Code = input.ReadString();
            break;
          }
          case 48: {
            RuleType = input.ReadInt32();
            break;
          }
          case 56: {
            InvertFlags = input.ReadUInt64();
            break;
          }
          case 64: {
            Ordinal = input.ReadInt32();
            break;
          }
          case 74: {
            int? value = _single_deviceTypeId1_codec.Read(input);
            // Same zero-keeping rule as MergeFrom(Rule): a wrapped 0 leaves an existing value in
            // place. On a fresh Rule from Parser the field starts null, so a 0 is stored.
            if (deviceTypeId1_ == null || value != 0) {
              DeviceTypeId1 = value;
            }
            break;
          }
          case 82: {
            int? value = _single_deviceId1_codec.Read(input);
            if (deviceId1_ == null || value != 0) {
              DeviceId1 = value;
            }
            break;
          }
          case 90: {
            int? value = _single_deviceTypeId2_codec.Read(input);
            if (deviceTypeId2_ == null || value != 0) {
              DeviceTypeId2 = value;
            }
            break;
          }
          case 98: {
            int? value = _single_deviceId2_codec.Read(input);
            if (deviceId2_ == null || value != 0) {
              DeviceId2 = value;
            }
            break;
          }
          case 106: {
            int? value = _single_startTime_codec.Read(input);
            if (startTime_ == null || value != 0) {
              StartTime = value;
            }
            break;
          }
          case 114: {
            int? value = _single_endTime_codec.Read(input);
            if (endTime_ == null || value != 0) {
              EndTime = value;
            }
            break;
          }
          case 122: {
            int? value = _single_geofenceId_codec.Read(input);
            if (geofenceId_ == null || value != 0) {
              GeofenceId = value;
            }
            break;
          }
          case 130: {
            int? value = _single_operatorId_codec.Read(input);
            if (operatorId_ == null || value != 0) {
              OperatorId = value;
            }
            break;
          }
          case 138: {
            int? value = _single_activityId_codec.Read(input);
            if (activityId_ == null || value != 0) {
              ActivityId = value;
            }
            break;
          }
          case 146: {
            int? value = _single_delayCodeId_codec.Read(input);
            if (delayCodeId_ == null || value != 0) {
              DelayCodeId = value;
            }
            break;
          }
          case 154: {
            int? value = _single_materialId_codec.Read(input);
            if (materialId_ == null || value != 0) {
              MaterialId = value;
            }
            break;
          }
          case 162: {
            double? value = _single_value1_codec.Read(input);
            // For the doubles, an incoming 0.0 likewise keeps any value already present.
            if (value1_ == null || value != 0D) {
              Value1 = value;
            }
            break;
          }
          case 170: {
            double? value = _single_value2_codec.Read(input);
            if (value2_ == null || value != 0D) {
              Value2 = value;
            }
            break;
          }
          case 178: {
            double? value = _single_value3_codec.Read(input);
            if (value3_ == null || value != 0D) {
              Value3 = value;
            }
            break;
          }
          case 186: {
            double? value = _single_value4_codec.Read(input);
            if (value4_ == null || value != 0D) {
              Value4 = value;
            }
            break;
          }
          case 194: {
            int? value = _single_activePeriod_codec.Read(input);
            if (activePeriod_ == null || value != 0) {
              ActivePeriod = value;
            }
            break;
          }
          case 202: {
            int? value = _single_inactivePeriod_codec.Read(input);
            if (inactivePeriod_ == null || value != 0) {
              InactivePeriod = value;
            }
            break;
          }
          case 210: {
            int? value = _single_iValue1_codec.Read(input);
            if (iValue1_ == null || value != 0) {
              IValue1 = value;
            }
            break;
          }
          case 218: {
            int? value = _single_iValue2_codec.Read(input);
            if (iValue2_ == null || value != 0) {
              IValue2 = value;
            }
            break;
          }
          case 226: {
            int? value = _single_iValue3_codec.Read(input);
            if (iValue3_ == null || value != 0) {
              IValue3 = value;
            }
            break;
          }
          case 234: {
            int? value = _single_iValue4_codec.Read(input);
            if (iValue4_ == null || value != 0) {
              IValue4 = value;
            }
            break;
          }
          case 240: {
            // The case value 240 is the decoded tag, so it matches the field that WriteTo sent as
            // the two raw bytes 240 and 1.
            RuleFlags = input.ReadUInt32();
            break;
          }
        }
      }
    }

    /// <summary>
    /// One static codec per nullable field, each bound to the tag for its field number with wire
    /// type 2. WriteTo, CalculateSize and MergeFrom all use these, so each tag is defined once: 74
    /// = 9 × 8 + 2.
    /// </summary>
    private static readonly pb::FieldCodec<int?> _single_deviceTypeId1_codec = pb::FieldCodec.ForStructWrapper<int>(74);
    private static readonly pb::FieldCodec<int?> _single_deviceId1_codec = pb::FieldCodec.ForStructWrapper<int>(82);
    private static readonly pb::FieldCodec<int?> _single_deviceTypeId2_codec = pb::FieldCodec.ForStructWrapper<int>(90);
    private static readonly pb::FieldCodec<int?> _single_deviceId2_codec = pb::FieldCodec.ForStructWrapper<int>(98);
    private static readonly pb::FieldCodec<int?> _single_startTime_codec = pb::FieldCodec.ForStructWrapper<int>(106);
    private static readonly pb::FieldCodec<int?> _single_endTime_codec = pb::FieldCodec.ForStructWrapper<int>(114);
    private static readonly pb::FieldCodec<int?> _single_geofenceId_codec = pb::FieldCodec.ForStructWrapper<int>(122);
    private static readonly pb::FieldCodec<int?> _single_operatorId_codec = pb::FieldCodec.ForStructWrapper<int>(130);
    private static readonly pb::FieldCodec<int?> _single_activityId_codec = pb::FieldCodec.ForStructWrapper<int>(138);
    private static readonly pb::FieldCodec<int?> _single_delayCodeId_codec = pb::FieldCodec.ForStructWrapper<int>(146);
    private static readonly pb::FieldCodec<int?> _single_materialId_codec = pb::FieldCodec.ForStructWrapper<int>(154);
    /// <summary>
    /// The double codecs for fields 20 to 23 follow the same rule: 162 = 20 × 8 + 2.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_value1_codec = pb::FieldCodec.ForStructWrapper<double>(162);
    private static readonly pb::FieldCodec<double?> _single_value2_codec = pb::FieldCodec.ForStructWrapper<double>(170);
    private static readonly pb::FieldCodec<double?> _single_value3_codec = pb::FieldCodec.ForStructWrapper<double>(178);
    private static readonly pb::FieldCodec<double?> _single_value4_codec = pb::FieldCodec.ForStructWrapper<double>(186);
    private static readonly pb::FieldCodec<int?> _single_activePeriod_codec = pb::FieldCodec.ForStructWrapper<int>(194);
    private static readonly pb::FieldCodec<int?> _single_inactivePeriod_codec = pb::FieldCodec.ForStructWrapper<int>(202);
    private static readonly pb::FieldCodec<int?> _single_iValue1_codec = pb::FieldCodec.ForStructWrapper<int>(210);
    private static readonly pb::FieldCodec<int?> _single_iValue2_codec = pb::FieldCodec.ForStructWrapper<int>(218);
    private static readonly pb::FieldCodec<int?> _single_iValue3_codec = pb::FieldCodec.ForStructWrapper<int>(226);
    /// <summary>
    /// The last codec, for field 29: 234 = 29 × 8 + 2.
    /// </summary>
    private static readonly pb::FieldCodec<int?> _single_iValue4_codec = pb::FieldCodec.ForStructWrapper<int>(234);
  }

  #endregion

}

#endregion Designer generated code
