/*
 * Holds one positioning reading as a GnssPosition and moves it to and from the protocol buffer
 * binary format. Id, DeviceId and GeofenceId are plain numbers that are left out of the output
 * when zero, and the two timestamps are nested Timestamp messages that are left out when null.
 * Every other value is a nullable wrapper that is written only when set, so zero and absent stay
 * distinct. WriteTo and CalculateSize walk the fields in the same order and must agree byte for
 * byte. Parser builds an empty instance and feeds bytes to MergeFrom(CodedInputStream), and
 * MergeFrom(GnssPosition) applies matching overwrite rules to objects already in memory.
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
  /// One reading per instance. The setters do no checks, so any value, including null for the
  /// wrappers and timestamps, is accepted as it stands.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class GnssPosition : pb::IMessage<GnssPosition> {
    /// <summary>
    /// The factory makes a fresh GnssPosition for every parse, so parsed messages never share state
    /// with each other or with this static parser.
    /// </summary>
    private static readonly pb::MessageParser<GnssPosition> _parser = new pb::MessageParser<GnssPosition>(() => new GnssPosition());
    public static pb::MessageParser<GnssPosition> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Looks up the descriptor by its position in MessageTypes, so reflection and JSON formatting
      // stay right only while this message sits at index 38 of that list.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[38]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GnssPosition() {
    }

    /// <summary>
    /// Numbers and nullable values are copied by assignment because they are value types. The two
    /// Timestamps are cloned, so changing the copy's UtcTimestamp.Seconds leaves the source
    /// untouched. Without the Clone calls both objects would point at one mutable Timestamp.
    /// </summary>
    public GnssPosition(GnssPosition other) : this() {
      id_ = other.id_;
      deviceId_ = other.deviceId_;
      UtcTimestamp = other.utcTimestamp_ != null ? other.UtcTimestamp.Clone() : null;
      Latitude = other.Latitude;
      Longitude = other.Longitude;
      Altitude = other.Altitude;
      Speed = other.Speed;
      Track = other.Track;
      Heading = other.Heading;
      Pitch = other.Pitch;
      Roll = other.Roll;
      SatellitesVisible = other.SatellitesVisible;
      SatellitesUsed = other.SatellitesUsed;
      FixType = other.FixType;
      UtcCreated = other.utcCreated_ != null ? other.UtcCreated.Clone() : null;
      geofenceId_ = other.geofenceId_;
      HorizontalError = other.HorizontalError;
      VerticalError = other.VerticalError;
      LockType = other.LockType;
    }

    /// <summary>
    /// Deep copy built by the copy constructor, with the same Timestamp cloning rule.
    /// </summary>
    public GnssPosition Clone() {
      return new GnssPosition(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// A plain proto3 scalar, so a zero Id is never written and reads back as zero: zero and unset
    /// cannot be told apart.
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
    /// Null means absent. Any non-null Timestamp is written, even an empty one, which costs 2
    /// bytes: tag 26 plus a zero length.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcTimestamp_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcTimestamp {
      get { return utcTimestamp_; }
      set {
        utcTimestamp_ = value;
      }
    }

    /// <summary>Field number for the "latitude" field.</summary>
    public const int LatitudeFieldNumber = 4;
    /// <summary>
    /// Latitude is carried as a nested wrapper message, so null is skipped while 0.0 is still
    /// written. Its tag 34 is field 4 shifted left three bits with wire type 2 (4*8+2). It must
    /// match LatitudeFieldNumber and the case 34 branch in MergeFrom.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_latitude_codec = pb::FieldCodec.ForStructWrapper<double>(34);
    private double? latitude_;
    public double? Latitude {
      get { return latitude_; }
      set {
        latitude_ = value;
      }
    }

    /// <summary>Field number for the "longitude" field.</summary>
    public const int LongitudeFieldNumber = 5;
    private static readonly pb::FieldCodec<double?> _single_longitude_codec = pb::FieldCodec.ForStructWrapper<double>(42);
    private double? longitude_;
    public double? Longitude {
      get { return longitude_; }
      set {
        longitude_ = value;
      }
    }

    /// <summary>Field number for the "altitude" field.</summary>
    public const int AltitudeFieldNumber = 6;
    /// <summary>
    /// The float values from Altitude to Roll use the same wrapper scheme. For example, Altitude's
    /// tag 50 comes from 6*8+2.
    /// </summary>
    private static readonly pb::FieldCodec<float?> _single_altitude_codec = pb::FieldCodec.ForStructWrapper<float>(50);
    private float? altitude_;
    public float? Altitude {
      get { return altitude_; }
      set {
        altitude_ = value;
      }
    }

    /// <summary>Field number for the "speed" field.</summary>
    public const int SpeedFieldNumber = 7;
    private static readonly pb::FieldCodec<float?> _single_speed_codec = pb::FieldCodec.ForStructWrapper<float>(58);
    private float? speed_;
    public float? Speed {
      get { return speed_; }
      set {
        speed_ = value;
      }
    }

    /// <summary>Field number for the "track" field.</summary>
    public const int TrackFieldNumber = 8;
    private static readonly pb::FieldCodec<float?> _single_track_codec = pb::FieldCodec.ForStructWrapper<float>(66);
    private float? track_;
    public float? Track {
      get { return track_; }
      set {
        track_ = value;
      }
    }

    /// <summary>Field number for the "heading" field.</summary>
    public const int HeadingFieldNumber = 9;
    private static readonly pb::FieldCodec<float?> _single_heading_codec = pb::FieldCodec.ForStructWrapper<float>(74);
    private float? heading_;
    public float? Heading {
      get { return heading_; }
      set {
        heading_ = value;
      }
    }

    /// <summary>Field number for the "pitch" field.</summary>
    public const int PitchFieldNumber = 10;
    private static readonly pb::FieldCodec<float?> _single_pitch_codec = pb::FieldCodec.ForStructWrapper<float>(82);
    private float? pitch_;
    public float? Pitch {
      get { return pitch_; }
      set {
        pitch_ = value;
      }
    }

    /// <summary>Field number for the "roll" field.</summary>
    public const int RollFieldNumber = 11;
    private static readonly pb::FieldCodec<float?> _single_roll_codec = pb::FieldCodec.ForStructWrapper<float>(90);
    private float? roll_;
    public float? Roll {
      get { return roll_; }
      set {
        roll_ = value;
      }
    }

    /// <summary>Field number for the "satellitesVisible" field.</summary>
    public const int SatellitesVisibleFieldNumber = 12;
    /// <summary>
    /// The satellite counts, FixType and LockType are nullable int wrappers, so an explicit count
    /// of 0 survives the round trip. For example, SatellitesVisible's tag 98 comes from 12*8+2.
    /// </summary>
    private static readonly pb::FieldCodec<int?> _single_satellitesVisible_codec = pb::FieldCodec.ForStructWrapper<int>(98);
    private int? satellitesVisible_;
    public int? SatellitesVisible {
      get { return satellitesVisible_; }
      set {
        satellitesVisible_ = value;
      }
    }

    /// <summary>Field number for the "satellitesUsed" field.</summary>
    public const int SatellitesUsedFieldNumber = 13;
    private static readonly pb::FieldCodec<int?> _single_satellitesUsed_codec = pb::FieldCodec.ForStructWrapper<int>(106);
    private int? satellitesUsed_;
    public int? SatellitesUsed {
      get { return satellitesUsed_; }
      set {
        satellitesUsed_ = value;
      }
    }

    /// <summary>Field number for the "fixType" field.</summary>
    public const int FixTypeFieldNumber = 14;
    private static readonly pb::FieldCodec<int?> _single_fixType_codec = pb::FieldCodec.ForStructWrapper<int>(114);
    private int? fixType_;
    public int? FixType {
      get { return fixType_; }
      set {
        fixType_ = value;
      }
    }

    /// <summary>Field number for the "utc_created" field.</summary>
    public const int UtcCreatedFieldNumber = 15;
    /// <summary>
    /// Second nested timestamp, handled exactly like utcTimestamp_: null is absent, and non-null is
    /// always written under tag 122 (15*8+2).
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcCreated_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcCreated {
      get { return utcCreated_; }
      set {
        utcCreated_ = value;
      }
    }

    /// <summary>Field number for the "geofence_id" field.</summary>
    public const int GeofenceIdFieldNumber = 16;
    /// <summary>
    /// Plain int like Id: a GeofenceId of 0 writes nothing and reads back as 0.
    /// </summary>
    private int geofenceId_;
    public int GeofenceId {
      get { return geofenceId_; }
      set {
        geofenceId_ = value;
      }
    }

    /// <summary>Field number for the "horizontal_error" field.</summary>
    public const int HorizontalErrorFieldNumber = 17;
    /// <summary>
    /// From field 16 up the tags need two varint bytes, for example 138 for field 17. The codec
    /// counts that extra byte in CalculateSizeWithTag.
    /// </summary>
    private static readonly pb::FieldCodec<float?> _single_horizontalError_codec = pb::FieldCodec.ForStructWrapper<float>(138);
    private float? horizontalError_;
    public float? HorizontalError {
      get { return horizontalError_; }
      set {
        horizontalError_ = value;
      }
    }

    /// <summary>Field number for the "vertical_error" field.</summary>
    public const int VerticalErrorFieldNumber = 18;
    private static readonly pb::FieldCodec<float?> _single_verticalError_codec = pb::FieldCodec.ForStructWrapper<float>(146);
    private float? verticalError_;
    public float? VerticalError {
      get { return verticalError_; }
      set {
        verticalError_ = value;
      }
    }

    /// <summary>Field number for the "lock_type" field.</summary>
    public const int LockTypeFieldNumber = 19;
    private static readonly pb::FieldCodec<int?> _single_lockType_codec = pb::FieldCodec.ForStructWrapper<int>(154);
    private int? lockType_;
    public int? LockType {
      get { return lockType_; }
      set {
        lockType_ = value;
      }
    }

    /// <summary>
    /// Any object that is not a GnssPosition becomes null through the cast and compares unequal.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as GnssPosition);
    }

    /// <summary>
    /// Lifted nullable comparison makes a null Latitude differ from a Latitude of 0.0, while two
    /// nulls count as equal. Timestamps go through object.Equals, which treats two nulls as equal
    /// and otherwise uses Timestamp's value equality.
    /// </summary>
    public bool Equals(GnssPosition other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      if (DeviceId != other.DeviceId) return false;
      if (!object.Equals(UtcTimestamp, other.UtcTimestamp)) return false;
      if (Latitude != other.Latitude) return false;
      if (Longitude != other.Longitude) return false;
      if (Altitude != other.Altitude) return false;
      if (Speed != other.Speed) return false;
      if (Track != other.Track) return false;
      if (Heading != other.Heading) return false;
      if (Pitch != other.Pitch) return false;
      if (Roll != other.Roll) return false;
      if (SatellitesVisible != other.SatellitesVisible) return false;
      if (SatellitesUsed != other.SatellitesUsed) return false;
      if (FixType != other.FixType) return false;
      if (!object.Equals(UtcCreated, other.UtcCreated)) return false;
      if (GeofenceId != other.GeofenceId) return false;
      if (HorizontalError != other.HorizontalError) return false;
      if (VerticalError != other.VerticalError) return false;
      if (LockType != other.LockType) return false;
      return true;
    }

    /// <summary>
    /// Starts at 1 and XORs in only the fields that are set or nonzero, so equal messages always
    /// hash alike. XOR lets equal values cancel: Id 5 and DeviceId 5 both hash to 5, and the result
    /// returns to 1.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (utcTimestamp_ != null) hash ^= UtcTimestamp.GetHashCode();
      if (latitude_ != null) hash ^= Latitude.GetHashCode();
      if (longitude_ != null) hash ^= Longitude.GetHashCode();
      if (altitude_ != null) hash ^= Altitude.GetHashCode();
      if (speed_ != null) hash ^= Speed.GetHashCode();
      if (track_ != null) hash ^= Track.GetHashCode();
      if (heading_ != null) hash ^= Heading.GetHashCode();
      if (pitch_ != null) hash ^= Pitch.GetHashCode();
      if (roll_ != null) hash ^= Roll.GetHashCode();
      if (satellitesVisible_ != null) hash ^= SatellitesVisible.GetHashCode();
      if (satellitesUsed_ != null) hash ^= SatellitesUsed.GetHashCode();
      if (fixType_ != null) hash ^= FixType.GetHashCode();
      if (utcCreated_ != null) hash ^= UtcCreated.GetHashCode();
      if (GeofenceId != 0) hash ^= GeofenceId.GetHashCode();
      if (horizontalError_ != null) hash ^= HorizontalError.GetHashCode();
      if (verticalError_ != null) hash ^= VerticalError.GetHashCode();
      if (lockType_ != null) hash ^= LockType.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Produces JSON for logging and debugging by way of the descriptor. It is not used for the
    /// binary exchange.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in field-number order. Tag 8 is field 1 with wire type 0 (1*8+0), followed by
    /// the varint value. Any field added here needs the matching term in CalculateSize and a
    /// matching case in MergeFrom.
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
      // The null check alone decides whether the timestamp is written. WriteMessage writes a
      // length prefix and then the nested bytes.
      if (utcTimestamp_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(UtcTimestamp);
      }
      if (latitude_ != null) {
        _single_latitude_codec.WriteTagAndValue(output, Latitude);
      }
      if (longitude_ != null) {
        _single_longitude_codec.WriteTagAndValue(output, Longitude);
      }
      if (altitude_ != null) {
        _single_altitude_codec.WriteTagAndValue(output, Altitude);
      }
      if (speed_ != null) {
        _single_speed_codec.WriteTagAndValue(output, Speed);
      }
      if (track_ != null) {
        _single_track_codec.WriteTagAndValue(output, Track);
      }
      if (heading_ != null) {
        _single_heading_codec.WriteTagAndValue(output, Heading);
      }
      if (pitch_ != null) {
        _single_pitch_codec.WriteTagAndValue(output, Pitch);
      }
      if (roll_ != null) {
        _single_roll_codec.WriteTagAndValue(output, Roll);
      }
      if (satellitesVisible_ != null) {
        _single_satellitesVisible_codec.WriteTagAndValue(output, SatellitesVisible);
      }
      if (satellitesUsed_ != null) {
        _single_satellitesUsed_codec.WriteTagAndValue(output, SatellitesUsed);
      }
      if (fixType_ != null) {
        _single_fixType_codec.WriteTagAndValue(output, FixType);
      }
      if (utcCreated_ != null) {
        output.WriteRawTag(122);
        output.WriteMessage(UtcCreated);
      }
      if (GeofenceId != 0) {
        // Field 16 with wire type 0 gives tag 128, and as a varint that is the two bytes 128 and
        // 1.
        output.WriteRawTag(128, 1);
        output.WriteInt32(GeofenceId);
      }
      if (horizontalError_ != null) {
        _single_horizontalError_codec.WriteTagAndValue(output, HorizontalError);
      }
      if (verticalError_ != null) {
        _single_verticalError_codec.WriteTagAndValue(output, VerticalError);
      }
      if (lockType_ != null) {
        _single_lockType_codec.WriteTagAndValue(output, LockType);
      }
    }

    /// <summary>
    /// Must return exactly the byte count WriteTo produces. Fields 1 to 15 have one-byte tags,
    /// hence the 1 +. Each wrapper codec counts its own tag and length. For example, Id 300 adds 1
    /// + 2 = 3 bytes, because 300 needs a two-byte varint.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (DeviceId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (utcTimestamp_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcTimestamp);
      }
      if (latitude_ != null) {
        size += _single_latitude_codec.CalculateSizeWithTag(Latitude);
      }
      if (longitude_ != null) {
        size += _single_longitude_codec.CalculateSizeWithTag(Longitude);
      }
      if (altitude_ != null) {
        size += _single_altitude_codec.CalculateSizeWithTag(Altitude);
      }
      if (speed_ != null) {
        size += _single_speed_codec.CalculateSizeWithTag(Speed);
      }
      if (track_ != null) {
        size += _single_track_codec.CalculateSizeWithTag(Track);
      }
      if (heading_ != null) {
        size += _single_heading_codec.CalculateSizeWithTag(Heading);
      }
      if (pitch_ != null) {
        size += _single_pitch_codec.CalculateSizeWithTag(Pitch);
      }
      if (roll_ != null) {
        size += _single_roll_codec.CalculateSizeWithTag(Roll);
      }
      if (satellitesVisible_ != null) {
        size += _single_satellitesVisible_codec.CalculateSizeWithTag(SatellitesVisible);
      }
      if (satellitesUsed_ != null) {
        size += _single_satellitesUsed_codec.CalculateSizeWithTag(SatellitesUsed);
      }
      if (fixType_ != null) {
        size += _single_fixType_codec.CalculateSizeWithTag(FixType);
      }
      if (utcCreated_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcCreated);
      }
      if (GeofenceId != 0) {
        // The 2 is the two-byte tag written at the GeofenceId step of WriteTo.
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(GeofenceId);
      }
      if (horizontalError_ != null) {
        size += _single_horizontalError_codec.CalculateSizeWithTag(HorizontalError);
      }
      if (verticalError_ != null) {
        size += _single_verticalError_codec.CalculateSizeWithTag(VerticalError);
      }
      if (lockType_ != null) {
        size += _single_lockType_codec.CalculateSizeWithTag(LockType);
      }
      return size;
    }

    /// <summary>
    /// A null source is ignored. Plain numbers are copied only when the source's value is nonzero,
    /// so a merge can never reset Id, DeviceId or GeofenceId to zero.
    /// </summary>
    public void MergeFrom(GnssPosition other) {
      if (other == null) {
        return;
      }
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      // The timestamp is merged into this object's own instance, not replaced by it, so the target
      // never holds a reference to other's Timestamp.
      if (other.utcTimestamp_ != null) {
        if (utcTimestamp_ == null) {
          utcTimestamp_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcTimestamp.MergeFrom(other.UtcTimestamp);
      }
      if (other.latitude_ != null) {
        // A set wrapper in the source overwrites only if this side is unset or the incoming value
        // is nonzero. With this Latitude at 12.5 and other at 0.0, the result stays 12.5. With
        // this Latitude null and other at 0.0, the result becomes 0.0.
        if (latitude_ == null || other.Latitude != 0D) {
          Latitude = other.Latitude;
        }
      }
      if (other.longitude_ != null) {
        if (longitude_ == null || other.Longitude != 0D) {
          Longitude = other.Longitude;
        }
      }
      if (other.altitude_ != null) {
        if (altitude_ == null || other.Altitude != 0F) {
          Altitude = other.Altitude;
        }
      }
      if (other.speed_ != null) {
        if (speed_ == null || other.Speed != 0F) {
          Speed = other.Speed;
        }
      }
      if (other.track_ != null) {
        if (track_ == null || other.Track != 0F) {
          Track = other.Track;
        }
      }
      if (other.heading_ != null) {
        if (heading_ == null || other.Heading != 0F) {
          Heading = other.Heading;
        }
      }
      if (other.pitch_ != null) {
        if (pitch_ == null || other.Pitch != 0F) {
          Pitch = other.Pitch;
        }
      }
      if (other.roll_ != null) {
        if (roll_ == null || other.Roll != 0F) {
          Roll = other.Roll;
        }
      }
      if (other.satellitesVisible_ != null) {
        if (satellitesVisible_ == null || other.SatellitesVisible != 0) {
          SatellitesVisible = other.SatellitesVisible;
        }
      }
      if (other.satellitesUsed_ != null) {
        if (satellitesUsed_ == null || other.SatellitesUsed != 0) {
          SatellitesUsed = other.SatellitesUsed;
        }
      }
      if (other.fixType_ != null) {
        if (fixType_ == null || other.FixType != 0) {
          FixType = other.FixType;
        }
      }
      // Same in-place merge as UtcTimestamp, allocating a target first when this side has none.
      if (other.utcCreated_ != null) {
        if (utcCreated_ == null) {
          utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcCreated.MergeFrom(other.UtcCreated);
      }
      // Same nonzero-only rule as Id and DeviceId.
      if (other.GeofenceId != 0) {
        GeofenceId = other.GeofenceId;
      }
      // The error estimates and LockType follow the same wrapper rule as Latitude.
      if (other.horizontalError_ != null) {
        if (horizontalError_ == null || other.HorizontalError != 0F) {
          HorizontalError = other.HorizontalError;
        }
      }
      if (other.verticalError_ != null) {
        if (verticalError_ == null || other.VerticalError != 0F) {
          VerticalError = other.VerticalError;
        }
      }
      if (other.lockType_ != null) {
        if (lockType_ == null || other.LockType != 0) {
          LockType = other.LockType;
        }
      }
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the input or the current length limit. When
    /// a plain field appears twice, the last one read wins.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are skipped and not kept anywhere, so re-serializing after a parse
            // drops them.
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
          case 26: {
            // A repeated timestamp field merges into the instance made by the first occurrence
            // instead of replacing it.
            if (utcTimestamp_ == null) {
              utcTimestamp_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcTimestamp_);
            break;
          }
          case 34: {
            double? value = _single_latitude_codec.Read(input);
            // The same zero rule as the object merge: once latitude_ is set, a later 0.0 on the
            // wire does not overwrite it.
            if (latitude_ == null || value != 0D) {
              Latitude = value;
            }
            break;
          }
          case 42: {
            double? value = _single_longitude_codec.Read(input);
            if (longitude_ == null || value != 0D) {
              Longitude = value;
            }
            break;
          }
          case 50: {
            float? value = _single_altitude_codec.Read(input);
            if (altitude_ == null || value != 0F) {
              Altitude = value;
            }
            break;
          }
          case 58: {
            float? value = _single_speed_codec.Read(input);
            if (speed_ == null || value != 0F) {
              Speed = value;
            }
            break;
          }
          case 66: {
            float? value = _single_track_codec.Read(input);
            if (track_ == null || value != 0F) {
              Track = value;
            }
            break;
          }
          case 74: {
            float? value = _single_heading_codec.Read(input);
            if (heading_ == null || value != 0F) {
              Heading = value;
            }
            break;
          }
          case 82: {
            float? value = _single_pitch_codec.Read(input);
            if (pitch_ == null || value != 0F) {
              Pitch = value;
            }
            break;
          }
          case 90: {
            float? value = _single_roll_codec.Read(input);
            if (roll_ == null || value != 0F) {
              Roll = value;
            }
            break;
          }
          case 98: {
            int? value = _single_satellitesVisible_codec.Read(input);
            if (satellitesVisible_ == null || value != 0) {
              SatellitesVisible = value;
            }
            break;
          }
          case 106: {
            int? value = _single_satellitesUsed_codec.Read(input);
            if (satellitesUsed_ == null || value != 0) {
              SatellitesUsed = value;
            }
            break;
          }
          case 114: {
            int? value = _single_fixType_codec.Read(input);
            if (fixType_ == null || value != 0) {
              FixType = value;
            }
            break;
          }
          case 122: {
            if (utcCreated_ == null) {
              utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcCreated_);
            break;
          }
          // Reads back the two-byte tag 128 written for GeofenceId. ReadTag has already combined
          // the bytes into one number.
          case 128: {
            GeofenceId = input.ReadInt32();
            break;
          }
          // Tags 138, 146 and 154 are fields 17 to 19, each a two-byte wrapper tag.
          case 138: {
            float? value = _single_horizontalError_codec.Read(input);
            if (horizontalError_ == null || value != 0F) {
              HorizontalError = value;
            }
            break;
          }
          case 146: {
            float? value = _single_verticalError_codec.Read(input);
            if (verticalError_ == null || value != 0F) {
              VerticalError = value;
            }
            break;
          }
          case 154: {
            int? value = _single_lockType_codec.Read(input);
            if (lockType_ == null || value != 0) {
              LockType = value;
            }
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
