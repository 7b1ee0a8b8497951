/*
 * Defines two protobuf records. PlantManagerCycle holds one machine cycle: ids, flag bits,
 * start/on/off timestamps with GNSS positions, optional on/off method codes, hour-meter Durations,
 * optional fuel, an enabled flag and audit times. PlantManagerCycleCache holds a source string, a
 * query-start timestamp and a list of cycles. Each class parses itself in
 * MergeFrom(CodedInputStream) and serialises itself in WriteTo. CalculateSize must count exactly
 * the bytes WriteTo emits, or length prefixes on nested messages go wrong. Scalars at their
 * default and null sub-messages are left off the wire, and the same presence tests drive equality,
 * hashing and merging.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {
  #region Messages

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class PlantManagerCycle : pb::IMessage<PlantManagerCycle> {
    /// <summary>
    /// One shared parser per type. Its factory builds a fresh PlantManagerCycle for every parse, so
    /// parsed results never share state.
    /// </summary>
    private static readonly pb::MessageParser<PlantManagerCycle> _parser = new pb::MessageParser<PlantManagerCycle>(() => new PlantManagerCycle());
    public static pb::MessageParser<PlantManagerCycle> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Looks up this type's descriptor by its fixed position (49) in the MessagesReflection file
      // descriptor's message list, which reflection and the JSON formatter use.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[49]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PlantManagerCycle() {
    }

    /// <summary>
    /// Makes a deep copy. Sub-messages are cloned, so changing the copy's timestamps or positions
    /// never touches the source. Nullable scalars copy by value, and null sub-messages stay null,
    /// so absent fields stay absent.
    /// </summary>
    public PlantManagerCycle(PlantManagerCycle other) : this() {
      id_ = other.id_;
      deviceId_ = other.deviceId_;
      flags_ = other.flags_;
      UtcStartTime = other.utcStartTime_ != null ? other.UtcStartTime.Clone() : null;
      StartPosition = other.startPosition_ != null ? other.StartPosition.Clone() : null;
      UtcOnTime = other.utcOnTime_ != null ? other.UtcOnTime.Clone() : null;
      OnPosition = other.onPosition_ != null ? other.OnPosition.Clone() : null;
      OnMethod = other.OnMethod;
      OnSmu = other.onSmu_ != null ? other.OnSmu.Clone() : null;
      UtcOffTime = other.utcOffTime_ != null ? other.UtcOffTime.Clone() : null;
      OffPosition = other.offPosition_ != null ? other.OffPosition.Clone() : null;
      OffMethod = other.OffMethod;
      OffSmu = other.offSmu_ != null ? other.OffSmu.Clone() : null;
      FuelUsed = other.FuelUsed;
      isEnabled_ = other.isEnabled_;
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
      UtcCreated = other.utcCreated_ != null ? other.UtcCreated.Clone() : null;
    }

    public PlantManagerCycle Clone() {
      return new PlantManagerCycle(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Zero counts as unset: WriteTo skips it and MergeFrom(other) will not copy a zero over an
    /// existing value.
    /// </summary>
    private long id_;
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    /// <summary>Field number for the "device_id" field.</summary>
    public const int DeviceIdFieldNumber = 2;
    private int deviceId_;
    public int DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    /// <summary>Field number for the "flags" field.</summary>
    public const int FlagsFieldNumber = 3;
    /// <summary>
    /// A bit set written as a varint. A value of 0 is never written, so 0 and "not sent" read back
    /// the same.
    /// </summary>
    private uint flags_;
    public uint Flags {
      get { return flags_; }
      set {
        flags_ = value;
      }
    }

    /// <summary>Field number for the "utc_start_time" field.</summary>
    public const int UtcStartTimeFieldNumber = 4;
    /// <summary>
    /// Null means the timestamp is absent. Unlike the cache's string setter, these setters accept
    /// null.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcStartTime_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcStartTime {
      get { return utcStartTime_; }
      set {
        utcStartTime_ = value;
      }
    }

    /// <summary>Field number for the "start_position" field.</summary>
    public const int StartPositionFieldNumber = 5;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition startPosition_;
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition StartPosition {
      get { return startPosition_; }
      set {
        startPosition_ = value;
      }
    }

    /// <summary>Field number for the "utc_on_time" field.</summary>
    public const int UtcOnTimeFieldNumber = 6;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcOnTime_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcOnTime {
      get { return utcOnTime_; }
      set {
        utcOnTime_ = value;
      }
    }

    /// <summary>Field number for the "on_position" field.</summary>
    public const int OnPositionFieldNumber = 7;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition onPosition_;
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition OnPosition {
      get { return onPosition_; }
      set {
        onPosition_ = value;
      }
    }

    /// <summary>Field number for the "on_method" field.</summary>
    public const int OnMethodFieldNumber = 8;
    /// <summary>
    /// Wrapper codec for an optional int. Tag 66 is (8 &lt;&lt; 3) | 2, a length-delimited wrapper
    /// message, so null (absent) stays distinct from an explicit 0.
    /// </summary>
    private static readonly pb::FieldCodec<int?> _single_onMethod_codec = pb::FieldCodec.ForStructWrapper<int>(66);
    private int? onMethod_;
    public int? OnMethod {
      get { return onMethod_; }
      set {
        onMethod_ = value;
      }
    }

    /// <summary>Field number for the "on_smu" field.</summary>
    public const int OnSmuFieldNumber = 9;
    /// <summary>
    /// Hour-meter reading at switch-on, held as a Duration. Null means no reading.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Duration onSmu_;
    public global::Google.Protobuf.WellKnownTypes.Duration OnSmu {
      get { return onSmu_; }
      set {
        onSmu_ = value;
      }
    }

    /// <summary>Field number for the "utc_off_time" field.</summary>
    public const int UtcOffTimeFieldNumber = 10;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcOffTime_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcOffTime {
      get { return utcOffTime_; }
      set {
        utcOffTime_ = value;
      }
    }

    /// <summary>Field number for the "off_position" field.</summary>
    public const int OffPositionFieldNumber = 11;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition offPosition_;
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition OffPosition {
      get { return offPosition_; }
      set {
        offPosition_ = value;
      }
    }

    /// <summary>Field number for the "off_method" field.</summary>
    public const int OffMethodFieldNumber = 12;
    /// <summary>
    /// Same wrapper scheme as OnMethod. Tag 98 is (12 &lt;&lt; 3) | 2.
    /// </summary>
    private static readonly pb::FieldCodec<int?> _single_offMethod_codec = pb::FieldCodec.ForStructWrapper<int>(98);
    private int? offMethod_;
    public int? OffMethod {
      get { return offMethod_; }
      set {
        offMethod_ = value;
      }
    }

    /// <summary>Field number for the "off_smu" field.</summary>
    public const int OffSmuFieldNumber = 13;
    private global::Google.Protobuf.WellKnownTypes.Duration offSmu_;
    public global::Google.Protobuf.WellKnownTypes.Duration OffSmu {
      get { return offSmu_; }
      set {
        offSmu_ = value;
      }
    }

    /// <summary>Field number for the "fuel_used" field.</summary>
    public const int FuelUsedFieldNumber = 14;
    /// <summary>
    /// Optional double in a wrapper. Tag 114 is (14 &lt;&lt; 3) | 2, so a fuel value of 0.0 can be
    /// sent and told apart from null.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_fuelUsed_codec = pb::FieldCodec.ForStructWrapper<double>(114);
    private double? fuelUsed_;
    public double? FuelUsed {
      get { return fuelUsed_; }
      set {
        fuelUsed_ = value;
      }
    }

    /// <summary>Field number for the "is_enabled" field.</summary>
    public const int IsEnabledFieldNumber = 15;
    /// <summary>
    /// Only true is written. A parsed message with no field 15 reads as false.
    /// </summary>
    private bool isEnabled_;
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>Field number for the "utc_last_modified" field.</summary>
    public const int UtcLastModifiedFieldNumber = 16;
    /// <summary>
    /// Field number 16 is past 15, so its wire tag needs two bytes (see WriteTo and CalculateSize).
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    /// <summary>Field number for the "utc_created" field.</summary>
    public const int UtcCreatedFieldNumber = 17;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcCreated_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcCreated {
      get { return utcCreated_; }
      set {
        utcCreated_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as PlantManagerCycle);
    }

    /// <summary>
    /// Compares field by field. object.Equals treats two null sub-messages as equal, but null
    /// against an empty message as different. Nullable comparisons treat null and 0 as different,
    /// so OnMethod null differs from OnMethod 0.
    /// </summary>
    public bool Equals(PlantManagerCycle other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      if (DeviceId != other.DeviceId) return false;
      if (Flags != other.Flags) return false;
      if (!object.Equals(UtcStartTime, other.UtcStartTime)) return false;
      if (!object.Equals(StartPosition, other.StartPosition)) return false;
      if (!object.Equals(UtcOnTime, other.UtcOnTime)) return false;
      if (!object.Equals(OnPosition, other.OnPosition)) return false;
      if (OnMethod != other.OnMethod) return false;
      if (!object.Equals(OnSmu, other.OnSmu)) return false;
      if (!object.Equals(UtcOffTime, other.UtcOffTime)) return false;
      if (!object.Equals(OffPosition, other.OffPosition)) return false;
      if (OffMethod != other.OffMethod) return false;
      if (!object.Equals(OffSmu, other.OffSmu)) return false;
      if (FuelUsed != other.FuelUsed) return false;
      if (IsEnabled != other.IsEnabled) return false;
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      if (!object.Equals(UtcCreated, other.UtcCreated)) return false;
      return true;
    }

    /// <summary>
    /// Starts at 1 and XORs in the hash of each present or non-default field, using the same
    /// presence rules as WriteTo. Messages that compare equal therefore hash equally.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (Flags != 0) hash ^= Flags.GetHashCode();
      if (utcStartTime_ != null) hash ^= UtcStartTime.GetHashCode();
      if (startPosition_ != null) hash ^= StartPosition.GetHashCode();
      if (utcOnTime_ != null) hash ^= UtcOnTime.GetHashCode();
      if (onPosition_ != null) hash ^= OnPosition.GetHashCode();
      if (onMethod_ != null) hash ^= OnMethod.GetHashCode();
      if (onSmu_ != null) hash ^= OnSmu.GetHashCode();
      if (utcOffTime_ != null) hash ^= UtcOffTime.GetHashCode();
      if (offPosition_ != null) hash ^= OffPosition.GetHashCode();
      if (offMethod_ != null) hash ^= OffMethod.GetHashCode();
      if (offSmu_ != null) hash ^= OffSmu.GetHashCode();
      if (fuelUsed_ != null) hash ^= FuelUsed.GetHashCode();
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      if (utcCreated_ != null) hash ^= UtcCreated.GetHashCode();
      return hash;
    }

    public override string ToString() {
      // Renders the message as protobuf JSON, for logging and debugging only.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes present fields in field-number order. Each raw tag is (field number &lt;&lt; 3) |
    /// wire type, for example 8 = (1 &lt;&lt; 3) | 0 for the varint Id.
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
      if (Flags != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(Flags);
      }
      if (utcStartTime_ != null) {
        // Tag 34 = (4 << 3) | 2. WriteMessage writes the nested Timestamp's length and then its
        // bytes.
        output.WriteRawTag(34);
        output.WriteMessage(UtcStartTime);
      }
      if (startPosition_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(StartPosition);
      }
      if (utcOnTime_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(UtcOnTime);
      }
      if (onPosition_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(OnPosition);
      }
      // The wrapper codec writes tag 66 followed by the wrapper message. A stored 0 is still
      // written, because presence here is the null test, not a default test.
      if (onMethod_ != null) {
        _single_onMethod_codec.WriteTagAndValue(output, OnMethod);
      }
      if (onSmu_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(OnSmu);
      }
      if (utcOffTime_ != null) {
        output.WriteRawTag(82);
        output.WriteMessage(UtcOffTime);
      }
      if (offPosition_ != null) {
        output.WriteRawTag(90);
        output.WriteMessage(OffPosition);
      }
      if (offMethod_ != null) {
        _single_offMethod_codec.WriteTagAndValue(output, OffMethod);
      }
      if (offSmu_ != null) {
        output.WriteRawTag(106);
        output.WriteMessage(OffSmu);
      }
      if (fuelUsed_ != null) {
        _single_fuelUsed_codec.WriteTagAndValue(output, FuelUsed);
      }
      if (IsEnabled != false) {
        // Tag 120 = (15 << 3) | 0, followed by one varint byte for true.
        output.WriteRawTag(120);
        output.WriteBool(IsEnabled);
      }
      if (utcLastModified_ != null) {
        // Tag (16 << 3) | 2 = 130 is over 127, so it is a two-byte varint. The low seven bits are
        // 2 with the continuation bit set (130), and 130 >> 7 = 1 follows. For field 17 the same
        // scheme gives 138, 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(UtcLastModified);
      }
      if (utcCreated_ != null) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(UtcCreated);
      }
    }

    /// <summary>
    /// Adds up tag bytes plus payload for each field WriteTo would emit. For example, Id = 300 adds
    /// 1 tag byte + 2 varint bytes = 3. Any change to WriteTo must be matched here.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (DeviceId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (Flags != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Flags);
      }
      if (utcStartTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcStartTime);
      }
      if (startPosition_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartPosition);
      }
      if (utcOnTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcOnTime);
      }
      if (onPosition_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(OnPosition);
      }
      if (onMethod_ != null) {
        size += _single_onMethod_codec.CalculateSizeWithTag(OnMethod);
      }
      if (onSmu_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(OnSmu);
      }
      if (utcOffTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcOffTime);
      }
      if (offPosition_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(OffPosition);
      }
      if (offMethod_ != null) {
        size += _single_offMethod_codec.CalculateSizeWithTag(OffMethod);
      }
      if (offSmu_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(OffSmu);
      }
      if (fuelUsed_ != null) {
        size += _single_fuelUsed_codec.CalculateSizeWithTag(FuelUsed);
      }
      if (IsEnabled != false) {
        // One tag byte plus one byte for the encoded true.
        size += 1 + 1;
      }
      if (utcLastModified_ != null) {
        // Two tag bytes, matching the two-byte raw tag written for fields 16 and 17.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      if (utcCreated_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcCreated);
      }
      return size;
    }

    /// <summary>
    /// Overlays other onto this. A null other does nothing. Scalars copy only when other's value is
    /// non-default, so a 0 or false in other can never clear a value already set here. Sub-messages
    /// are merged into the existing instance, created if missing, so inner fields that other leaves
    /// unset survive.
    /// </summary>
    public void MergeFrom(PlantManagerCycle other) {
      if (other == null) {
        return;
      }
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      if (other.Flags != 0) {
        Flags = other.Flags;
      }
      if (other.utcStartTime_ != null) {
        if (utcStartTime_ == null) {
          utcStartTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        // Merges rather than assigns, so this object never ends up holding a reference to other's
        // Timestamp.
        UtcStartTime.MergeFrom(other.UtcStartTime);
      }
      if (other.startPosition_ != null) {
        if (startPosition_ == null) {
          startPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        StartPosition.MergeFrom(other.StartPosition);
      }
      if (other.utcOnTime_ != null) {
        if (utcOnTime_ == null) {
          utcOnTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcOnTime.MergeFrom(other.UtcOnTime);
      }
      if (other.onPosition_ != null) {
        if (onPosition_ == null) {
          onPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        OnPosition.MergeFrom(other.OnPosition);
      }
      if (other.onMethod_ != null) {
        // Takes other's value when ours is null or other's is non-zero. With ours = 5 and other =
        // 0, ours stays 5. With ours = null and other = 0, ours becomes 0.
        if (onMethod_ == null || other.OnMethod != 0) {
          OnMethod = other.OnMethod;
        }
      }
      if (other.onSmu_ != null) {
        if (onSmu_ == null) {
          onSmu_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        OnSmu.MergeFrom(other.OnSmu);
      }
      if (other.utcOffTime_ != null) {
        if (utcOffTime_ == null) {
          utcOffTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcOffTime.MergeFrom(other.UtcOffTime);
      }
      if (other.offPosition_ != null) {
        if (offPosition_ == null) {
          offPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        OffPosition.MergeFrom(other.OffPosition);
      }
      if (other.offMethod_ != null) {
        if (offMethod_ == null || other.OffMethod != 0) {
          OffMethod = other.OffMethod;
        }
      }
      if (other.offSmu_ != null) {
        if (offSmu_ == null) {
          offSmu_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        OffSmu.MergeFrom(other.OffSmu);
      }
      if (other.fuelUsed_ != null) {
        // Same rule for fuel. Ours 12.5 and other 0.0 keeps 12.5; ours null and other 0.0 gives
        // 0.0.
        if (fuelUsed_ == null || other.FuelUsed != 0D) {
          FuelUsed = other.FuelUsed;
        }
      }
      // Only true propagates, so a merge can enable a cycle but never disable one.
      if (other.IsEnabled != false) {
        IsEnabled = other.IsEnabled;
      }
      if (other.utcLastModified_ != null) {
        if (utcLastModified_ == null) {
          utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLastModified.MergeFrom(other.UtcLastModified);
      }
      if (other.utcCreated_ != null) {
        if (utcCreated_ == null) {
          utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcCreated.MergeFrom(other.UtcCreated);
      }
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the input or of the current length limit.
    /// Unrecognised fields are skipped and not stored, so a later WriteTo will not reproduce them.
    /// Fields may arrive in any order.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          // A repeated scalar field simply overwrites, so the last occurrence in the stream wins.
          case 8: {
            Id = input.ReadInt64();
            break;
          }
          case 16: {
            DeviceId = input.ReadInt32();
            break;
          }
          case 24: {
            Flags = input.ReadUInt32();
            break;
          }
          case 34: {
            // Reuses an existing instance, so a sub-message field that appears twice is merged
            // into one Timestamp, not replaced.
            if (utcStartTime_ == null) {
              utcStartTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcStartTime_);
            break;
          }
          case 42: {
            if (startPosition_ == null) {
              startPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(startPosition_);
            break;
          }
          case 50: {
            if (utcOnTime_ == null) {
              utcOnTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcOnTime_);
            break;
          }
          case 58: {
            if (onPosition_ == null) {
              onPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(onPosition_);
            break;
          }
          case 66: {
            // Applies the same non-zero-or-unset rule as MergeFrom(other). A decoded 0 does not
            // overwrite an already present value.
            int? value = _single_onMethod_codec.Read(input);
            if (onMethod_ == null || value != 0) {
              OnMethod = value;
            }
            break;
          }
          case 74: {
            if (onSmu_ == null) {
              onSmu_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(onSmu_);
            break;
          }
          case 82: {
            if (utcOffTime_ == null) {
              utcOffTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcOffTime_);
            break;
          }
          case 90: {
            if (offPosition_ == null) {
              offPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(offPosition_);
            break;
          }
          case 98: {
            int? value = _single_offMethod_codec.Read(input);
            if (offMethod_ == null || value != 0) {
              OffMethod = value;
            }
            break;
          }
          case 106: {
            if (offSmu_ == null) {
              offSmu_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(offSmu_);
            break;
          }
          case 114: {
            double? value = _single_fuelUsed_codec.Read(input);
            if (fuelUsed_ == null || value != 0D) {
              FuelUsed = value;
            }
            break;
          }
          case 120: {
            // Assigned directly, so an explicit false on the wire does clear an earlier true.
            // MergeFrom(other) cannot do that.
            IsEnabled = input.ReadBool();
            break;
          }
          // ReadTag returns the decoded varint, so the bytes 130, 1 arrive as 2 + 1 × 128 = 130,
          // which is (16 << 3) | 2.
          case 130: {
            if (utcLastModified_ == null) {
              utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModified_);
            break;
          }
          case 138: {
            if (utcCreated_ == null) {
              utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcCreated_);
            break;
          }
        }
      }
    }

  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed partial class PlantManagerCycleCache : pb::IMessage<PlantManagerCycleCache> {
    /// <summary>
    /// Shared parser for the cache. Its factory gives each parse its own empty list.
    /// </summary>
    private static readonly pb::MessageParser<PlantManagerCycleCache> _parser = new pb::MessageParser<PlantManagerCycleCache>(() => new PlantManagerCycleCache());
    public static pb::MessageParser<PlantManagerCycleCache> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Descriptor at position 50 in the same MessagesReflection message list.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[50]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PlantManagerCycleCache() {
    }

    /// <summary>
    /// The string is shared, which is fine since strings are immutable. The timestamp is cloned,
    /// and RepeatedField.Clone deep-clones each PlantManagerCycle element, so the copy's cycles are
    /// independent.
    /// </summary>
    public PlantManagerCycleCache(PlantManagerCycleCache other) : this() {
      sourceIdentificationString_ = other.sourceIdentificationString_;
      UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
      content_ = other.content_.Clone();
    }

    public PlantManagerCycleCache Clone() {
      return new PlantManagerCycleCache(this);
    }

    /// <summary>Field number for the "source_identification_string" field.</summary>
    public const int SourceIdentificationStringFieldNumber = 1;
    /// <summary>
    /// Starts as "" and the setter rejects null through CheckNotNull, which throws
    /// ArgumentNullException. That keeps the Length checks in WriteTo, CalculateSize, GetHashCode
    /// and MergeFrom from ever seeing null.
    /// </summary>
    private string sourceIdentificationString_ = "";
    public string SourceIdentificationString {
      get { return sourceIdentificationString_; }
      set {
        sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "utc_query_start" field.</summary>
    public const int UtcQueryStartFieldNumber = 4;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcQueryStart_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcQueryStart {
      get { return utcQueryStart_; }
      set {
        utcQueryStart_ = value;
      }
    }

    /// <summary>Field number for the "content" field.</summary>
    public const int ContentFieldNumber = 5;
    /// <summary>
    /// Tag 42 = (5 &lt;&lt; 3) | 2. Each cycle is written as its own tagged, length-prefixed record
    /// and parsed back with PlantManagerCycle.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle> _repeated_content_codec
        = pb::FieldCodec.ForMessage(42, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle.Parser);
    /// <summary>
    /// Read-only with no setter, so callers add and remove cycles in place. Clone and MergeFrom
    /// depend on this list instance never being swapped.
    /// </summary>
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle> content_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PlantManagerCycle> Content {
      get { return content_; }
    }

    public override bool Equals(object other) {
      return Equals(other as PlantManagerCycleCache);
    }

    /// <summary>
    /// The string is compared by ordinal value. The list is equal only when it has the same count
    /// and equal cycles in the same order.
    /// </summary>
    public bool Equals(PlantManagerCycleCache other) {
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
    /// An empty string adds nothing. The list's hash is always mixed in, and an empty list also
    /// gives a fixed value.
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
    /// Writes the string only if non-empty and the timestamp only if set. The list then writes one
    /// tag 42 record per cycle, and nothing at all when empty.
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
    /// Sums the same pieces WriteTo emits. The list's size includes a tag and a length prefix for
    /// every cycle.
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
    /// The string is replaced only by a non-empty one, and the timestamp is merged. Cycles are
    /// appended, not replaced: merging a cache of 3 cycles into one of 2 leaves 5, with no
    /// duplicate check by Id.
    /// </summary>
    public void MergeFrom(PlantManagerCycleCache other) {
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
      content_.Add(other.content_);
    }

    /// <summary>
    /// Like the cycle parser, this loops over tags until 0 and skips unknown fields without keeping
    /// them.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            // The last occurrence wins. ReadString never yields null, so the setter's null check
            // cannot fail here.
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
          case 42: {
            // Each tag 42 occurrence parses one cycle and appends it, so cycles keep their wire
            // order and may be spread among other fields.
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
