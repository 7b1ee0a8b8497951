/*
 * Defines two Protocol Buffers messages for event records. Event holds one record's scalar fields,
 * timestamps, GNSS positions and an optional double. EventCache carries a source string, a query
 * start time and an ordered list of Event. Each type writes itself with WriteTo, measures itself
 * with CalculateSize, and rebuilds from bytes through MergeFrom(CodedInputStream), which the
 * static Parser runs on a fresh instance. Scalars left at zero, false or empty are never written,
 * so after a round trip they read back as defaults and cannot be told apart from unset values.
 * Message fields stay null until set or read, and merging fills them in place.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Messages
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  /// <summary>
  /// One event record. Every field is mutable through setters that do no validation. The Timestamp
  /// and GnssPosition fields may be null, which means absent, not a zero time or position.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class Event : pb::IMessage<Event> {
    /// <summary>
    /// Shared parser that builds an empty Event and then merges bytes into it, so every parsed
    /// instance starts from all defaults.
    /// </summary>
    private static readonly pb::MessageParser<Event> _parser = new pb::MessageParser<Event>(() => new Event());
    public const int IdFieldNumber = 1;
    private long id_;
    public const int DeviceIdFieldNumber = 2;
    private int deviceId_;
    public const int VendorIdFieldNumber = 3;
    private int vendorId_;
    public const int SeverityFieldNumber = 4;
    private int severity_;
    public const int IsActiveFieldNumber = 5;
    private bool isActive_;
    public const int UtcStartTimeFieldNumber = 6;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcStartTime_;
    public const int UtcEndTimeFieldNumber = 7;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcEndTime_;
    /// <summary>
    /// Field tag = 66, Field No. 8 
    /// </summary>
    public const int ValueFieldNumber = 8;

    /// <summary>
    /// Nullable so that an absent value (null) stays distinct from a present 0.0. Unlike the plain
    /// scalar fields, a non-null 0.0 here is still written.
    /// </summary>
    private double? value_;

    /// <summary>
    /// Codec for the wrapper form of Value. The double travels inside a nested wrapper message, not
    /// as a bare fixed64. The 66 is field 8 shifted left by 3, plus wire type 2 for
    /// length-delimited.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_value_codec = pb::FieldCodec.ForStructWrapper<double>(66);

    public const int StartPositionFieldNumber = 9;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition startPosition_;
    public const int EndPositionFieldNumber = 10;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition endPosition_;
    public const int EventCodeFieldNumber = 11;
    private int eventCode_;
    public const int UtcLastModifiedDateFieldNumber = 12;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModifiedDate_;
    public const int UtcAcknowledgedDateFieldNumber = 13;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcAcknowledgedDate_;
    public const int EventCodeIdFieldNumber = 14;
    private int eventCodeId_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<Event> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Position of this message in the shared descriptor's message list. It must line up with
      // this type's fields for reflection and JSON formatting.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[36]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Event() {
    }

    /// <summary>
    /// Deep copy. Scalars and the nullable Value are copied by value. Each non-null Timestamp and
    /// GnssPosition is cloned, so the copy shares no mutable sub-message with the original. Null
    /// sub-messages stay null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Event(Event other) : this() {
      id_ = other.id_;
      deviceId_ = other.deviceId_;
      vendorId_ = other.vendorId_;
      severity_ = other.severity_;
      isActive_ = other.isActive_;
      UtcStartTime = other.utcStartTime_ != null ? other.UtcStartTime.Clone() : null;
      UtcEndTime = other.utcEndTime_ != null ? other.UtcEndTime.Clone() : null;
      Value = other.Value;
      StartPosition = other.startPosition_ != null ? other.StartPosition.Clone() : null;
      EndPosition = other.endPosition_ != null ? other.EndPosition.Clone() : null;
      eventCode_ = other.eventCode_;
      UtcLastModifiedDate = other.utcLastModifiedDate_ != null ? other.UtcLastModifiedDate.Clone() : null;
      UtcAcknowledgedDate = other.utcAcknowledgedDate_ != null ? other.UtcAcknowledgedDate.Clone() : null;
      eventCodeId_ = other.eventCodeId_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public Event Clone() {
      // Returns an independent deep copy through the copy constructor; changing the clone's
      // sub-messages leaves this instance untouched.
      return new Event(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int VendorId {
      get { return vendorId_; }
      set {
        vendorId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int Severity {
      get { return severity_; }
      set {
        severity_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IsActive {
      get { return isActive_; }
      set {
        isActive_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcStartTime {
      get { return utcStartTime_; }
      set {
        utcStartTime_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcEndTime {
      get { return utcEndTime_; }
      set {
        utcEndTime_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public double? Value {
      get { return value_; }
      set {
        value_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition StartPosition {
      get { return startPosition_; }
      set {
        startPosition_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition EndPosition {
      get { return endPosition_; }
      set {
        endPosition_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int EventCode {
      get { return eventCode_; }
      set {
        eventCode_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModifiedDate {
      get { return utcLastModifiedDate_; }
      set {
        utcLastModifiedDate_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcAcknowledgedDate {
      get { return utcAcknowledgedDate_; }
      set {
        utcAcknowledgedDate_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int EventCodeId {
      get { return eventCodeId_; }
      set {
        eventCodeId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      // Any object that is not an Event, including null, becomes null through the cast and so
      // yields false in the typed overload.
      return Equals(other as Event);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(Event other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Fields are compared in field-number order. Sub-messages go through object.Equals, so two
      // nulls match, while null against a set message does not.
      if (Id != other.Id) return false;
      if (DeviceId != other.DeviceId) return false;
      if (VendorId != other.VendorId) return false;
      if (Severity != other.Severity) return false;
      if (IsActive != other.IsActive) return false;
      if (!object.Equals(UtcStartTime, other.UtcStartTime)) return false;
      if (!object.Equals(UtcEndTime, other.UtcEndTime)) return false;
      // Lifted nullable comparison: null equals only null. So a null Value and a present 0.0 count
      // as different events.
      if (Value != other.Value) return false;
      if (!object.Equals(StartPosition, other.StartPosition)) return false;
      if (!object.Equals(EndPosition, other.EndPosition)) return false;
      if (EventCode != other.EventCode) return false;
      if (!object.Equals(UtcLastModifiedDate, other.UtcLastModifiedDate)) return false;
      if (!object.Equals(UtcAcknowledgedDate, other.UtcAcknowledgedDate)) return false;
      if (EventCodeId != other.EventCodeId) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each non-default field, skipping the same defaults that WriteTo
      // skips, so messages that are Equal always hash alike.
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (VendorId != 0) hash ^= VendorId.GetHashCode();
      if (Severity != 0) hash ^= Severity.GetHashCode();
      if (IsActive != false) hash ^= IsActive.GetHashCode();
      if (utcStartTime_ != null) hash ^= UtcStartTime.GetHashCode();
      if (utcEndTime_ != null) hash ^= UtcEndTime.GetHashCode();
      // A present 0.0 still adds its hash, in line with Equals, which treats 0.0 as distinct from
      // null.
      if (value_ != null) hash ^= Value.GetHashCode();
      if (startPosition_ != null) hash ^= StartPosition.GetHashCode();
      if (endPosition_ != null) hash ^= EndPosition.GetHashCode();
      if (EventCode != 0) hash ^= EventCode.GetHashCode();
      if (utcLastModifiedDate_ != null) hash ^= UtcLastModifiedDate.GetHashCode();
      if (utcAcknowledgedDate_ != null) hash ^= UtcAcknowledgedDate.GetHashCode();
      if (EventCodeId != 0) hash ^= EventCodeId.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      // Renders the message as diagnostic JSON built from the descriptor.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in ascending field-number order, each as a one-byte tag (field number shifted
    /// left 3, plus wire type) followed by its payload. Fields at their default are left out. For
    /// example, Id = 5 becomes tag 8 (field 1, varint), then the byte 5.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(Id);
      }
      if (DeviceId != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(DeviceId);
      }
      if (VendorId != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(VendorId);
      }
      if (Severity != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(Severity);
      }
      if (IsActive != false) {
        output.WriteRawTag(40);
        output.WriteBool(IsActive);
      }
      // A set Timestamp is written as tag 50 (field 6, length-delimited), then its length and
      // body. This happens even when its seconds and nanos are both zero, because presence is
      // decided by null.
      if (utcStartTime_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(UtcStartTime);
      }
      if (utcEndTime_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(UtcEndTime);
      }
      if (value_ != null) {
        // Writes tag 66, the wrapper length and the wrapped double. A Value of 0.0 is still
        // emitted, because presence is tracked by null rather than by zero.
        _single_value_codec.WriteTagAndValue(output, Value);
      }
      if (startPosition_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(StartPosition);
      }
      if (endPosition_ != null) {
        output.WriteRawTag(82);
        output.WriteMessage(EndPosition);
      }
      if (EventCode != 0) {
        output.WriteRawTag(88);
        output.WriteInt32(EventCode);
      }
      if (utcLastModifiedDate_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(UtcLastModifiedDate);
      }
      if (utcAcknowledgedDate_ != null) {
        output.WriteRawTag(106);
        output.WriteMessage(UtcAcknowledgedDate);
      }
      if (EventCodeId != 0) {
        output.WriteRawTag(112);
        output.WriteInt32(EventCodeId);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        // A negative Id costs the full 10 varint bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (DeviceId != 0) {
        // A negative int32 is sign-extended to 64 bits on the wire, so it costs 10 bytes rather
        // than 5. The same holds for VendorId, Severity, EventCode and EventCodeId.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (VendorId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(VendorId);
      }
      if (Severity != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Severity);
      }
      if (IsActive != false) {
        // One tag byte plus one byte for the bool, which is only written when true.
        size += 1 + 1;
      }
      if (utcStartTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcStartTime);
      }
      if (utcEndTime_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcEndTime);
      }
      if (value_ != null) {
        // The codec's size already includes the tag, so no extra 1 is added here.
        size += _single_value_codec.CalculateSizeWithTag(Value);
      }
      if (startPosition_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartPosition);
      }
      if (endPosition_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(EndPosition);
      }
      if (EventCode != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(EventCode);
      }
      if (utcLastModifiedDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModifiedDate);
      }
      if (utcAcknowledgedDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcAcknowledgedDate);
      }
      if (EventCodeId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(EventCodeId);
      }
      return size;
    }

    /// <summary>
    /// Copies into this instance every field of other that is not at its default. Fields that other
    /// leaves at zero, false or null keep this instance's values, and a null other is ignored.
    /// Sub-messages are merged field by field into this instance's own objects, created first when
    /// absent, so other's objects are never stored here.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(Event other) {
      if (other == null) {
        return;
      }
      // Example: merging an other whose Id is 0 into an Event with Id 7 leaves 7, since a zero Id
      // cannot signal an overwrite.
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      if (other.VendorId != 0) {
        VendorId = other.VendorId;
      }
      if (other.Severity != 0) {
        Severity = other.Severity;
      }
      if (other.IsActive != false) {
        IsActive = other.IsActive;
      }
      if (other.utcStartTime_ != null) {
        if (utcStartTime_ == null) {
          utcStartTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcStartTime.MergeFrom(other.UtcStartTime);
      }
      if (other.utcEndTime_ != null) {
        if (utcEndTime_ == null) {
          utcEndTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcEndTime.MergeFrom(other.UtcEndTime);
      }
      if (other.value_ != null) {
        // A present 0.0 from other replaces only a null. If this Value is already 4.5, merging
        // other.Value = 0.0 keeps 4.5, while other.Value = 2.0 replaces it.
        if (value_ == null || other.Value != 0D) {
          Value = other.Value;
        }
      }
      if (other.startPosition_ != null) {
        if (startPosition_ == null) {
          startPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        StartPosition.MergeFrom(other.StartPosition);
      }
      if (other.endPosition_ != null) {
        if (endPosition_ == null) {
          endPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        EndPosition.MergeFrom(other.EndPosition);
      }
      if (other.EventCode != 0) {
        EventCode = other.EventCode;
      }
      if (other.utcLastModifiedDate_ != null) {
        if (utcLastModifiedDate_ == null) {
          utcLastModifiedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLastModifiedDate.MergeFrom(other.UtcLastModifiedDate);
      }
      if (other.utcAcknowledgedDate_ != null) {
        if (utcAcknowledgedDate_ == null) {
          utcAcknowledgedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcAcknowledgedDate.MergeFrom(other.UtcAcknowledgedDate);
      }
      if (other.EventCodeId != 0) {
        EventCodeId = other.EventCodeId;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      // Reads tags until ReadTag returns 0 at the end of input. A scalar field that appears twice
      // keeps its last value, while repeated sub-message entries are merged into the same
      // instance.
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag not listed is skipped by its wire type, and reading continues at the next
            // field. This includes a known field number arriving with an unexpected wire type,
            // since the case labels match full tags.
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
            VendorId = input.ReadInt32();
            break;
          }
          case 32: {
            Severity = input.ReadInt32();
            break;
          }
          case 40: {
            IsActive = input.ReadBool();
            break;
          }
          case 50: {
            // Created lazily, so a Timestamp seen several times in one input is merged into one
            // instance instead of being replaced.
            if (utcStartTime_ == null) {
              utcStartTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcStartTime_);
            break;
          }
          case 58: {
            if (utcEndTime_ == null) {
              utcEndTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcEndTime_);
            break;
          }
          case 66: {
            // Decodes the nested wrapper. As in MergeFrom(Event), a decoded 0.0 only replaces a
            // null, so a later 0.0 does not clear an earlier non-zero value from the same stream.
            double? value = _single_value_codec.Read(input);
            if (value_ == null || value != 0D) {
              Value = value;
            }
            break;
          }
          case 74: {
            if (startPosition_ == null) {
              startPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(startPosition_);
            break;
          }
          case 82: {
            if (endPosition_ == null) {
              endPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(endPosition_);
            break;
          }
          case 88: {
            EventCode = input.ReadInt32();
            break;
          }
          case 98: {
            if (utcLastModifiedDate_ == null) {
              utcLastModifiedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModifiedDate_);
            break;
          }
          case 106: {
            if (utcAcknowledgedDate_ == null) {
              utcAcknowledgedDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcAcknowledgedDate_);
            break;
          }
          case 112: {
            EventCodeId = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Groups Events under one source string and one query start time. Content is an ordered list
  /// that callers change in place.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class EventCache : pb::IMessage<EventCache> {
    private static readonly pb::MessageParser<EventCache> _parser = new pb::MessageParser<EventCache>(() => new EventCache());
    public const int SourceIdentificationStringFieldNumber = 1;
    /// <summary>
    /// Starts as an empty string rather than null. The setter rejects null, so the Length checks
    /// below never meet a null.
    /// </summary>
    private string sourceIdentificationString_ = "";
    /// <summary>
    /// Field numbers jump from 1 to 4, so tags for fields 2 and 3 are unknown here and the reader
    /// skips them.
    /// </summary>
    public const int UtcQueryStartFieldNumber = 4;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcQueryStart_;
    public const int ContentFieldNumber = 5;
    /// <summary>
    /// Readonly and exposed only through a getter, so callers add or remove items in place and
    /// cannot swap in another list.
    /// </summary>
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Event> content_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Event>();
    /// <summary>
    /// 42 is field 5 with the length-delimited wire type. Each Event is written as its own tagged,
    /// length-prefixed entry, one per list item.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Event> _repeated_content_codec
        = pb::FieldCodec.ForMessage(42, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Event.Parser);

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<EventCache> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[37]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public EventCache() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public EventCache(EventCache other) : this() {
      sourceIdentificationString_ = other.sourceIdentificationString_;
      UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
      // RepeatedField.Clone clones each Event, so the copy's list and its events can change
      // without touching the original.
      content_ = other.content_.Clone();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public EventCache Clone() {
      return new EventCache(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string SourceIdentificationString {
      get { return sourceIdentificationString_; }
      set {
        // Throws ArgumentNullException on null. Use an empty string for no source; WriteTo then
        // leaves the field out.
        sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcQueryStart {
      get { return utcQueryStart_; }
      set {
        utcQueryStart_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Event> Content {
      get { return content_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as EventCache);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(EventCache other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Ordinal string comparison, so a difference in letter case makes two caches unequal.
      if (SourceIdentificationString != other.SourceIdentificationString) return false;
      if (!object.Equals(UtcQueryStart, other.UtcQueryStart)) return false;
      // Compares count and then each Event in order, so the same events in a different order are
      // unequal.
      if(!content_.Equals(other.content_)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      if (SourceIdentificationString.Length != 0) hash ^= SourceIdentificationString.GetHashCode();
      if (utcQueryStart_ != null) hash ^= UtcQueryStart.GetHashCode();
      // The list hash is always mixed in, even when the list is empty, and it depends on element
      // order, in line with Equals.
      hash ^= content_.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      // Written as tag 10 (field 1, length-delimited) with a UTF-8 length prefix. An empty source
      // is skipped entirely.
      if (SourceIdentificationString.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(UtcQueryStart);
      }
      // Writes each Event as tag 42, then its size from Event.CalculateSize, then its bytes. An
      // empty list writes nothing.
      content_.WriteTo(output, _repeated_content_codec);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (SourceIdentificationString.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcQueryStart);
      }
      // Adds one tag byte and one length prefix per Event, on top of each Event's own size.
      size += content_.CalculateSize(_repeated_content_codec);
      return size;
    }

    /// <summary>
    /// A non-empty source overwrites this one, and the query start is merged in place. Other's
    /// events are appended after this cache's own, so merging the same cache twice leaves its
    /// events in the list twice.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(EventCache other) {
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
    /// Parses one Event per tag-42 entry and appends it, so events pile up in stream order. Reading
    /// into a cache that already holds events adds to Content rather than replacing it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            // A repeated source string in the input keeps the last one read. A decoded string is
            // never null, so the setter's null check passes.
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
            content_.AddEntriesFrom(input, _repeated_content_codec);
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
