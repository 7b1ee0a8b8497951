/*
 * Holds one timed status record and converts it to and from the protobuf binary wire format.
 * Scalar fields and the enum are left out of the output when zero or false. The three Timestamp
 * fields and the nullable IsActive flag are left out only when null. GetHashCode, WriteTo,
 * CalculateSize and MergeFrom(TimedStatus) all test these same presence conditions, so they must
 * be changed together. Parsing goes through Parser, which builds an empty instance and fills it
 * with MergeFrom(CodedInputStream).
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class TimedStatus : global::Google.Protobuf.IMessage<TimedStatus> {
    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    private long id_;

    /// <summary>Field number for the "utcLastModified" field.</summary>
    public const int UtcLastModifiedFieldNumber = 2;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;

    /// <summary>Field number for the "deviceId" field.</summary>
    public const int DeviceIdFieldNumber = 3;
    private int deviceId_;

    /// <summary>Field number for the "statusType" field.</summary>
    public const int StatusTypeFieldNumber = 4;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TimedStatusType statusType_ = 0;

    /// <summary>Field number for the "itemId" field.</summary>
    public const int ItemIdFieldNumber = 5;
    private int itemId_;

    /// <summary>Field number for the "isActive" field.</summary>
    public const int IsActiveFieldNumber = 6;
    /// <summary>
    /// Writes the nullable flag as a BoolValue wrapper message under tag 50, which is field 6
    /// shifted left three bits plus wire type 2 (length-delimited), so an absent flag stays
    /// distinct from false on the wire.
    /// </summary>
    private static readonly pb::FieldCodec<bool?> _single_isActive_codec
        = pb::FieldCodec.ForStructWrapper<bool>(50);
    /// <summary>
    /// Null means the flag is unset, and only then is it left out; unlike isEnabled_, a false value
    /// here is still written.
    /// </summary>
    private bool? isActive_;

    /// <summary>Field number for the "utcStartTime" field.</summary>
    public const int UtcStartTimeFieldNumber = 7;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcStartTime_;

    /// <summary>Field number for the "utcEndTime" field.</summary>
    public const int UtcEndTimeFieldNumber = 8;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcEndTime_;

    /// <summary>Field number for the "isEnabled" field.</summary>
    public const int IsEnabledFieldNumber = 9;
    /// <summary>
    /// A plain bool: false is never written, so after a round trip a reader cannot tell false from
    /// unset.
    /// </summary>
    private bool isEnabled_;

    private static readonly pb::MessageParser<TimedStatus> _parser = new pb::MessageParser<TimedStatus>(() => new TimedStatus());
    public static pb::MessageParser<TimedStatus> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[42]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public TimedStatus() {
    }

    /// <summary>
    /// Value fields are copied directly and each non-null Timestamp is cloned, so changing a
    /// timestamp on the copy leaves the source untouched; null timestamps stay null.
    /// </summary>
    public TimedStatus(TimedStatus other) : this() {
      id_ = other.id_;
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
      deviceId_ = other.deviceId_;
      statusType_ = other.statusType_;
      itemId_ = other.itemId_;
      IsActive = other.IsActive;
      UtcStartTime = other.utcStartTime_ != null ? other.UtcStartTime.Clone() : null;
      UtcEndTime = other.utcEndTime_ != null ? other.UtcEndTime.Clone() : null;
      isEnabled_ = other.isEnabled_;
    }

    public TimedStatus Clone() {
      return new TimedStatus(this);
    }

    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    public int DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TimedStatusType StatusType {
      get { return statusType_; }
      set {
        statusType_ = value;
      }
    }

    public int ItemId {
      get { return itemId_; }
      set {
        itemId_ = value;
      }
    }

    public bool? IsActive {
      get { return isActive_; }
      set {
        isActive_ = value;
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcStartTime {
      get { return utcStartTime_; }
      set {
        utcStartTime_ = value;
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcEndTime {
      get { return utcEndTime_; }
      set {
        utcEndTime_ = value;
      }
    }

    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>
    /// An argument that is not a TimedStatus becomes null through the as cast and so compares
    /// unequal.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as TimedStatus);
    }

    public bool Equals(TimedStatus other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Timestamps compare by value through object.Equals, which treats two nulls as equal and a
      // null against a set timestamp as different; IsActive compares as a nullable, so null
      // differs from false.
      if (Id != other.Id) return false;
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      if (DeviceId != other.DeviceId) return false;
      if (StatusType != other.StatusType) return false;
      if (ItemId != other.ItemId) return false;
      if (IsActive != other.IsActive) return false;
      if (!object.Equals(UtcStartTime, other.UtcStartTime)) return false;
      if (!object.Equals(UtcEndTime, other.UtcEndTime)) return false;
      if (IsEnabled != other.IsEnabled) return false;
      return true;
    }

    /// <summary>
    /// Starts from 1 and XORs in only the fields that WriteTo would emit, so records that are equal
    /// under Equals get the same hash.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (StatusType != 0) hash ^= StatusType.GetHashCode();
      if (ItemId != 0) hash ^= ItemId.GetHashCode();
      if (isActive_ != null) hash ^= IsActive.GetHashCode();
      if (utcStartTime_ != null) hash ^= UtcStartTime.GetHashCode();
      if (utcEndTime_ != null) hash ^= UtcEndTime.GetHashCode();
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in ascending field-number order, each as a one-byte tag (field number shifted
    /// left three bits, plus wire type) followed by the value; for example DeviceId uses 24 = (3
    /// &lt;&lt; 3) | 0 for a varint, and UtcLastModified uses 18 = (2 &lt;&lt; 3) | 2 for a
    /// length-delimited nested message.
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
      if (DeviceId != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(DeviceId);
      }
      if (StatusType != 0) {
        output.WriteRawTag(32);
        output.WriteEnum((int) StatusType);
      }
      if (ItemId != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(ItemId);
      }
      if (isActive_ != null) {
        // The codec writes both the tag and the wrapped value, so no raw tag is written before it.
        _single_isActive_codec.WriteTagAndValue(output, IsActive);
      }
      if (utcStartTime_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(UtcStartTime);
      }
      if (utcEndTime_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(UtcEndTime);
      }
      if (IsEnabled != false) {
        output.WriteRawTag(72);
        output.WriteBool(IsEnabled);
      }
    }

    /// <summary>
    /// Mirrors WriteTo field for field, so the result is exactly the number of bytes WriteTo
    /// produces: each present field costs one tag byte plus its encoded value; for example Id = 300
    /// costs 1 + 2 = 3 bytes, because 300 needs two varint bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (utcLastModified_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      if (DeviceId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (StatusType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) StatusType);
      }
      if (ItemId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ItemId);
      }
      if (isActive_ != null) {
        size += _single_isActive_codec.CalculateSizeWithTag(IsActive);
      }
      if (utcStartTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcStartTime);
      }
      if (utcEndTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcEndTime);
      }
      if (IsEnabled != false) {
        // A true bool encodes as a single varint byte, so the field always takes the tag byte plus
        // one.
        size += 1 + 1;
      }
      return size;
    }

    /// <summary>
    /// Overlays other onto this record, and a null other changes nothing. Scalars and the enum are
    /// copied only when non-zero or true, so a merge can never reset a field to its default; for
    /// example, merging DeviceId 0 into DeviceId 7 leaves 7.
    /// </summary>
    public void MergeFrom(TimedStatus other) {
      if (other == null) {
        return;
      }
      if (other.Id != 0L) {
        Id = other.Id;
      }
      // Nested timestamps merge into the existing instance, creating one first if it is absent,
      // instead of replacing the reference; anything else holding that Timestamp object sees the
      // change.
      if (other.utcLastModified_ != null) {
        if (utcLastModified_ == null) {
          UtcLastModified = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLastModified.MergeFrom(other.UtcLastModified);
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      if (other.StatusType != 0) {
        StatusType = other.StatusType;
      }
      if (other.ItemId != 0) {
        ItemId = other.ItemId;
      }
      if (other.isActive_ != null) {
        // A set IsActive is taken only when this one is unset or the incoming value is true:
        // merging true onto false gives true, while merging false onto an existing true leaves
        // true.
        if (isActive_ == null || other.IsActive != false) {
          IsActive = other.IsActive;
        }
      }
      if (other.utcStartTime_ != null) {
        if (utcStartTime_ == null) {
          UtcStartTime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcStartTime.MergeFrom(other.UtcStartTime);
      }
      if (other.utcEndTime_ != null) {
        if (utcEndTime_ == null) {
          UtcEndTime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcEndTime.MergeFrom(other.UtcEndTime);
      }
      if (other.IsEnabled != false) {
        IsEnabled = other.IsEnabled;
      }
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the input and applies each field as it
    /// arrives. A scalar repeated in the stream ends with its last value, and fields missing from
    /// the stream keep what this instance already held. Unknown tags are skipped, so input carrying
    /// extra fields still parses.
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
            // A second occurrence of a timestamp field merges into the instance already read
            // instead of replacing it.
            if (utcLastModified_ == null) {
              UtcLastModified = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(UtcLastModified);
            break;
          }
          case 24: {
            DeviceId = input.ReadInt32();
            break;
          }
          case 32: {
            // The decoded number is cast straight to the enum without a check against the defined
            // TimedStatusType values, so an unrecognized value is kept as its raw number.
            statusType_ = (global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TimedStatusType) input.ReadEnum();
            break;
          }
          case 40: {
            ItemId = input.ReadInt32();
            break;
          }
          case 50: {
            bool? value = _single_isActive_codec.Read(input);
            // Follows the same rule as merging from another record: a decoded false does not
            // overwrite a flag that is already set.
            if (isActive_ == null || value != false) {
              IsActive = value;
            }
            break;
          }
          case 58: {
            if (utcStartTime_ == null) {
              UtcStartTime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(UtcStartTime);
            break;
          }
          case 66: {
            if (utcEndTime_ == null) {
              UtcEndTime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(UtcEndTime);
            break;
          }
          case 72: {
            IsEnabled = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
