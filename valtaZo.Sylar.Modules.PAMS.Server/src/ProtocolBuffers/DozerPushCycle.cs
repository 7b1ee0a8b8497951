/*
 * Defines the protobuf message for one dozer push cycle and handles copying, equality, hashing,
 * binary encoding, size calculation and merging for it. Each field is stored in a private backing
 * field and exposed through a plain property. Plain numbers and the bool are left out of the
 * encoding when they hold their default value, and nested messages are left out when null. The six
 * float fields are optional: null means absent, so zero can still be sent as a real value.
 * WriteTo, CalculateSize and the stream MergeFrom must agree on every field number and tag,
 * because CalculateSize predicts exactly the bytes WriteTo emits.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  /// <summary>
  /// Message describing a single dozer push cycle.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class DozerPushCycle : pb::IMessage<DozerPushCycle> {

    /// <summary>
    /// Shared parser: it builds a fresh empty instance through the factory and then fills it with
    /// the stream MergeFrom, so parsing always starts from defaults.
    /// </summary>
    private static readonly pb::MessageParser<DozerPushCycle> _parser = new pb::MessageParser<DozerPushCycle>(() => new DozerPushCycle());

    /// <summary>
    /// Field number for the "Id" field.
    /// </summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// For plain scalar fields such as this one, zero counts as "not set". It is never written and
    /// cannot be told apart from absent after a round trip.
    /// </summary>
    private long id_;

    /// <summary>
    /// Field number for the "DeviceId" field.
    /// </summary>
    public const int DeviceIdFieldNumber = 2;
    private int deviceId_;

    /// <summary>
    /// Field number for the "MaterialId" field.
    /// </summary>
    public const int MaterialIdFieldNumber = 3;
    private int materialId_;

    /// <summary>
    /// Field number for the "WorkDuration" field.
    /// </summary>
    public const int WorkDurationFieldNumber = 4;
    /// <summary>
    /// Nested message fields such as this Duration use null for "absent". Only non-null values are
    /// encoded, hashed or merged.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Duration workDuration_;

    /// <summary>
    /// Field number for the "IdleDuration" field.
    /// </summary>
    public const int IdleDurationFieldNumber = 5;
    private global::Google.Protobuf.WellKnownTypes.Duration idleDuration_;

    /// <summary>
    /// Field number for the "FuelUsed" field.
    /// </summary>
    public const int FuelUsedFieldNumber = 6;
    /// <summary>
    /// The wrapper codec encodes the float as a nested FloatValue message under tag 50, which is
    /// field 6 shifted left by three bits and combined with wire type 2 (6*8+2). This is what lets
    /// null and 0 be told apart on the wire.
    /// </summary>
    private static readonly pb::FieldCodec<float?> _single_fuelUsed_codec
        = pb::FieldCodec.ForStructWrapper<float>(50);
    /// <summary>
    /// Null means FuelUsed is absent. A value of 0 is still a present value and is written, unlike
    /// the zero of Id or DeviceId.
    /// </summary>
    private float? fuelUsed_;

    /// <summary>
    /// Field number for the "GpsDistanceTravelled" field.
    /// </summary>
    public const int GpsDistanceTravelledFieldNumber = 7;
    /// <summary>
    /// Same wrapper scheme as the fuel codec: tag 58 is 7*8+2 for field 7. Each later float codec
    /// adds 8 to the tag, up to 90 for field 11.
    /// </summary>
    private static readonly pb::FieldCodec<float?> _single_gpsDistanceTravelled_codec
        = pb::FieldCodec.ForStructWrapper<float>(58);
    private float? gpsDistanceTravelled_;

    /// <summary>
    /// Field number for the "TrackDistanceTravelled" field.
    /// </summary>
    public const int TrackDistanceTravelledFieldNumber = 8;
    private static readonly pb::FieldCodec<float?> _single_trackDistanceTravelled_codec
        = pb::FieldCodec.ForStructWrapper<float>(66);
    private float? trackDistanceTravelled_;

    /// <summary>
    /// Field number for the "AverageRollAngle" field.
    /// </summary>
    public const int AverageRollAngleFieldNumber = 9;
    private static readonly pb::FieldCodec<float?> _single_averageRollAngle_codec
        = pb::FieldCodec.ForStructWrapper<float>(74);
    private float? averageRollAngle_;

    /// <summary>
    /// Field number for the "AveragePitchAngle" field.
    /// </summary>
    public const int AveragePitchAngleFieldNumber = 10;
    private static readonly pb::FieldCodec<float?> _single_averagePitchAngle_codec
        = pb::FieldCodec.ForStructWrapper<float>(82);
    private float? averagePitchAngle_;

    /// <summary>
    /// Field number for the "VolumePushed" field.
    /// </summary>
    public const int VolumePushedFieldNumber = 11;
    private static readonly pb::FieldCodec<float?> _single_volumePushed_codec
        = pb::FieldCodec.ForStructWrapper<float>(90);
    private float? volumePushed_;

    /// <summary>
    /// Field number for the "UtcStartDate" field.
    /// </summary>
    public const int UtcStartDateFieldNumber = 12;
    /// <summary>
    /// Timestamp fields hold a reference to a mutable Timestamp message. Null means the field is
    /// absent and is not written.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcStartDate_;

    /// <summary>
    /// Field number for the "UtcPushStartDate" field.
    /// </summary>
    public const int UtcPushStartDateFieldNumber = 13;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcPushStartDate_;

    /// <summary>
    /// Field number for the "UtcPushEndDate" field.
    /// </summary>
    public const int UtcPushEndDateFieldNumber = 14;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcPushEndDate_;

    /// <summary>
    /// Field number for the "UtcEndDate" field.
    /// </summary>
    public const int UtcEndDateFieldNumber = 15;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcEndDate_;

    /// <summary>
    /// Field number for the "StartPosition" field.
    /// </summary>
    public const int StartPositionFieldNumber = 16;
    /// <summary>
    /// The four GnssPosition fields have field numbers of 16 or more, so each one needs a two-byte
    /// tag when written.
    /// </summary>
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition startPosition_;

    /// <summary>
    /// Field number for the "PushStartPosition" field.
    /// </summary>
    public const int PushStartPositionFieldNumber = 17;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition pushStartPosition_;

    /// <summary>
    /// Field number for the "PushEndPosition" field.
    /// </summary>
    public const int PushEndPositionFieldNumber = 18;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition pushEndPosition_;

    /// <summary>
    /// Field number for the "EndPosition" field.
    /// </summary>
    public const int EndPositionFieldNumber = 19;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition endPosition_;

    /// <summary>
    /// Field number for the "Flags" field.
    /// </summary>
    public const int FlagsFieldNumber = 20;
    /// <summary>
    /// Written as an unsigned varint under field 20. Zero is not written, and a zero in a merge
    /// source leaves the current value unchanged.
    /// </summary>
    private uint flags_;

    /// <summary>
    /// Field number for the "IsEnabled" field.
    /// </summary>
    public const int IsEnabledFieldNumber = 21;
    /// <summary>
    /// False is the default and is never written. As a result, neither form of MergeFrom can change
    /// a true value back to false.
    /// </summary>
    private bool isEnabled_;

    /// <summary>
    /// Field number for the "UtcCreated" field.
    /// </summary>
    public const int UtcCreatedFieldNumber = 22;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcCreated_;

    /// <summary>
    /// Field number for the "UtcLastModified" field.
    /// </summary>
    public const int UtcLastModifiedFieldNumber = 23;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;

    /// <summary>
    /// Gets the parser.
    /// </summary>
    public static pb::MessageParser<DozerPushCycle> Parser { get { return _parser; } }

    /// <summary>
    /// Gets the descriptor.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor
    {
      // Looks up this message's descriptor by position in the generated file descriptor's message
      // list. Index 32 must match where this message sits in that list, or reflection and JSON
      // formatting would use the wrong type.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[32]; }
    }

    /// <summary>
    /// Explicit interface implementation that forwards to the static Descriptor, so generic
    /// IMessage code sees the same descriptor.
    /// </summary>
    pbr::MessageDescriptor pb::IMessage.Descriptor
    {
      get { return Descriptor; }
    }

    /// <summary>
    /// Constructs a new instance.
    /// </summary>
    public DozerPushCycle() {
    }

    /// <summary>
    /// Constructs a new instance.
    /// </summary>
    public DozerPushCycle(DozerPushCycle other) : this() {
      // Scalars and value types are copied directly. The nested message fields below are cloned so
      // the copy shares no mutable sub-objects with the source.
      id_ = other.id_;
      deviceId_ = other.deviceId_;
      materialId_ = other.materialId_;
      // The null check is done on the backing field, and only a present Duration is cloned. An
      // absent field stays null in the copy instead of becoming an empty message.
      WorkDuration = other.workDuration_ != null ? other.WorkDuration.Clone() : null;
      IdleDuration = other.idleDuration_ != null ? other.IdleDuration.Clone() : null;
      // Nullable floats are value types, so assigning copies the value, null included.
      FuelUsed = other.FuelUsed;
      GpsDistanceTravelled = other.GpsDistanceTravelled;
      TrackDistanceTravelled = other.TrackDistanceTravelled;
      AverageRollAngle = other.AverageRollAngle;
      AveragePitchAngle = other.AveragePitchAngle;
      VolumePushed = other.VolumePushed;
      UtcStartDate = other.utcStartDate_ != null ? other.UtcStartDate.Clone() : null;
      UtcPushStartDate = other.utcPushStartDate_ != null ? other.UtcPushStartDate.Clone() : null;
      UtcPushEndDate = other.utcPushEndDate_ != null ? other.UtcPushEndDate.Clone() : null;
      UtcEndDate = other.utcEndDate_ != null ? other.UtcEndDate.Clone() : null;
      StartPosition = other.startPosition_ != null ? other.StartPosition.Clone() : null;
      PushStartPosition = other.pushStartPosition_ != null ? other.PushStartPosition.Clone() : null;
      PushEndPosition = other.pushEndPosition_ != null ? other.PushEndPosition.Clone() : null;
      EndPosition = other.endPosition_ != null ? other.EndPosition.Clone() : null;
      // Flags and IsEnabled are copied straight into their backing fields.
      flags_ = other.flags_;
      isEnabled_ = other.isEnabled_;
      UtcCreated = other.utcCreated_ != null ? other.UtcCreated.Clone() : null;
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
    }

    /// <summary>
    /// Creates a deep clone of this object.
    /// </summary>
    public DozerPushCycle Clone() {
      // Deep copy through the copy constructor, so later changes to nested Timestamps or positions
      // on either object do not affect the other.
      return new DozerPushCycle(this);
    }

    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the device identifier.
    /// </summary>
    public int DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the material identifier.
    /// </summary>
    public int MaterialId {
      get { return materialId_; }
      set {
        materialId_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the work duration.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Duration WorkDuration {
      get { return workDuration_; }
      set {
        // The setter stores the given reference without copying or validating it. Changing the
        // assigned Duration later also changes this message, and assigning null removes the field
        // from the encoding.
        workDuration_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the idle duration.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Duration IdleDuration {
      get { return idleDuration_; }
      set {
        idleDuration_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the fuel used.
    /// </summary>
    public float? FuelUsed {
      get { return fuelUsed_; }
      set {
        // Assigning null marks the field absent, so WriteTo skips it. Assigning 0 keeps it
        // present, so a wrapped zero is written.
        fuelUsed_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the GPS distance travelled.
    /// </summary>
    public float? GpsDistanceTravelled {
      get { return gpsDistanceTravelled_; }
      set {
        gpsDistanceTravelled_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the track distance travelled.
    /// </summary>
    public float? TrackDistanceTravelled {
      get { return trackDistanceTravelled_; }
      set {
        trackDistanceTravelled_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the average roll angle.
    /// </summary>
    public float? AverageRollAngle {
      get { return averageRollAngle_; }
      set {
        averageRollAngle_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the average pitch angle.
    /// </summary>
    public float? AveragePitchAngle {
      get { return averagePitchAngle_; }
      set {
        averagePitchAngle_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the volume pushed.
    /// </summary>
    public float? VolumePushed {
      get { return volumePushed_; }
      set {
        volumePushed_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the utc start date.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcStartDate {
      get { return utcStartDate_; }
      set {
        // Stores the Timestamp by reference, as with the other message setters. Clone the value
        // first if the caller will reuse and change it.
        utcStartDate_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the utc push start date.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcPushStartDate {
      get { return utcPushStartDate_; }
      set {
        utcPushStartDate_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the utc push end date.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcPushEndDate {
      get { return utcPushEndDate_; }
      set {
        utcPushEndDate_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the utc end date.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcEndDate {
      get { return utcEndDate_; }
      set {
        utcEndDate_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the start position.
    /// </summary>
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition StartPosition {
      get { return startPosition_; }
      set {
        startPosition_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the push start position.
    /// </summary>
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition PushStartPosition {
      get { return pushStartPosition_; }
      set {
        pushStartPosition_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the push end position.
    /// </summary>
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition PushEndPosition {
      get { return pushEndPosition_; }
      set {
        pushEndPosition_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the end position.
    /// </summary>
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition EndPosition {
      get { return endPosition_; }
      set {
        endPosition_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the flags.
    /// </summary>
    public uint Flags {
      get { return flags_; }
      set {
        flags_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the is enabled.
    /// </summary>
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the utc created.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcCreated {
      get { return utcCreated_; }
      set {
        utcCreated_ = value;
      }
    }

    /// <summary>
    /// Gets or sets the utc last modified.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    /// <summary>
    /// Returns true if the specified object is equal to the current object.
    /// </summary>
    public override bool Equals(object other) {
      // The "as" cast turns any object of another type into null, which the typed Equals then
      // reports as not equal.
      return Equals(other as DozerPushCycle);
    }

    /// <summary>
    /// Returns true if the specified object is equal to the current object.
    /// </summary>
    public bool Equals(DozerPushCycle other) {
      // A null argument is never equal, even when this instance holds only defaults.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // The same instance is equal to itself without comparing the fields one by one.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Every field is compared, field-number order, returning false at the first difference.
      if (Id != other.Id) return false;
      if (DeviceId != other.DeviceId) return false;
      if (MaterialId != other.MaterialId) return false;
      // object.Equals treats two nulls as equal and a null against an empty message as different.
      // Otherwise it uses the nested message's own Equals.
      if (!object.Equals(WorkDuration, other.WorkDuration)) return false;
      if (!object.Equals(IdleDuration, other.IdleDuration)) return false;
      // Nullable comparison: null equals only null, so an absent value and a present 0 are
      // different. Two present values compare as floats.
      if (FuelUsed != other.FuelUsed) return false;
      if (GpsDistanceTravelled != other.GpsDistanceTravelled) return false;
      if (TrackDistanceTravelled != other.TrackDistanceTravelled) return false;
      if (AverageRollAngle != other.AverageRollAngle) return false;
      if (AveragePitchAngle != other.AveragePitchAngle) return false;
      if (VolumePushed != other.VolumePushed) return false;
      if (!object.Equals(UtcStartDate, other.UtcStartDate)) return false;
      if (!object.Equals(UtcPushStartDate, other.UtcPushStartDate)) return false;
      if (!object.Equals(UtcPushEndDate, other.UtcPushEndDate)) return false;
      if (!object.Equals(UtcEndDate, other.UtcEndDate)) return false;
      if (!object.Equals(StartPosition, other.StartPosition)) return false;
      if (!object.Equals(PushStartPosition, other.PushStartPosition)) return false;
      if (!object.Equals(PushEndPosition, other.PushEndPosition)) return false;
      if (!object.Equals(EndPosition, other.EndPosition)) return false;
      if (Flags != other.Flags) return false;
      if (IsEnabled != other.IsEnabled) return false;
      if (!object.Equals(UtcCreated, other.UtcCreated)) return false;
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      // Reached only when all 23 fields match.
      return true;
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in the hash of each field that would be written. Fields at
      // their default value are skipped, so two equal messages always give the same result.
      int hash = 1;
      // Zero is skipped here, matching WriteTo, so an Id of 0 adds nothing to the hash.
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (MaterialId != 0) hash ^= MaterialId.GetHashCode();
      // Null message fields add nothing. Present ones add the nested message's own hash, which
      // depends on its contents.
      if (workDuration_ != null) hash ^= WorkDuration.GetHashCode();
      if (idleDuration_ != null) hash ^= IdleDuration.GetHashCode();
      // Skipped only when null. A present 0 still adds the hash of 0F.
      if (fuelUsed_ != null) hash ^= FuelUsed.GetHashCode();
      if (gpsDistanceTravelled_ != null) hash ^= GpsDistanceTravelled.GetHashCode();
      if (trackDistanceTravelled_ != null) hash ^= TrackDistanceTravelled.GetHashCode();
      if (averageRollAngle_ != null) hash ^= AverageRollAngle.GetHashCode();
      if (averagePitchAngle_ != null) hash ^= AveragePitchAngle.GetHashCode();
      if (volumePushed_ != null) hash ^= VolumePushed.GetHashCode();
      if (utcStartDate_ != null) hash ^= UtcStartDate.GetHashCode();
      if (utcPushStartDate_ != null) hash ^= UtcPushStartDate.GetHashCode();
      if (utcPushEndDate_ != null) hash ^= UtcPushEndDate.GetHashCode();
      if (utcEndDate_ != null) hash ^= UtcEndDate.GetHashCode();
      if (startPosition_ != null) hash ^= StartPosition.GetHashCode();
      if (pushStartPosition_ != null) hash ^= PushStartPosition.GetHashCode();
      if (pushEndPosition_ != null) hash ^= PushEndPosition.GetHashCode();
      if (endPosition_ != null) hash ^= EndPosition.GetHashCode();
      if (Flags != 0) hash ^= Flags.GetHashCode();
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      if (utcCreated_ != null) hash ^= UtcCreated.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      // XOR does not depend on order. Swapping two fields whose hashes happen to be equal leaves
      // the result unchanged, which is allowed for a hash.
      return hash;
    }

    /// <summary>
    /// Converts the value to a string.
    /// </summary>
    public override string ToString() {
      // Renders the message as JSON for display, using the library's diagnostic formatter.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes the fields to the codec output stream.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      // Fields are written in ascending field-number order. Each is written only when non-default
      // or non-null, mirroring the checks in CalculateSize.
      if (Id != 0L) {
        // Tag 8 is field 1 with wire type 0, the varint type (1*8+0). DeviceId and MaterialId use
        // 16 and 24 the same way.
        output.WriteRawTag(8);
        output.WriteInt64(Id);
      }
      if (DeviceId != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(DeviceId);
      }
      if (MaterialId != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(MaterialId);
      }
      if (workDuration_ != null) {
        // Tag 34 is field 4 with wire type 2, the length-prefixed type (4*8+2). WriteMessage
        // writes the nested message's length and then its bytes.
        output.WriteRawTag(34);
        output.WriteMessage(WorkDuration);
      }
      if (idleDuration_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(IdleDuration);
      }
      if (fuelUsed_ != null) {
        // The codec writes both the tag and the FloatValue wrapper for the unwrapped value, so no
        // raw tag is written here.
        _single_fuelUsed_codec.WriteTagAndValue(output, FuelUsed);
      }
      if (gpsDistanceTravelled_ != null) {
        _single_gpsDistanceTravelled_codec.WriteTagAndValue(output, GpsDistanceTravelled);
      }
      if (trackDistanceTravelled_ != null) {
        _single_trackDistanceTravelled_codec.WriteTagAndValue(output, TrackDistanceTravelled);
      }
      if (averageRollAngle_ != null) {
        _single_averageRollAngle_codec.WriteTagAndValue(output, AverageRollAngle);
      }
      if (averagePitchAngle_ != null) {
        _single_averagePitchAngle_codec.WriteTagAndValue(output, AveragePitchAngle);
      }
      if (volumePushed_ != null) {
        _single_volumePushed_codec.WriteTagAndValue(output, VolumePushed);
      }
      if (utcStartDate_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(UtcStartDate);
      }
      if (utcPushStartDate_ != null) {
        output.WriteRawTag(106);
        output.WriteMessage(UtcPushStartDate);
      }
      if (utcPushEndDate_ != null) {
        output.WriteRawTag(114);
        output.WriteMessage(UtcPushEndDate);
      }
      if (utcEndDate_ != null) {
        output.WriteRawTag(122);
        output.WriteMessage(UtcEndDate);
      }
      if (startPosition_ != null) {
        // Field 16 with wire type 2 gives 130. Because 130 needs more than seven bits, its varint
        // takes two bytes: 130 (low bits with the continuation bit set) followed by 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(StartPosition);
      }
      if (pushStartPosition_ != null) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(PushStartPosition);
      }
      if (pushEndPosition_ != null) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(PushEndPosition);
      }
      if (endPosition_ != null) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(EndPosition);
      }
      if (Flags != 0) {
        output.WriteRawTag(160, 1);
        output.WriteUInt32(Flags);
      }
      if (IsEnabled != false) {
        // Tag 168 is field 21 with wire type 0 (21*8+0), encoded as the two bytes 168 and 1. The
        // bool itself always takes one byte.
        output.WriteRawTag(168, 1);
        output.WriteBool(IsEnabled);
      }
      if (utcCreated_ != null) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(UtcCreated);
      }
      if (utcLastModified_ != null) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(UtcLastModified);
      }
    }

    /// <summary>
    /// Gets the size of the message.
    /// </summary>
    public int CalculateSize() {
      // Must add exactly the bytes WriteTo emits for the same field state. A mismatch would make
      // the length prefix written by an enclosing message wrong.
      int size = 0;
      if (Id != 0L) {
        // One byte for the tag plus the varint length of the value. For example, Id 300 costs 1 +
        // 2 = 3 bytes, and a negative Id costs 1 + 10 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (DeviceId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (MaterialId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaterialId);
      }
      if (workDuration_ != null) {
        // ComputeMessageSize includes the nested message's length prefix and body, so only the one
        // tag byte is added here.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(WorkDuration);
      }
      if (idleDuration_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(IdleDuration);
      }
      if (fuelUsed_ != null) {
        size += _single_fuelUsed_codec.CalculateSizeWithTag(FuelUsed);
      }
      if (gpsDistanceTravelled_ != null) {
        size += _single_gpsDistanceTravelled_codec.CalculateSizeWithTag(GpsDistanceTravelled);
      }
      if (trackDistanceTravelled_ != null) {
        size += _single_trackDistanceTravelled_codec.CalculateSizeWithTag(TrackDistanceTravelled);
      }
      if (averageRollAngle_ != null) {
        size += _single_averageRollAngle_codec.CalculateSizeWithTag(AverageRollAngle);
      }
      if (averagePitchAngle_ != null) {
        size += _single_averagePitchAngle_codec.CalculateSizeWithTag(AveragePitchAngle);
      }
      if (volumePushed_ != null) {
        size += _single_volumePushed_codec.CalculateSizeWithTag(VolumePushed);
      }
      if (utcStartDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcStartDate);
      }
      if (utcPushStartDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcPushStartDate);
      }
      if (utcPushEndDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcPushEndDate);
      }
      if (utcEndDate_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcEndDate);
      }
      if (startPosition_ != null) {
        // Two tag bytes, because field numbers 16 to 23 encode to tags of 128 or more, matching
        // the two-byte raw tags in WriteTo.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(StartPosition);
      }
      if (pushStartPosition_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PushStartPosition);
      }
      if (pushEndPosition_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PushEndPosition);
      }
      if (endPosition_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(EndPosition);
      }
      if (Flags != 0) {
        size += 2 + pb::CodedOutputStream.ComputeUInt32Size(Flags);
      }
      if (IsEnabled != false) {
        // Two tag bytes plus one byte for the bool value, which is always 3 bytes in total when
        // IsEnabled is true.
        size += 2 + 1;
      }
      if (utcCreated_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcCreated);
      }
      if (utcLastModified_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      // Returns 0 for a message whose fields are all default or null, matching the empty output
      // WriteTo produces in that case.
      return size;
    }

    /// <summary>
    /// Merges the specified other.
    /// </summary>
    public void MergeFrom(DozerPushCycle other) {
      // Merging from null leaves this instance unchanged.
      if (other == null) {
        return;
      }
      // Scalars are overwritten only by non-default source values. For example, if this Id is 5
      // and other.Id is 0, the result stays 5, so a merge can never reset a scalar to zero.
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      if (other.MaterialId != 0) {
        MaterialId = other.MaterialId;
      }
      if (other.workDuration_ != null) {
        // An empty Duration is created first when this side has none, so the recursive merge below
        // has a target to copy into.
        if (workDuration_ == null) {
          workDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        // Merges the nested messages recursively instead of replacing the reference. The source's
        // Duration object is therefore never shared with this instance.
        WorkDuration.MergeFrom(other.WorkDuration);
      }
      if (other.idleDuration_ != null) {
        if (idleDuration_ == null) {
          idleDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        IdleDuration.MergeFrom(other.IdleDuration);
      }
      if (other.fuelUsed_ != null) {
        // A present source value replaces an absent local one, but a source 0 does not overwrite
        // an existing local value. For example, local 3.5 with source 0 stays 3.5, while local
        // null with source 0 becomes 0.
        if (fuelUsed_ == null || other.FuelUsed != 0F) {
          FuelUsed = other.FuelUsed;
        }
      }
      if (other.gpsDistanceTravelled_ != null) {
        if (gpsDistanceTravelled_ == null || other.GpsDistanceTravelled != 0F) {
          GpsDistanceTravelled = other.GpsDistanceTravelled;
        }
      }
      if (other.trackDistanceTravelled_ != null) {
        if (trackDistanceTravelled_ == null || other.TrackDistanceTravelled != 0F) {
          TrackDistanceTravelled = other.TrackDistanceTravelled;
        }
      }
      if (other.averageRollAngle_ != null) {
        if (averageRollAngle_ == null || other.AverageRollAngle != 0F) {
          AverageRollAngle = other.AverageRollAngle;
        }
      }
      if (other.averagePitchAngle_ != null) {
        if (averagePitchAngle_ == null || other.AveragePitchAngle != 0F) {
          AveragePitchAngle = other.AveragePitchAngle;
        }
      }
      if (other.volumePushed_ != null) {
        if (volumePushed_ == null || other.VolumePushed != 0F) {
          VolumePushed = other.VolumePushed;
        }
      }
      if (other.utcStartDate_ != null) {
        if (utcStartDate_ == null) {
          utcStartDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcStartDate.MergeFrom(other.UtcStartDate);
      }
      if (other.utcPushStartDate_ != null) {
        if (utcPushStartDate_ == null) {
          utcPushStartDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcPushStartDate.MergeFrom(other.UtcPushStartDate);
      }
      if (other.utcPushEndDate_ != null) {
        if (utcPushEndDate_ == null) {
          utcPushEndDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcPushEndDate.MergeFrom(other.UtcPushEndDate);
      }
      if (other.utcEndDate_ != null) {
        if (utcEndDate_ == null) {
          utcEndDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcEndDate.MergeFrom(other.UtcEndDate);
      }
      if (other.startPosition_ != null) {
        if (startPosition_ == null) {
          startPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        StartPosition.MergeFrom(other.StartPosition);
      }
      if (other.pushStartPosition_ != null) {
        if (pushStartPosition_ == null) {
          pushStartPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        PushStartPosition.MergeFrom(other.PushStartPosition);
      }
      if (other.pushEndPosition_ != null) {
        if (pushEndPosition_ == null) {
          pushEndPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        PushEndPosition.MergeFrom(other.PushEndPosition);
      }
      if (other.endPosition_ != null) {
        if (endPosition_ == null) {
          endPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        EndPosition.MergeFrom(other.EndPosition);
      }
      // As with the other scalars, a zero Flags in the source leaves the current Flags unchanged.
      if (other.Flags != 0) {
        Flags = other.Flags;
      }
      // Only a true source value is applied, so merging can set IsEnabled but never clear it.
      if (other.IsEnabled != false) {
        IsEnabled = other.IsEnabled;
      }
      if (other.utcCreated_ != null) {
        if (utcCreated_ == null) {
          utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcCreated.MergeFrom(other.UtcCreated);
      }
      if (other.utcLastModified_ != null) {
        if (utcLastModified_ == null) {
          utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLastModified.MergeFrom(other.UtcLastModified);
      }
    }

    /// <summary>
    /// Merges the fields from the codec input stream.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Reads tags until ReadTag returns 0, which marks the end of the input or of the current
      // nested message's limit. When the same tag appears more than once, later scalar values
      // overwrite earlier ones.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Tags not listed below are skipped along with their data, so fields added by a newer
          // sender do not break parsing.
          default:
            input.SkipLastField();
            break;
          // Each case value is the full tag, field number times 8 plus wire type. Only the
          // expected wire type is matched, so a field 1 sent with another wire type falls to the
          // default case and is skipped.
          case 8: {
            Id = input.ReadInt64();
            break;
          }
          case 16: {
            DeviceId = input.ReadInt32();
            break;
          }
          case 24: {
            MaterialId = input.ReadInt32();
            break;
          }
          // A Duration that already exists, whether set before parsing or from an earlier
          // occurrence of tag 34, is merged into rather than replaced.
          case 34: {
            if (workDuration_ == null) {
              workDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            // Reads the length prefix and then parses exactly that many bytes into the existing
            // instance.
            input.ReadMessage(workDuration_);
            break;
          }
          case 42: {
            if (idleDuration_ == null) {
              idleDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(idleDuration_);
            break;
          }
          case 50: {
            float? value = _single_fuelUsed_codec.Read(input);
            // Uses the same rule as the object merge: an incoming wrapped 0 is kept only when no
            // value is present yet, so a repeated field with 0 does not overwrite an earlier
            // non-zero value.
            if (fuelUsed_ == null || value != 0F) {
              FuelUsed = value;
            }
            break;
          }
          case 58: {
            float? value = _single_gpsDistanceTravelled_codec.Read(input);
            if (gpsDistanceTravelled_ == null || value != 0F) {
              GpsDistanceTravelled = value;
            }
            break;
          }
          case 66: {
            float? value = _single_trackDistanceTravelled_codec.Read(input);
            if (trackDistanceTravelled_ == null || value != 0F) {
              TrackDistanceTravelled = value;
            }
            break;
          }
          case 74: {
            float? value = _single_averageRollAngle_codec.Read(input);
            if (averageRollAngle_ == null || value != 0F) {
              AverageRollAngle = value;
            }
            break;
          }
          case 82: {
            float? value = _single_averagePitchAngle_codec.Read(input);
            if (averagePitchAngle_ == null || value != 0F) {
              AveragePitchAngle = value;
            }
            break;
          }
          case 90: {
            float? value = _single_volumePushed_codec.Read(input);
            if (volumePushed_ == null || value != 0F) {
              VolumePushed = value;
            }
            break;
          }
          case 98: {
            if (utcStartDate_ == null) {
              utcStartDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcStartDate_);
            break;
          }
          case 106: {
            if (utcPushStartDate_ == null) {
              utcPushStartDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcPushStartDate_);
            break;
          }
          case 114: {
            if (utcPushEndDate_ == null) {
              utcPushEndDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcPushEndDate_);
            break;
          }
          case 122: {
            if (utcEndDate_ == null) {
              utcEndDate_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcEndDate_);
            break;
          }
          // The case values for fields 16 to 19 are the decoded tag numbers 130 to 154, even
          // though each is two bytes on the wire.
          case 130: {
            if (startPosition_ == null) {
              startPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(startPosition_);
            break;
          }
          case 138: {
            if (pushStartPosition_ == null) {
              pushStartPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(pushStartPosition_);
            break;
          }
          case 146: {
            if (pushEndPosition_ == null) {
              pushEndPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(pushEndPosition_);
            break;
          }
          case 154: {
            if (endPosition_ == null) {
              endPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(endPosition_);
            break;
          }
          // Tag 160 is field 20 with wire type 0. Unlike the object merge, a 0 read from the
          // stream is assigned here.
          case 160: {
            Flags = input.ReadUInt32();
            break;
          }
          // Tag 168 is field 21 with wire type 0. A false value read here does overwrite an
          // earlier true, unlike the object merge.
          case 168: {
            IsEnabled = input.ReadBool();
            break;
          }
          case 178: {
            if (utcCreated_ == null) {
              utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcCreated_);
            break;
          }
          case 186: {
            if (utcLastModified_ == null) {
              utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModified_);
            break;
          }
        }
      }
    }
  }
}
