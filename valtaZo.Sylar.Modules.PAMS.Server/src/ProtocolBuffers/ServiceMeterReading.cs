/*
 * Carries one service meter reading for an engine and converts it to and from the protobuf binary
 * format. A reading holds numeric ids for the record, the device and the meter, a reading time,
 * the engine operating time as a Duration, an integer reading type, an enabled flag, and creation
 * and last-modified times. Parser creates an empty reading that MergeFrom(CodedInputStream) fills.
 * Writers size the output with CalculateSize and then call WriteTo, which emits fields in number
 * order from 1 to 9. Zero, false and null all count as unset: they are not written, do not affect
 * the hash, and are never copied by MergeFrom(ServiceMeterReading).
 * ServiceMeterReadingCache.Content holds instances of this class.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  /// <summary>
  /// A record of service meter readings for an engine.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ServiceMeterReading : pb::IMessage<ServiceMeterReading> 
  {
    /// <summary>
    /// Each parse starts from a fresh empty reading, which MergeFrom(CodedInputStream) then fills.
    /// </summary>
    private static readonly pb::MessageParser<ServiceMeterReading> _parser = new pb::MessageParser<ServiceMeterReading>(() => new ServiceMeterReading());
    public static pb::MessageParser<ServiceMeterReading> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 40 in the shared descriptor's message list is this type's schema entry, used by
      // reflection and by the JSON formatting in ToString.
      get { return MessagesReflection.Descriptor.MessageTypes[40]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ServiceMeterReading() {
    }

    /// <summary>
    /// Value fields are copied directly. Each timestamp and the duration is cloned when present, so
    /// later edits to one reading's nested messages do not reach the copy.
    /// </summary>
    public ServiceMeterReading(ServiceMeterReading other) : this() {
      id_ = other.id_;
      deviceId_ = other.deviceId_;
      UtcTimestamp = other.utcTimestamp_ != null ? other.UtcTimestamp.Clone() : null;
      meterId_ = other.meterId_;
      EngineOperatingTime = other.engineOperatingTime_ != null ? other.EngineOperatingTime.Clone() : null;
      UtcCreated = other.utcCreated_ != null ? other.UtcCreated.Clone() : null;
      readingType_ = other.readingType_;
      isEnabled_ = other.isEnabled_;
      UtcLastModifiedDate = other.utcLastModifiedDate_ != null ? other.UtcLastModifiedDate.Clone() : null;
    }

    public ServiceMeterReading Clone() {
      return new ServiceMeterReading(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Zero doubles as "unset" for this field and the other integer fields, so a record whose Id
    /// really is 0 is neither written nor merged.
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

    /// <summary>Field number for the "utc_timestamp" field.</summary>
    public const int UtcTimestampFieldNumber = 3;
    /// <summary>
    /// Null marks the reading time as absent; the setter accepts null, and WriteTo and the hash
    /// skip it.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcTimestamp_;

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcTimestamp {
      get { return utcTimestamp_; }
      set {
        utcTimestamp_ = value;
      }
    }

    /// <summary>Field number for the "meter_id" field.</summary>
    public const int MeterIdFieldNumber = 4;
    private int meterId_;

    public int MeterId {
      get { return meterId_; }
      set {
        meterId_ = value;
      }
    }

    /// <summary>Field number for the "engine_operating_time" field.</summary>
    public const int EngineOperatingTimeFieldNumber = 5;
    /// <summary>
    /// Null means no operating time was recorded. This differs from a zero Duration, which is still
    /// written as an empty nested message: a tag byte plus a zero length byte.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Duration engineOperatingTime_;

    /// <summary>
    /// The time the engine has been in operation for at time of reading.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Duration EngineOperatingTime {
      get { return engineOperatingTime_; }
      set {
        engineOperatingTime_ = value;
      }
    }

    /// <summary>Field number for the "utc_created" field.</summary>
    public const int UtcCreatedFieldNumber = 6;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcCreated_;
    /// <summary>
    /// When this record was created.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcCreated {
      get { return utcCreated_; }
      set {
        utcCreated_ = value;
      }
    }

    /// <summary>Field number for the "reading_type" field.</summary>
    public const int ReadingTypeFieldNumber = 7;
    /// <summary>
    /// This is a plain int with no range check, so any value read or assigned is kept as it is.
    /// </summary>
    private int readingType_;

    public int ReadingType {
      get { return readingType_; }
      set {
        readingType_ = value;
      }
    }

    /// <summary>Field number for the "is_enabled" field.</summary>
    public const int IsEnabledFieldNumber = 8;
    /// <summary>
    /// False is the default and is never written; only true goes on the wire.
    /// </summary>
    private bool isEnabled_;

    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>Field number for the "utc_last_modified_date" field.</summary>
    public const int UtcLastModifiedDateFieldNumber = 9;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModifiedDate_;

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModifiedDate {
      get { return utcLastModifiedDate_; }
      set {
        utcLastModifiedDate_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as ServiceMeterReading);
    }

    /// <summary>
    /// Fields are compared in declaration order, stopping at the first difference. object.Equals
    /// treats two null nested messages as equal, and a null against a set value as different.
    /// </summary>
    public bool Equals(ServiceMeterReading other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      if (DeviceId != other.DeviceId) return false;
      if (!object.Equals(UtcTimestamp, other.UtcTimestamp)) return false;
      if (MeterId != other.MeterId) return false;
      if (!object.Equals(EngineOperatingTime, other.EngineOperatingTime)) return false;
      if (!object.Equals(UtcCreated, other.UtcCreated)) return false;
      if (ReadingType != other.ReadingType) return false;
      if (IsEnabled != other.IsEnabled) return false;
      if (!object.Equals(UtcLastModifiedDate, other.UtcLastModifiedDate)) return false;
      return true;
    }

    public override int GetHashCode() {
      // The hash starts at 1 and XORs in only non-default fields, so an untouched reading hashes
      // to 1 and unset fields agree with Equals.
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (utcTimestamp_ != null) hash ^= UtcTimestamp.GetHashCode();
      if (MeterId != 0) hash ^= MeterId.GetHashCode();
      if (engineOperatingTime_ != null) hash ^= EngineOperatingTime.GetHashCode();
      if (utcCreated_ != null) hash ^= UtcCreated.GetHashCode();
      if (ReadingType != 0) hash ^= ReadingType.GetHashCode();
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      if (utcLastModifiedDate_ != null) hash ^= UtcLastModifiedDate.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0L) {
        // Each tag is the field number × 8 plus the wire type. Id is field 1 with varint type 0,
        // giving 8. The timestamp's 26 is field 3 × 8 + 2.
        output.WriteRawTag(8);
        // Int64 is written as a plain varint, so a negative Id takes ten bytes.
        output.WriteInt64(Id);
      }
      if (DeviceId != 0) {
        output.WriteRawTag(16);
        // A negative int32 is sign-extended before encoding and also takes ten bytes; the same
        // applies to MeterId and ReadingType.
        output.WriteInt32(DeviceId);
      }
      if (utcTimestamp_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(UtcTimestamp);
      }
      if (MeterId != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(MeterId);
      }
      if (engineOperatingTime_ != null) {
        // 42 is field 5 × 8 + 2, the engine operating time as a nested Duration.
        output.WriteRawTag(42);
        output.WriteMessage(EngineOperatingTime);
      }
      if (utcCreated_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(UtcCreated);
      }
      if (ReadingType != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(ReadingType);
      }
      if (IsEnabled != false) {
        output.WriteRawTag(64);
        // 64 is field 8 × 8 + 0, and true is written as the single byte 1.
        output.WriteBool(IsEnabled);
      }
      if (utcLastModifiedDate_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(UtcLastModifiedDate);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        // Size is one tag byte plus the varint length. For example, an Id of 300 needs two varint
        // bytes, giving 3.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (DeviceId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (utcTimestamp_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcTimestamp);
      }
      if (MeterId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MeterId);
      }
      if (engineOperatingTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(EngineOperatingTime);
      }
      if (utcCreated_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcCreated);
      }
      if (ReadingType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ReadingType);
      }
      if (IsEnabled != false) {
        // One tag byte plus one byte for the encoded true.
        size += 1 + 1;
      }
      if (utcLastModifiedDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModifiedDate);
      }
      return size;
    }

    /// <summary>
    /// Only set values are copied. A zero DeviceId or a false IsEnabled in the other reading leaves
    /// this one's value alone, so a merge cannot turn the flag off or clear an id.
    /// </summary>
    public void MergeFrom(ServiceMeterReading other) {
      if (other == null) {
        return;
      }
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      if (other.utcTimestamp_ != null) {
        // Nested values merge into this reading's own instance, which is created first if missing,
        // so the other reading's objects are never shared. Within a Timestamp, a zero seconds
        // value in the source leaves the target's seconds unchanged.
        if (utcTimestamp_ == null) {
          utcTimestamp_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcTimestamp.MergeFrom(other.UtcTimestamp);
      }
      if (other.MeterId != 0) {
        MeterId = other.MeterId;
      }
      if (other.engineOperatingTime_ != null) {
        if (engineOperatingTime_ == null) {
          engineOperatingTime_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        EngineOperatingTime.MergeFrom(other.EngineOperatingTime);
      }
      if (other.utcCreated_ != null) {
        if (utcCreated_ == null) {
          utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcCreated.MergeFrom(other.UtcCreated);
      }
      if (other.ReadingType != 0) {
        ReadingType = other.ReadingType;
      }
      if (other.IsEnabled != false) {
        IsEnabled = other.IsEnabled;
      }
      if (other.utcLastModifiedDate_ != null) {
        if (utcLastModifiedDate_ == null) {
          utcLastModifiedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLastModifiedDate.MergeFrom(other.UtcLastModifiedDate);
      }
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the enclosing message's length, which ends
      // the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Numbers outside 1 to 9, or a known number arriving with another wire type, land here
            // and are skipped and lost.
            input.SkipLastField();
            break;
          case 8: {
            // If a scalar field appears twice, the last value read wins.
            Id = input.ReadInt64();
            break;
          }
          case 16: {
            DeviceId = input.ReadInt32();
            break;
          }
          case 26: {
            if (utcTimestamp_ == null) {
              utcTimestamp_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcTimestamp_);
            break;
          }
          case 32: {
            MeterId = input.ReadInt32();
            break;
          }
          case 42: {
            // A repeated duration field merges into the same object instead of replacing it.
            if (engineOperatingTime_ == null) {
              engineOperatingTime_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(engineOperatingTime_);
            break;
          }
          case 50: {
            if (utcCreated_ == null) {
              utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcCreated_);
            break;
          }
          case 56: {
            ReadingType = input.ReadInt32();
            break;
          }
          case 64: {
            // Any nonzero varint reads as true.
            IsEnabled = input.ReadBool();
            break;
          }
          case 74: {
            if (utcLastModifiedDate_ == null) {
              utcLastModifiedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModifiedDate_);
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
