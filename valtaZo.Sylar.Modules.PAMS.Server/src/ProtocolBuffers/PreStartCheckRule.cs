/*
 * Defines two Protocol Buffers message classes, a pre-start check rule and a required version
 * record, each carrying an id, a UTC modification timestamp, an enabled flag, a name and a code
 * plus its own fields. Properties store straight into private fields; the copy constructor behind
 * Clone duplicates them, Equals and GetHashCode compare them, and serialization runs through
 * WriteTo, CalculateSize and two MergeFrom overloads. WriteTo writes only fields that differ from
 * their default, in rising field-number order, and CalculateSize must count exactly those bytes,
 * since length-prefixed writers rely on it. The static Parser builds an empty instance and fills
 * it through MergeFrom(CodedInputStream), so a field absent from the bytes keeps its default.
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
  /// Rule record whose device, device type and two check-list references are nullable longs sent as
  /// wrapper messages, so an absent value stays distinct from an explicit 0; the attribute makes
  /// the debugger step over its members.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class PreStartCheckRule : pb::IMessage<PreStartCheckRule> {
    /// <summary>
    /// Factory used by Parser: every parse starts from a fresh instance holding defaults, which
    /// MergeFrom(CodedInputStream) then fills.
    /// </summary>
    private static readonly pb::MessageParser<PreStartCheckRule> _parser = new pb::MessageParser<PreStartCheckRule>(() => new PreStartCheckRule());
    /// <summary>
    /// Codec for DeviceId as a wrapped int64; tag 50 is field 6 times 8 (48) plus wire type 2
    /// (length-delimited), because the value travels as a small nested message rather than a bare
    /// varint. The same rule gives 58, 66 and 74 for fields 7, 8 and 9.
    /// </summary>
    private static readonly pb::FieldCodec<long?> _single_deviceId_codec = pb::FieldCodec.ForStructWrapper<long>(50);
    private static readonly pb::FieldCodec<long?> _single_deviceTypeId_codec = pb::FieldCodec.ForStructWrapper<long>(58);
    private static readonly pb::FieldCodec<long?> _single_preStartCheckListId_codec = pb::FieldCodec.ForStructWrapper<long>(66);
    private static readonly pb::FieldCodec<long?> _single_shortPreStartCheckListId_codec = pb::FieldCodec.ForStructWrapper<long>(74);

    public static pb::MessageParser<PreStartCheckRule> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Selects entry 19 of the message types in the descriptor held by MessagesReflection purely
      // by position, so it depends on the order messages are declared there; JsonFormatter reads
      // field names through it.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[19]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PreStartCheckRule() {
    }

    /// <summary>
    /// Copy constructor used by Clone: the Timestamp is cloned so the copy shares no mutable object
    /// with the source, while strings are immutable and nullable longs are values, so assignment
    /// suffices. A null argument throws NullReferenceException at the first read.
    /// </summary>
    public PreStartCheckRule(PreStartCheckRule other) : this() {
      id_ = other.id_;
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
      isEnabled_ = other.isEnabled_;
      name_ = other.name_;
      code_ = other.code_;
      DeviceId = other.DeviceId;
      DeviceTypeId = other.DeviceTypeId;
      PreStartCheckListId = other.PreStartCheckListId;
      ShortPreStartCheckListId = other.ShortPreStartCheckListId;
      policy_ = other.policy_;
      allowSkip_ = other.allowSkip_;
      allowNotRequired_ = other.allowNotRequired_;
    }

    public PreStartCheckRule Clone() {
      return new PreStartCheckRule(this);
    }

    /// <summary>Field number for the "Id" field.</summary>
    public const int IdFieldNumber = 1;
    private long id_;
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    /// <summary>Field number for the "UtcLastModified" field.</summary>
    public const int UtcLastModifiedFieldNumber = 2;
    /// <summary>
    /// The only mutable message field; null means absent, and every method below tests the backing
    /// field for null before touching it.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    /// <summary>Field number for the "IsEnabled" field.</summary>
    public const int IsEnabledFieldNumber = 3;
    private bool isEnabled_;
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>Field number for the "Name" field.</summary>
    public const int NameFieldNumber = 4;
    /// <summary>
    /// Starts empty and the setter throws ArgumentNullException on null, so Name is never null and
    /// the Name.Length checks below always have a string to test.
    /// </summary>
    private string name_ = "";
    public string Name {
      get { return name_; }
      set {
        name_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Code" field.</summary>
    public const int CodeFieldNumber = 5;
    private string code_ = "";
    public string Code {
      get { return code_; }
      set {
        code_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "DeviceId" field.</summary>
    public const int DeviceIdFieldNumber = 6;
    /// <summary>
    /// Null means absent and nothing is written; any value, including 0, is written through the
    /// wrapper codec.
    /// </summary>
    private long? deviceId_;
    public long? DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    /// <summary>Field number for the "DeviceTypeId" field.</summary>
    public const int DeviceTypeIdFieldNumber = 7;
    private long? deviceTypeId_;
    public long? DeviceTypeId {
      get { return deviceTypeId_; }
      set {
        deviceTypeId_ = value;
      }
    }

    /// <summary>Field number for the "PreStartCheckListId" field.</summary>
    public const int PreStartCheckListIdFieldNumber = 8;
    private long? preStartCheckListId_;
    public long? PreStartCheckListId {
      get { return preStartCheckListId_; }
      set {
        preStartCheckListId_ = value;
      }
    }

    /// <summary>Field number for the "ShortPreStartCheckListId" field.</summary>
    public const int ShortPreStartCheckListIdFieldNumber = 9;
    private long? shortPreStartCheckListId_;
    public long? ShortPreStartCheckListId {
      get { return shortPreStartCheckListId_; }
      set {
        shortPreStartCheckListId_ = value;
      }
    }

    /// <summary>Field number for the "Policy" field.</summary>
    public const int PolicyFieldNumber = 10;
    /// <summary>
    /// Plain int32 where 0 is not written; a negative value is sign-extended to ten varint bytes,
    /// so Policy = -1 costs 1 tag byte + 10 = 11 bytes.
    /// </summary>
    private int policy_;
    public int Policy {
      get { return policy_; }
      set {
        policy_ = value;
      }
    }

    /// <summary>Field number for the "AllowSkip" field.</summary>
    public const int AllowSkipFieldNumber = 11;
    private bool allowSkip_;
    public bool AllowSkip {
      get { return allowSkip_; }
      set {
        allowSkip_ = value;
      }
    }

    /// <summary>Field number for the "AllowNotRequired" field.</summary>
    public const int AllowNotRequiredFieldNumber = 12;
    private bool allowNotRequired_;
    public bool AllowNotRequired {
      get { return allowNotRequired_; }
      set {
        allowNotRequired_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as PreStartCheckRule);
    }

    public bool Equals(PreStartCheckRule other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      // object.Equals is used because either timestamp can be null: two nulls are equal, but null
      // and a zero-valued Timestamp are not.
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      if (IsEnabled != other.IsEnabled) return false;
      if (Name != other.Name) return false;
      if (Code != other.Code) return false;
      // Lifted comparison of nullable longs: null equals only null, so null and 0 differ, matching
      // what WriteTo sends.
      if (DeviceId != other.DeviceId) return false;
      if (DeviceTypeId != other.DeviceTypeId) return false;
      if (PreStartCheckListId != other.PreStartCheckListId) return false;
      if (ShortPreStartCheckListId != other.ShortPreStartCheckListId) return false;
      if (Policy != other.Policy) return false;
      if (AllowSkip != other.AllowSkip) return false;
      if (AllowNotRequired != other.AllowNotRequired) return false;
      return true;
    }

    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each field that differs from its default, so equal
      // messages always hash alike; XOR ignores order and defaults add nothing, so unequal
      // messages may still collide.
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Code.Length != 0) hash ^= Code.GetHashCode();
      if (deviceId_ != null) hash ^= DeviceId.GetHashCode();
      if (deviceTypeId_ != null) hash ^= DeviceTypeId.GetHashCode();
      if (preStartCheckListId_ != null) hash ^= PreStartCheckListId.GetHashCode();
      if (shortPreStartCheckListId_ != null) hash ^= ShortPreStartCheckListId.GetHashCode();
      if (Policy != 0) hash ^= Policy.GetHashCode();
      if (AllowSkip != false) hash ^= AllowSkip.GetHashCode();
      if (AllowNotRequired != false) hash ^= AllowNotRequired.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes each non-default field as a one-byte tag and its value. Each tag is field number
    /// times 8 plus wire type: 8, 24, 80, 88 and 96 are fields 1, 3, 10, 11 and 12 as varints, and
    /// 18, 34 and 42 are fields 2, 4 and 5 length-delimited. Skipping defaults loses nothing
    /// because the reader starts from the same defaults.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(Id);
      }
      if (utcLastModified_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(UtcLastModified);
      }
      if (IsEnabled != false) {
        output.WriteRawTag(24);
        output.WriteBool(IsEnabled);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Name);
      }
      if (Code.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(Code);
      }
      if (deviceId_ != null) {
        // The codec writes tag 50, a length and the wrapper body; for a value of 0 the body is
        // empty, so tag plus zero length still marks the field present.
        _single_deviceId_codec.WriteTagAndValue(output, DeviceId);
      }
      if (deviceTypeId_ != null) {
        _single_deviceTypeId_codec.WriteTagAndValue(output, DeviceTypeId);
      }
      if (preStartCheckListId_ != null) {
        _single_preStartCheckListId_codec.WriteTagAndValue(output, PreStartCheckListId);
      }
      if (shortPreStartCheckListId_ != null) {
        _single_shortPreStartCheckListId_codec.WriteTagAndValue(output, ShortPreStartCheckListId);
      }
      if (Policy != 0) {
        output.WriteRawTag(80);
        output.WriteInt32(Policy);
      }
      if (AllowSkip != false) {
        output.WriteRawTag(88);
        output.WriteBool(AllowSkip);
      }
      if (AllowNotRequired != false) {
        output.WriteRawTag(96);
        output.WriteBool(AllowNotRequired);
      }
    }

    /// <summary>
    /// Must mirror WriteTo branch by branch. Each "1 +" is the one tag byte, which holds for all
    /// field numbers below 16, and a bool is one tag byte plus one value byte. Example: Id = 300
    /// and IsEnabled = true give (1 + 2) + (1 + 1) = 5 bytes, as 300 needs two varint bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (utcLastModified_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      if (IsEnabled != false) {
        size += 1 + 1;
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (Code.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Code);
      }
      if (deviceId_ != null) {
        // Counts tag, length prefix and wrapper body together; DeviceId = 0 gives 1 + 1 + 0 = 2
        // bytes.
        size += _single_deviceId_codec.CalculateSizeWithTag(DeviceId);
      }
      if (deviceTypeId_ != null) {
        size += _single_deviceTypeId_codec.CalculateSizeWithTag(DeviceTypeId);
      }
      if (preStartCheckListId_ != null) {
        size += _single_preStartCheckListId_codec.CalculateSizeWithTag(PreStartCheckListId);
      }
      if (shortPreStartCheckListId_ != null) {
        size += _single_shortPreStartCheckListId_codec.CalculateSizeWithTag(ShortPreStartCheckListId);
      }
      if (Policy != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Policy);
      }
      if (AllowSkip != false) {
        size += 1 + 1;
      }
      if (AllowNotRequired != false) {
        size += 1 + 1;
      }
      return size;
    }

    /// <summary>
    /// Overlays other onto this instance: a field of other at its default (0, false, empty string)
    /// leaves the current value alone, so merging can set values but never clear them. Example:
    /// IsEnabled true here merged with false from other stays true. A null other is ignored.
    /// </summary>
    public void MergeFrom(PreStartCheckRule other) {
      if (other == null) {
        return;
      }
      if (other.Id != 0L) {
        Id = other.Id;
      }
      // The timestamp is merged field by field into this side's own instance, created first if
      // missing, so other's object is never shared and its zero seconds or nanos do not overwrite
      // existing ones.
      if (other.utcLastModified_ != null) {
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
      // Wrapper fields use another rule: a present value from other is copied unless this side
      // already holds one and other's is 0. Example: 5 here and 0 in other keeps 5; null here and
      // 0 in other becomes 0; 5 and 7 becomes 7.
      if (other.deviceId_ != null) {
        if (deviceId_ == null || other.DeviceId != 0L) {
          DeviceId = other.DeviceId;
        }
      }
      if (other.deviceTypeId_ != null) {
        if (deviceTypeId_ == null || other.DeviceTypeId != 0L) {
          DeviceTypeId = other.DeviceTypeId;
        }
      }
      if (other.preStartCheckListId_ != null) {
        if (preStartCheckListId_ == null || other.PreStartCheckListId != 0L) {
          PreStartCheckListId = other.PreStartCheckListId;
        }
      }
      if (other.shortPreStartCheckListId_ != null) {
        if (shortPreStartCheckListId_ == null || other.ShortPreStartCheckListId != 0L) {
          ShortPreStartCheckListId = other.ShortPreStartCheckListId;
        }
      }
      if (other.Policy != 0) {
        Policy = other.Policy;
      }
      if (other.AllowSkip != false) {
        AllowSkip = other.AllowSkip;
      }
      if (other.AllowNotRequired != false) {
        AllowNotRequired = other.AllowNotRequired;
      }
    }

    /// <summary>
    /// Reads tag and value pairs until ReadTag returns 0 at end of input, dispatching on the whole
    /// tag, so a known field number with another wire type is skipped like an unknown one. Skipped
    /// fields are not kept, so re-serializing drops them. A repeated field keeps its last
    /// occurrence, except the timestamp, which merges; malformed or truncated input throws
    /// InvalidProtocolBufferException with fields read so far left in place.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            Id = input.ReadInt64();
            break;
          }
          case 18: {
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
            Name = input.ReadString();
            break;
          }
          case 42: {
            Code = input.ReadString();
            break;
          }
          case 50: {
            // Same keep-unless-zero rule as the message merge: a decoded 0 replaces only an absent
            // value.
            long? value = _single_deviceId_codec.Read(input);
            if (deviceId_ == null || value != 0L) {
              DeviceId = value;
            }
            break;
          }
          case 58: {
            long? value = _single_deviceTypeId_codec.Read(input);
            if (deviceTypeId_ == null || value != 0L) {
              DeviceTypeId = value;
            }
            break;
          }
          case 66: {
            long? value = _single_preStartCheckListId_codec.Read(input);
            if (preStartCheckListId_ == null || value != 0L) {
              PreStartCheckListId = value;
            }
            break;
          }
          case 74: {
            long? value = _single_shortPreStartCheckListId_codec.Read(input);
            if (shortPreStartCheckListId_ == null || value != 0L) {
              ShortPreStartCheckListId = value;
            }
            break;
          }
          case 80: {
            Policy = input.ReadInt32();
            break;
          }
          case 88: {
            AllowSkip = input.ReadBool();
            break;
          }
          case 96: {
            AllowNotRequired = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Required version record; unlike PreStartCheckRule, its DeviceTypeId and DeviceId are plain
  /// int32 fields 8 and 9, so an explicit 0 cannot be told apart from unset. The attribute makes
  /// the debugger step over its members.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class RequiredVersion : pb::IMessage<RequiredVersion> {
    private static readonly pb::MessageParser<RequiredVersion> _parser = new pb::MessageParser<RequiredVersion>(() => new RequiredVersion());

    public static pb::MessageParser<RequiredVersion> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Entry 20, the position right after PreStartCheckRule's 19 in the same descriptor list.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[20]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public RequiredVersion() {
    }

    /// <summary>
    /// Copies backing fields directly, so no setter checks run, and clones the timestamp so the
    /// copy does not share it.
    /// </summary>
    public RequiredVersion(RequiredVersion other) : this() {
      id_ = other.id_;
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
      isEnabled_ = other.isEnabled_;
      name_ = other.name_;
      code_ = other.code_;
      severity_ = other.severity_;
      platform_ = other.platform_;
      deviceTypeId_ = other.deviceTypeId_;
      deviceId_ = other.deviceId_;
    }

    public RequiredVersion Clone() {
      return new RequiredVersion(this);
    }

    /// <summary>Field number for the "Id" field.</summary>
    public const int IdFieldNumber = 1;
    private long id_;
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    /// <summary>Field number for the "UtcLastModified" field.</summary>
    public const int UtcLastModifiedFieldNumber = 2;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    /// <summary>Field number for the "IsEnabled" field.</summary>
    public const int IsEnabledFieldNumber = 3;
    private bool isEnabled_;
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>Field number for the "Name" field.</summary>
    public const int NameFieldNumber = 4;
    private string name_ = "";
    public string Name {
      get { return name_; }
      set {
        name_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Code" field.</summary>
    public const int CodeFieldNumber = 5;
    private string code_ = "";
    public string Code {
      get { return code_; }
      set {
        code_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "Severity" field.</summary>
    public const int SeverityFieldNumber = 6;
    /// <summary>
    /// Plain int32 defaulting to 0, so a severity of 0 is never written and reads back as 0 anyway.
    /// </summary>
    private int severity_;
    public int Severity {
      get { return severity_; }
      set {
        severity_ = value;
      }
    }

    /// <summary>Field number for the "Platform" field.</summary>
    public const int PlatformFieldNumber = 7;
    private string platform_ = "";
    public string Platform {
      get { return platform_; }
      set {
        platform_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "DeviceTypeId" field.</summary>
    public const int DeviceTypeIdFieldNumber = 8;
    /// <summary>
    /// Here a plain int32 at field 8, while PreStartCheckRule holds its device type as a nullable
    /// wrapped int64 at field 7, so the two encodings are not interchangeable.
    /// </summary>
    private int deviceTypeId_;
    public int DeviceTypeId {
      get { return deviceTypeId_; }
      set {
        deviceTypeId_ = value;
      }
    }

    /// <summary>Field number for the "DeviceId" field.</summary>
    public const int DeviceIdFieldNumber = 9;
    private int deviceId_;
    public int DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as RequiredVersion);
    }

    public bool Equals(RequiredVersion other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      // Null-aware timestamp comparison as in PreStartCheckRule; strings compare ordinally through
      // ==.
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      if (IsEnabled != other.IsEnabled) return false;
      if (Name != other.Name) return false;
      if (Code != other.Code) return false;
      if (Severity != other.Severity) return false;
      if (Platform != other.Platform) return false;
      if (DeviceTypeId != other.DeviceTypeId) return false;
      if (DeviceId != other.DeviceId) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Code.Length != 0) hash ^= Code.GetHashCode();
      if (Severity != 0) hash ^= Severity.GetHashCode();
      if (Platform.Length != 0) hash ^= Platform.GetHashCode();
      if (DeviceTypeId != 0) hash ^= DeviceTypeId.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// 48, 64 and 72 are fields 6, 8 and 9 as varints and 58 is field 7 as a length-delimited
    /// string. Tag 58 means Platform here but the DeviceTypeId wrapper in PreStartCheckRule, so
    /// parsing one message's bytes as the other misreads fields.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(Id);
      }
      if (utcLastModified_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(UtcLastModified);
      }
      if (IsEnabled != false) {
        output.WriteRawTag(24);
        output.WriteBool(IsEnabled);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(Name);
      }
      if (Code.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(Code);
      }
      if (Severity != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(Severity);
      }
      if (Platform.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(Platform);
      }
      if (DeviceTypeId != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(DeviceTypeId);
      }
      if (DeviceId != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(DeviceId);
      }
    }

    /// <summary>
    /// Mirrors WriteTo with one-byte tags throughout. Example: Severity = 2 and Platform = "abc"
    /// give (1 + 1) + (1 + 1 + 3) = 7 bytes, the string costing a length byte plus its three UTF-8
    /// bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (utcLastModified_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      if (IsEnabled != false) {
        size += 1 + 1;
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (Code.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Code);
      }
      if (Severity != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Severity);
      }
      if (Platform.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Platform);
      }
      if (DeviceTypeId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceTypeId);
      }
      if (DeviceId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      return size;
    }

    /// <summary>
    /// Overwrites a field only when other's value is non-default, so a 0 DeviceId or empty Platform
    /// in other never clears the current value; with no wrappers here, that rule covers every
    /// field.
    /// </summary>
    public void MergeFrom(RequiredVersion other) {
      if (other == null) {
        return;
      }
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.utcLastModified_ != null) {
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
      if (other.Severity != 0) {
        Severity = other.Severity;
      }
      if (other.Platform.Length != 0) {
        Platform = other.Platform;
      }
      if (other.DeviceTypeId != 0) {
        DeviceTypeId = other.DeviceTypeId;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
    }

    /// <summary>
    /// Same loop as PreStartCheckRule's: stops when ReadTag yields 0, drops unrecognised tags, and
    /// lets later occurrences overwrite earlier ones.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            Id = input.ReadInt64();
            break;
          }
          case 18: {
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
            Name = input.ReadString();
            break;
          }
          case 42: {
            Code = input.ReadString();
            break;
          }
          case 48: {
            Severity = input.ReadInt32();
            break;
          }
          case 58: {
            Platform = input.ReadString();
            break;
          }
          case 64: {
            // ReadInt32 keeps only the low 32 bits of the varint, so a value written as a larger
            // int64 is truncated.
            DeviceTypeId = input.ReadInt32();
            break;
          }
          case 72: {
            DeviceId = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
