/*
 * Holds one haul-truck load cycle as a protocol buffer message and converts it to and from the
 * binary wire format. Parser builds an empty instance and fills it through
 * MergeFrom(CodedInputStream), while WriteTo and CalculateSize turn it back into bytes. The two
 * output methods must agree byte for byte, since the library sizes buffers and length prefixes
 * from CalculateSize. Plain numbers and flags count as absent when zero or false, and nested
 * messages and wrapper values count as absent when null. The copy constructor, both MergeFrom
 * methods, Equals and GetHashCode walk the same fields in field-number order under that presence
 * rule.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  /// <summary>
  /// Sealed message type with three kinds of field. Plain scalars (Id, DeviceId, Flags, LoaderId,
  /// MaterialId, LoadGroupId, IsEnabled, LoadGroupIIId) cannot tell "unset" from zero or false.
  /// Nested messages (GnssPosition, Duration, Timestamp) and wrapper values (double?, int?, string)
  /// use null for "unset", so a present zero stays distinct from absence. The DebuggerNonUserCode
  /// attribute makes a debugger step over these members when only user code is being debugged.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCode]
  public sealed class TruckLoadCycle : pb::IMessage<TruckLoadCycle>, pb::IMessage, System.IEquatable<TruckLoadCycle>, pb::IDeepCloneable<TruckLoadCycle> {
    /// <summary>
    /// One parser instance is shared by all callers; its factory hands out a fresh empty
    /// TruckLoadCycle, and the library's ParseFrom methods then fill that instance through
    /// MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<TruckLoadCycle> _parser = new pb::MessageParser<TruckLoadCycle>(() => new TruckLoadCycle());
    public static pb::MessageParser<TruckLoadCycle> Parser { get { return _parser; } }
    /// <summary>
    /// Reads the descriptor from the MessagesReflection message list on every call; nothing is
    /// cached in this class, so the entry at that position must describe this message for
    /// reflection-based tools and JsonFormatter to see the right field names.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor {
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[44]; }
    }

    /// <summary>
    /// Explicit IMessage implementation so generic code holding only the interface gets the same
    /// static descriptor.
    /// </summary>
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Leaves every scalar at 0 or false and every message, wrapper and string field at null, which
    /// is exactly the state that WriteTo encodes as zero bytes.
    /// </summary>
    public TruckLoadCycle() {
    }

    /// <summary>
    /// Builds a deep copy: scalars and nullable wrapper values are copied by value, and each
    /// non-null nested message is replaced by its own Clone so later edits to one instance do not
    /// reach the other. A null nested field in other stays null here rather than becoming an empty
    /// message, which keeps presence intact for WriteTo and Equals.
    /// </summary>
    public TruckLoadCycle(TruckLoadCycle other) : this() {
      id_ = other.id_;
      deviceId_ = other.deviceId_;
      flags_ = other.flags_;
      // The null test reads the backing field and the Clone call goes through the property; both
      // give the same object, because the getter returns the field unchanged.
      StartPosition = other.startPosition_ != null ? other.StartPosition.Clone() : null;
      LoadPosition = other.loadPosition_ != null ? other.LoadPosition.Clone() : null;
      DumpPosition = other.dumpPosition_ != null ? other.DumpPosition.Clone() : null;
      loaderId_ = other.loaderId_;
      // Nullable doubles are value types, so plain assignment already produces an independent
      // copy, and a null stays null.
      Tonnage = other.Tonnage;
      FuelUsed = other.FuelUsed;
      LoaderPasses = other.LoaderPasses;
      GearChanges = other.GearChanges;
      LoadDuration = other.loadDuration_ != null ? other.LoadDuration.Clone() : null;
      StoppedEmptyDuration = other.stoppedEmptyDuration_ != null ? other.StoppedEmptyDuration.Clone() : null;
      TravelEmptyDuration = other.travelEmptyDuration_ != null ? other.TravelEmptyDuration.Clone() : null;
      TravelEmptyDistance = other.TravelEmptyDistance;
      StoppedLoadedDuration = other.stoppedLoadedDuration_ != null ? other.StoppedLoadedDuration.Clone() : null;
      TravelLoadedDuration = other.travelLoadedDuration_ != null ? other.TravelLoadedDuration.Clone() : null;
      TravelLoadedDistance = other.TravelLoadedDistance;
      IdleDuration = other.idleDuration_ != null ? other.IdleDuration.Clone() : null;
      QueueDuration = other.queueDuration_ != null ? other.QueueDuration.Clone() : null;
      RunDuration = other.runDuration_ != null ? other.RunDuration.Clone() : null;
      UtcStartTime = other.utcStartTime_ != null ? other.UtcStartTime.Clone() : null;
      UtcLoadTime = other.utcLoadTime_ != null ? other.UtcLoadTime.Clone() : null;
      UtcEndTime = other.utcEndTime_ != null ? other.UtcEndTime.Clone() : null;
      materialId_ = other.materialId_;
      TargetTons = other.TargetTons;
      loadGroupId_ = other.loadGroupId_;
      isEnabled_ = other.isEnabled_;
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
      UtcCreated = other.utcCreated_ != null ? other.UtcCreated.Clone() : null;
      LastPassTonnage = other.LastPassTonnage;
      CarryBackTonnage = other.CarryBackTonnage;
      LoadSpottingDuration = other.loadSpottingDuration_ != null ? other.LoadSpottingDuration.Clone() : null;
      DumpSpottingDuration = other.dumpSpottingDuration_ != null ? other.DumpSpottingDuration.Clone() : null;
      TruckWaitingOnLoaderDuration = other.truckWaitingOnLoaderDuration_ != null ? other.TruckWaitingOnLoaderDuration.Clone() : null;
      LoaderWaitingOnTruckDuration = other.loaderWaitingOnTruckDuration_ != null ? other.LoaderWaitingOnTruckDuration.Clone() : null;
      RiseEmptyHeight = other.RiseEmptyHeight;
      RiseLoadedHeight = other.RiseLoadedHeight;
      FallEmptyHeight = other.FallEmptyHeight;
      FallLoadedHeight = other.FallLoadedHeight;
      RunFlatEmptyDistance = other.RunFlatEmptyDistance;
      RunFlatLoadedDistance = other.RunFlatLoadedDistance;
      RunRisingEmptyDistance = other.RunRisingEmptyDistance;
      RunRisingLoadedDistance = other.RunRisingLoadedDistance;
      RunFallingEmptyDistance = other.RunFallingEmptyDistance;
      RunFallingLoadedDistance = other.RunFallingLoadedDistance;
      LoadRespottingDuration = other.loadRespottingDuration_ != null ? other.LoadRespottingDuration.Clone() : null;
      loadGroupIIId_ = other.loadGroupIIId_;
      // Strings are immutable, so sharing the same reference between the two instances cannot let
      // one change the other.
      Notes = other.Notes;
    }

    /// <summary>
    /// Same deep copy as the copy constructor; required by IDeepCloneable and used when another
    /// message clones one that contains this type.
    /// </summary>
    public TruckLoadCycle Clone() {
      return new TruckLoadCycle(this);
    }

    /// <summary>Field number for the "Id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Field 1, written as a varint. Zero is never written and can never be told apart from "not
    /// sent".
    /// </summary>
    private long id_;
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    /// <summary>Field number for the "DeviceId" field.</summary>
    public const int DeviceIdFieldNumber = 2;
    private int deviceId_;
    public int DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    /// <summary>Field number for the "Flags" field.</summary>
    public const int FlagsFieldNumber = 3;
    /// <summary>
    /// Encoded as an unsigned varint, so every bit pattern round-trips; a value of 0 means no bits
    /// set and is left off the wire.
    /// </summary>
    private uint flags_;
    public uint Flags {
      get { return flags_; }
      set {
        flags_ = value;
      }
    }

    /// <summary>Field number for the "StartPosition" field.</summary>
    public const int StartPositionFieldNumber = 4;
    /// <summary>
    /// Null means the start position is absent. The setter stores the given reference without
    /// copying it, so the caller and this message share one GnssPosition object until Clone is
    /// used.
    /// </summary>
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition startPosition_;
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition StartPosition {
      get { return startPosition_; }
      set {
        startPosition_ = value;
      }
    }

    /// <summary>Field number for the "LoadPosition" field.</summary>
    public const int LoadPositionFieldNumber = 5;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition loadPosition_;
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition LoadPosition {
      get { return loadPosition_; }
      set {
        loadPosition_ = value;
      }
    }

    /// <summary>Field number for the "DumpPosition" field.</summary>
    public const int DumpPositionFieldNumber = 6;
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition dumpPosition_;
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition DumpPosition {
      get { return dumpPosition_; }
      set {
        dumpPosition_ = value;
      }
    }

    /// <summary>Field number for the "LoaderId" field.</summary>
    public const int LoaderIdFieldNumber = 7;
    /// <summary>
    /// Like the other plain int fields, a negative value is legal but costs ten bytes on the wire,
    /// because int32 varints are sign-extended to 64 bits.
    /// </summary>
    private int loaderId_;
    public int LoaderId {
      get { return loaderId_; }
      set {
        loaderId_ = value;
      }
    }

    /// <summary>Field number for the "Tonnage" field.</summary>
    public const int TonnageFieldNumber = 8;
    /// <summary>
    /// Codec for a double wrapped in its own nested message (the well-known DoubleValue wrapper).
    /// Its tag 66 is (8 &lt;&lt; 3) | 2: field 8, wire type 2 for a length-delimited payload. All
    /// the _single_*_codec fields follow the same pattern with their own field numbers.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_tonnage_codec = pb::FieldCodec.ForStructWrapper<double>(66);
    /// <summary>
    /// Null means no tonnage was recorded; 0.0 is a real recorded value and is still written,
    /// unlike the plain int fields.
    /// </summary>
    private double? tonnage_;
    public double? Tonnage {
      get { return tonnage_; }
      set {
        tonnage_ = value;
      }
    }

    /// <summary>Field number for the "FuelUsed" field.</summary>
    public const int FuelUsedFieldNumber = 9;
    private static readonly pb::FieldCodec<double?> _single_fuelUsed_codec = pb::FieldCodec.ForStructWrapper<double>(74);
    private double? fuelUsed_;
    public double? FuelUsed {
      get { return fuelUsed_; }
      set {
        fuelUsed_ = value;
      }
    }

    /// <summary>Field number for the "LoaderPasses" field.</summary>
    public const int LoaderPassesFieldNumber = 10;
    /// <summary>
    /// Wrapper codec for an int (Int32Value); tag 82 is (10 &lt;&lt; 3) | 2, so a present value,
    /// including 0, travels as a small nested message.
    /// </summary>
    private static readonly pb::FieldCodec<int?> _single_loaderPasses_codec = pb::FieldCodec.ForStructWrapper<int>(82);
    private int? loaderPasses_;
    public int? LoaderPasses {
      get { return loaderPasses_; }
      set {
        loaderPasses_ = value;
      }
    }

    /// <summary>Field number for the "GearChanges" field.</summary>
    public const int GearChangesFieldNumber = 11;
    private static readonly pb::FieldCodec<int?> _single_gearChanges_codec = pb::FieldCodec.ForStructWrapper<int>(90);
    private int? gearChanges_;
    public int? GearChanges {
      get { return gearChanges_; }
      set {
        gearChanges_ = value;
      }
    }

    /// <summary>Field number for the "LoadDuration" field.</summary>
    public const int LoadDurationFieldNumber = 12;
    /// <summary>
    /// Duration from the Google.Protobuf well-known types; null means the phase duration is absent,
    /// and the setter keeps the caller's instance.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Duration loadDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration LoadDuration {
      get { return loadDuration_; }
      set {
        loadDuration_ = value;
      }
    }

    /// <summary>Field number for the "StoppedEmptyDuration" field.</summary>
    public const int StoppedEmptyDurationFieldNumber = 13;
    private global::Google.Protobuf.WellKnownTypes.Duration stoppedEmptyDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration StoppedEmptyDuration {
      get { return stoppedEmptyDuration_; }
      set {
        stoppedEmptyDuration_ = value;
      }
    }

    /// <summary>Field number for the "TravelEmptyDuration" field.</summary>
    public const int TravelEmptyDurationFieldNumber = 14;
    private global::Google.Protobuf.WellKnownTypes.Duration travelEmptyDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration TravelEmptyDuration {
      get { return travelEmptyDuration_; }
      set {
        travelEmptyDuration_ = value;
      }
    }

    /// <summary>Field number for the "TravelEmptyDistance" field.</summary>
    public const int TravelEmptyDistanceFieldNumber = 15;
    /// <summary>
    /// Tag 122 is (15 &lt;&lt; 3) | 2. It is the last wrapper tag below 128, so it still fits in a
    /// single varint byte; every later wrapper tag takes two bytes, and the codec accounts for that
    /// itself.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_travelEmptyDistance_codec = pb::FieldCodec.ForStructWrapper<double>(122);
    private double? travelEmptyDistance_;
    public double? TravelEmptyDistance {
      get { return travelEmptyDistance_; }
      set {
        travelEmptyDistance_ = value;
      }
    }

    /// <summary>Field number for the "StoppedLoadedDuration" field.</summary>
    public const int StoppedLoadedDurationFieldNumber = 16;
    private global::Google.Protobuf.WellKnownTypes.Duration stoppedLoadedDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration StoppedLoadedDuration {
      get { return stoppedLoadedDuration_; }
      set {
        stoppedLoadedDuration_ = value;
      }
    }

    /// <summary>Field number for the "TravelLoadedDuration" field.</summary>
    public const int TravelLoadedDurationFieldNumber = 17;
    private global::Google.Protobuf.WellKnownTypes.Duration travelLoadedDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration TravelLoadedDuration {
      get { return travelLoadedDuration_; }
      set {
        travelLoadedDuration_ = value;
      }
    }

    /// <summary>Field number for the "TravelLoadedDistance" field.</summary>
    public const int TravelLoadedDistanceFieldNumber = 18;
    /// <summary>
    /// Tag 146 is (18 &lt;&lt; 3) | 2. Because 146 is above 127, it is written as two varint bytes,
    /// which CalculateSizeWithTag includes.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_travelLoadedDistance_codec = pb::FieldCodec.ForStructWrapper<double>(146);
    private double? travelLoadedDistance_;
    public double? TravelLoadedDistance {
      get { return travelLoadedDistance_; }
      set {
        travelLoadedDistance_ = value;
      }
    }

    /// <summary>Field number for the "IdleDuration" field.</summary>
    public const int IdleDurationFieldNumber = 19;
    private global::Google.Protobuf.WellKnownTypes.Duration idleDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration IdleDuration {
      get { return idleDuration_; }
      set {
        idleDuration_ = value;
      }
    }

    /// <summary>Field number for the "QueueDuration" field.</summary>
    public const int QueueDurationFieldNumber = 20;
    private global::Google.Protobuf.WellKnownTypes.Duration queueDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration QueueDuration {
      get { return queueDuration_; }
      set {
        queueDuration_ = value;
      }
    }

    /// <summary>Field number for the "RunDuration" field.</summary>
    public const int RunDurationFieldNumber = 21;
    private global::Google.Protobuf.WellKnownTypes.Duration runDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration RunDuration {
      get { return runDuration_; }
      set {
        runDuration_ = value;
      }
    }

    /// <summary>Field number for the "UtcStartTime" field.</summary>
    public const int UtcStartTimeFieldNumber = 22;
    /// <summary>
    /// Timestamp from the Google.Protobuf well-known types, holding seconds and nanos since the
    /// Unix epoch; null means the time was not recorded.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcStartTime_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcStartTime {
      get { return utcStartTime_; }
      set {
        utcStartTime_ = value;
      }
    }

    /// <summary>Field number for the "UtcLoadTime" field.</summary>
    public const int UtcLoadTimeFieldNumber = 23;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLoadTime_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLoadTime {
      get { return utcLoadTime_; }
      set {
        utcLoadTime_ = value;
      }
    }

    /// <summary>Field number for the "UtcEndTime" field.</summary>
    public const int UtcEndTimeFieldNumber = 24;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcEndTime_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcEndTime {
      get { return utcEndTime_; }
      set {
        utcEndTime_ = value;
      }
    }

    /// <summary>Field number for the "MaterialId" field.</summary>
    public const int MaterialIdFieldNumber = 25;
    private int materialId_;
    public int MaterialId {
      get { return materialId_; }
      set {
        materialId_ = value;
      }
    }

    /// <summary>Field number for the "TargetTons" field.</summary>
    public const int TargetTonsFieldNumber = 26;
    /// <summary>
    /// Tag 210 is (26 &lt;&lt; 3) | 2; a null TargetTons is omitted, while 0.0 is written
    /// explicitly.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_targetTons_codec = pb::FieldCodec.ForStructWrapper<double>(210);
    private double? targetTons_;
    public double? TargetTons {
      get { return targetTons_; }
      set {
        targetTons_ = value;
      }
    }

    /// <summary>Field number for the "LoadGroupId" field.</summary>
    public const int LoadGroupIdFieldNumber = 27;
    private int loadGroupId_;
    public int LoadGroupId {
      get { return loadGroupId_; }
      set {
        loadGroupId_ = value;
      }
    }

    /// <summary>Field number for the "IsEnabled" field.</summary>
    public const int IsEnabledFieldNumber = 28;
    /// <summary>
    /// Plain bool field 28: false is the default, so it is never written and cannot be told apart
    /// from "not sent".
    /// </summary>
    private bool isEnabled_;
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>Field number for the "UtcLastModified" field.</summary>
    public const int UtcLastModifiedFieldNumber = 29;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    /// <summary>Field number for the "UtcCreated" field.</summary>
    public const int UtcCreatedFieldNumber = 30;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcCreated_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcCreated {
      get { return utcCreated_; }
      set {
        utcCreated_ = value;
      }
    }

    /// <summary>Field number for the "LastPassTonnage" field.</summary>
    public const int LastPassTonnageFieldNumber = 31;
    /// <summary>
    /// Tag 250 is (31 &lt;&lt; 3) | 2; 31 is the last field number whose tag value stays below 256.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_lastPassTonnage_codec = pb::FieldCodec.ForStructWrapper<double>(250);
    private double? lastPassTonnage_;
    public double? LastPassTonnage {
      get { return lastPassTonnage_; }
      set {
        lastPassTonnage_ = value;
      }
    }

    /// <summary>Field number for the "CarryBackTonnage" field.</summary>
    public const int CarryBackTonnageFieldNumber = 32;
    /// <summary>
    /// Tag 258 is (32 &lt;&lt; 3) | 2, the first tag here above 255; it is still two varint bytes,
    /// as for every field from 16 to 2047.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_carryBackTonnage_codec = pb::FieldCodec.ForStructWrapper<double>(258);
    private double? carryBackTonnage_;
    public double? CarryBackTonnage {
      get { return carryBackTonnage_; }
      set {
        carryBackTonnage_ = value;
      }
    }

    /// <summary>Field number for the "LoadSpottingDuration" field.</summary>
    public const int LoadSpottingDurationFieldNumber = 33;
    private global::Google.Protobuf.WellKnownTypes.Duration loadSpottingDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration LoadSpottingDuration {
      get { return loadSpottingDuration_; }
      set {
        loadSpottingDuration_ = value;
      }
    }

    /// <summary>Field number for the "DumpSpottingDuration" field.</summary>
    public const int DumpSpottingDurationFieldNumber = 34;
    private global::Google.Protobuf.WellKnownTypes.Duration dumpSpottingDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration DumpSpottingDuration {
      get { return dumpSpottingDuration_; }
      set {
        dumpSpottingDuration_ = value;
      }
    }

    /// <summary>Field number for the "TruckWaitingOnLoaderDuration" field.</summary>
    public const int TruckWaitingOnLoaderDurationFieldNumber = 35;
    private global::Google.Protobuf.WellKnownTypes.Duration truckWaitingOnLoaderDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration TruckWaitingOnLoaderDuration {
      get { return truckWaitingOnLoaderDuration_; }
      set {
        truckWaitingOnLoaderDuration_ = value;
      }
    }

    /// <summary>Field number for the "LoaderWaitingOnTruckDuration" field.</summary>
    public const int LoaderWaitingOnTruckDurationFieldNumber = 36;
    private global::Google.Protobuf.WellKnownTypes.Duration loaderWaitingOnTruckDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration LoaderWaitingOnTruckDuration {
      get { return loaderWaitingOnTruckDuration_; }
      set {
        loaderWaitingOnTruckDuration_ = value;
      }
    }

    /// <summary>Field number for the "RiseEmptyHeight" field.</summary>
    public const int RiseEmptyHeightFieldNumber = 37;
    /// <summary>
    /// Tag 298 is (37 &lt;&lt; 3) | 2. The height and distance wrappers from 37 to 46 follow in
    /// steps of 8, ending at 370 for field 46.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_riseEmptyHeight_codec = pb::FieldCodec.ForStructWrapper<double>(298);
    private double? riseEmptyHeight_;
    public double? RiseEmptyHeight {
      get { return riseEmptyHeight_; }
      set {
        riseEmptyHeight_ = value;
      }
    }

    /// <summary>Field number for the "RiseLoadedHeight" field.</summary>
    public const int RiseLoadedHeightFieldNumber = 38;
    private static readonly pb::FieldCodec<double?> _single_riseLoadedHeight_codec = pb::FieldCodec.ForStructWrapper<double>(306);
    private double? riseLoadedHeight_;
    public double? RiseLoadedHeight {
      get { return riseLoadedHeight_; }
      set {
        riseLoadedHeight_ = value;
      }
    }

    /// <summary>Field number for the "FallEmptyHeight" field.</summary>
    public const int FallEmptyHeightFieldNumber = 39;
    private static readonly pb::FieldCodec<double?> _single_fallEmptyHeight_codec = pb::FieldCodec.ForStructWrapper<double>(314);
    private double? fallEmptyHeight_;
    public double? FallEmptyHeight {
      get { return fallEmptyHeight_; }
      set {
        fallEmptyHeight_ = value;
      }
    }

    /// <summary>Field number for the "FallLoadedHeight" field.</summary>
    public const int FallLoadedHeightFieldNumber = 40;
    private static readonly pb::FieldCodec<double?> _single_fallLoadedHeight_codec = pb::FieldCodec.ForStructWrapper<double>(322);
    private double? fallLoadedHeight_;
    public double? FallLoadedHeight {
      get { return fallLoadedHeight_; }
      set {
        fallLoadedHeight_ = value;
      }
    }

    /// <summary>Field number for the "RunFlatEmptyDistance" field.</summary>
    public const int RunFlatEmptyDistanceFieldNumber = 41;
    private static readonly pb::FieldCodec<double?> _single_runFlatEmptyDistance_codec = pb::FieldCodec.ForStructWrapper<double>(330);
    private double? runFlatEmptyDistance_;
    public double? RunFlatEmptyDistance {
      get { return runFlatEmptyDistance_; }
      set {
        runFlatEmptyDistance_ = value;
      }
    }

    /// <summary>Field number for the "RunFlatLoadedDistance" field.</summary>
    public const int RunFlatLoadedDistanceFieldNumber = 42;
    private static readonly pb::FieldCodec<double?> _single_runFlatLoadedDistance_codec = pb::FieldCodec.ForStructWrapper<double>(338);
    private double? runFlatLoadedDistance_;
    public double? RunFlatLoadedDistance {
      get { return runFlatLoadedDistance_; }
      set {
        runFlatLoadedDistance_ = value;
      }
    }

    /// <summary>Field number for the "RunRisingEmptyDistance" field.</summary>
    public const int RunRisingEmptyDistanceFieldNumber = 43;
    private static readonly pb::FieldCodec<double?> _single_runRisingEmptyDistance_codec = pb::FieldCodec.ForStructWrapper<double>(346);
    private double? runRisingEmptyDistance_;
    public double? RunRisingEmptyDistance {
      get { return runRisingEmptyDistance_; }
      set {
        runRisingEmptyDistance_ = value;
      }
    }

    /// <summary>Field number for the "RunRisingLoadedDistance" field.</summary>
    public const int RunRisingLoadedDistanceFieldNumber = 44;
    private static readonly pb::FieldCodec<double?> _single_runRisingLoadedDistance_codec = pb::FieldCodec.ForStructWrapper<double>(354);
    private double? runRisingLoadedDistance_;
    public double? RunRisingLoadedDistance {
      get { return runRisingLoadedDistance_; }
      set {
        runRisingLoadedDistance_ = value;
      }
    }

    /// <summary>Field number for the "RunFallingEmptyDistance" field.</summary>
    public const int RunFallingEmptyDistanceFieldNumber = 45;
    private static readonly pb::FieldCodec<double?> _single_runFallingEmptyDistance_codec = pb::FieldCodec.ForStructWrapper<double>(362);
    private double? runFallingEmptyDistance_;
    public double? RunFallingEmptyDistance {
      get { return runFallingEmptyDistance_; }
      set {
        runFallingEmptyDistance_ = value;
      }
    }

    /// <summary>Field number for the "RunFallingLoadedDistance" field.</summary>
    public const int RunFallingLoadedDistanceFieldNumber = 46;
    private static readonly pb::FieldCodec<double?> _single_runFallingLoadedDistance_codec = pb::FieldCodec.ForStructWrapper<double>(370);
    private double? runFallingLoadedDistance_;
    public double? RunFallingLoadedDistance {
      get { return runFallingLoadedDistance_; }
      set {
        runFallingLoadedDistance_ = value;
      }
    }

    /// <summary>Field number for the "LoadRespottingDuration" field.</summary>
    public const int LoadRespottingDurationFieldNumber = 47;
    /// <summary>
    /// Field 47 is a nested Duration with tag (47 &lt;&lt; 3) | 2 = 378; presence is by null, as
    /// for the other durations.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Duration loadRespottingDuration_;
    public global::Google.Protobuf.WellKnownTypes.Duration LoadRespottingDuration {
      get { return loadRespottingDuration_; }
      set {
        loadRespottingDuration_ = value;
      }
    }

    /// <summary>Field number for the "LoadGroupIIId" field.</summary>
    public const int LoadGroupIIIdFieldNumber = 48;
    /// <summary>
    /// Plain int field 48 with tag (48 &lt;&lt; 3) | 0 = 384, a varint with no length prefix; zero
    /// is never sent.
    /// </summary>
    private int loadGroupIIId_;
    public int LoadGroupIIId {
      get { return loadGroupIIId_; }
      set {
        loadGroupIIId_ = value;
      }
    }

    /// <summary>Field number for the "Notes" field.</summary>
    public const int NotesFieldNumber = 49;
    /// <summary>
    /// Wrapper codec for a string (StringValue) with tag (49 &lt;&lt; 3) | 2 = 394. Null Notes
    /// means absent, while an empty string is present and is written.
    /// </summary>
    private static readonly pb::FieldCodec<string> _single_notes_codec = pb::FieldCodec.ForClassWrapper<string>(394);
    private string notes_;
    public string Notes {
      get { return notes_; }
      set {
        notes_ = value;
      }
    }

    /// <summary>
    /// The as-cast yields null for any object that is not a TruckLoadCycle, and the typed overload
    /// returns false for null, so mixed-type comparisons are always unequal.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as TruckLoadCycle);
    }

    /// <summary>
    /// Compares every field in field-number order and stops at the first difference. Identity is
    /// checked first, so comparing an instance with itself returns true without walking the fields.
    /// </summary>
    public bool Equals(TruckLoadCycle other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      if (DeviceId != other.DeviceId) return false;
      if (Flags != other.Flags) return false;
      // object.Equals treats two nulls as equal and a null against a non-null as unequal; only
      // when both sides are set does it call the nested message's own Equals. An absent
      // StartPosition therefore never equals an empty but present one.
      if (!object.Equals(StartPosition, other.StartPosition)) return false;
      if (!object.Equals(LoadPosition, other.LoadPosition)) return false;
      if (!object.Equals(DumpPosition, other.DumpPosition)) return false;
      if (LoaderId != other.LoaderId) return false;
      // Lifted nullable comparison: null against null is equal, and null against a present 0.0 is
      // unequal. For example, Tonnage null versus Tonnage 0.0 makes Equals return false even
      // though both look empty.
      if (Tonnage != other.Tonnage) return false;
      if (FuelUsed != other.FuelUsed) return false;
      if (LoaderPasses != other.LoaderPasses) return false;
      if (GearChanges != other.GearChanges) return false;
      if (!object.Equals(LoadDuration, other.LoadDuration)) return false;
      if (!object.Equals(StoppedEmptyDuration, other.StoppedEmptyDuration)) return false;
      if (!object.Equals(TravelEmptyDuration, other.TravelEmptyDuration)) return false;
      if (TravelEmptyDistance != other.TravelEmptyDistance) return false;
      if (!object.Equals(StoppedLoadedDuration, other.StoppedLoadedDuration)) return false;
      if (!object.Equals(TravelLoadedDuration, other.TravelLoadedDuration)) return false;
      if (TravelLoadedDistance != other.TravelLoadedDistance) return false;
      if (!object.Equals(IdleDuration, other.IdleDuration)) return false;
      if (!object.Equals(QueueDuration, other.QueueDuration)) return false;
      if (!object.Equals(RunDuration, other.RunDuration)) return false;
      if (!object.Equals(UtcStartTime, other.UtcStartTime)) return false;
      if (!object.Equals(UtcLoadTime, other.UtcLoadTime)) return false;
      if (!object.Equals(UtcEndTime, other.UtcEndTime)) return false;
      if (MaterialId != other.MaterialId) return false;
      if (TargetTons != other.TargetTons) return false;
      if (LoadGroupId != other.LoadGroupId) return false;
      if (IsEnabled != other.IsEnabled) return false;
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      if (!object.Equals(UtcCreated, other.UtcCreated)) return false;
      if (LastPassTonnage != other.LastPassTonnage) return false;
      if (CarryBackTonnage != other.CarryBackTonnage) return false;
      if (!object.Equals(LoadSpottingDuration, other.LoadSpottingDuration)) return false;
      if (!object.Equals(DumpSpottingDuration, other.DumpSpottingDuration)) return false;
      if (!object.Equals(TruckWaitingOnLoaderDuration, other.TruckWaitingOnLoaderDuration)) return false;
      if (!object.Equals(LoaderWaitingOnTruckDuration, other.LoaderWaitingOnTruckDuration)) return false;
      if (RiseEmptyHeight != other.RiseEmptyHeight) return false;
      if (RiseLoadedHeight != other.RiseLoadedHeight) return false;
      if (FallEmptyHeight != other.FallEmptyHeight) return false;
      if (FallLoadedHeight != other.FallLoadedHeight) return false;
      if (RunFlatEmptyDistance != other.RunFlatEmptyDistance) return false;
      if (RunFlatLoadedDistance != other.RunFlatLoadedDistance) return false;
      if (RunRisingEmptyDistance != other.RunRisingEmptyDistance) return false;
      if (RunRisingLoadedDistance != other.RunRisingLoadedDistance) return false;
      if (RunFallingEmptyDistance != other.RunFallingEmptyDistance) return false;
      if (RunFallingLoadedDistance != other.RunFallingLoadedDistance) return false;
      if (!object.Equals(LoadRespottingDuration, other.LoadRespottingDuration)) return false;
      if (LoadGroupIIId != other.LoadGroupIIId) return false;
      // String equality is ordinal and value-based, and a null Notes differs from an empty one,
      // which matches how WriteTo writes the empty one but not the null one.
      if (Notes != other.Notes) return false;
      return true;
    }

    /// <summary>
    /// Starts at 1 and XORs in the hash of every field that is not at its default, so fields left
    /// unset do not change the result. This keeps equal instances on equal hashes, because Equals
    /// compares the same fields.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      // Skipping zero has no effect on the result, since XOR with the hash of 0L (which is 0)
      // would leave hash unchanged anyway.
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (Flags != 0) hash ^= Flags.GetHashCode();
      if (startPosition_ != null) hash ^= StartPosition.GetHashCode();
      if (loadPosition_ != null) hash ^= LoadPosition.GetHashCode();
      if (dumpPosition_ != null) hash ^= DumpPosition.GetHashCode();
      if (LoaderId != 0) hash ^= LoaderId.GetHashCode();
      if (tonnage_ != null) hash ^= Tonnage.GetHashCode();
      if (fuelUsed_ != null) hash ^= FuelUsed.GetHashCode();
      // A present LoaderPasses of 0 hashes to 0, so it leaves hash unchanged just as null does.
      // The two instances then share a hash while Equals still separates them, which hash-based
      // collections allow.
      if (loaderPasses_ != null) hash ^= LoaderPasses.GetHashCode();
      if (gearChanges_ != null) hash ^= GearChanges.GetHashCode();
      if (loadDuration_ != null) hash ^= LoadDuration.GetHashCode();
      if (stoppedEmptyDuration_ != null) hash ^= StoppedEmptyDuration.GetHashCode();
      if (travelEmptyDuration_ != null) hash ^= TravelEmptyDuration.GetHashCode();
      if (travelEmptyDistance_ != null) hash ^= TravelEmptyDistance.GetHashCode();
      if (stoppedLoadedDuration_ != null) hash ^= StoppedLoadedDuration.GetHashCode();
      if (travelLoadedDuration_ != null) hash ^= TravelLoadedDuration.GetHashCode();
      if (travelLoadedDistance_ != null) hash ^= TravelLoadedDistance.GetHashCode();
      if (idleDuration_ != null) hash ^= IdleDuration.GetHashCode();
      if (queueDuration_ != null) hash ^= QueueDuration.GetHashCode();
      if (runDuration_ != null) hash ^= RunDuration.GetHashCode();
      if (utcStartTime_ != null) hash ^= UtcStartTime.GetHashCode();
      if (utcLoadTime_ != null) hash ^= UtcLoadTime.GetHashCode();
      if (utcEndTime_ != null) hash ^= UtcEndTime.GetHashCode();
      if (MaterialId != 0) hash ^= MaterialId.GetHashCode();
      if (targetTons_ != null) hash ^= TargetTons.GetHashCode();
      if (LoadGroupId != 0) hash ^= LoadGroupId.GetHashCode();
      // true hashes to 1, so setting IsEnabled flips the lowest bit of the running hash.
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      if (utcCreated_ != null) hash ^= UtcCreated.GetHashCode();
      if (lastPassTonnage_ != null) hash ^= LastPassTonnage.GetHashCode();
      if (carryBackTonnage_ != null) hash ^= CarryBackTonnage.GetHashCode();
      if (loadSpottingDuration_ != null) hash ^= LoadSpottingDuration.GetHashCode();
      if (dumpSpottingDuration_ != null) hash ^= DumpSpottingDuration.GetHashCode();
      if (truckWaitingOnLoaderDuration_ != null) hash ^= TruckWaitingOnLoaderDuration.GetHashCode();
      if (loaderWaitingOnTruckDuration_ != null) hash ^= LoaderWaitingOnTruckDuration.GetHashCode();
      if (riseEmptyHeight_ != null) hash ^= RiseEmptyHeight.GetHashCode();
      if (riseLoadedHeight_ != null) hash ^= RiseLoadedHeight.GetHashCode();
      if (fallEmptyHeight_ != null) hash ^= FallEmptyHeight.GetHashCode();
      if (fallLoadedHeight_ != null) hash ^= FallLoadedHeight.GetHashCode();
      if (runFlatEmptyDistance_ != null) hash ^= RunFlatEmptyDistance.GetHashCode();
      if (runFlatLoadedDistance_ != null) hash ^= RunFlatLoadedDistance.GetHashCode();
      if (runRisingEmptyDistance_ != null) hash ^= RunRisingEmptyDistance.GetHashCode();
      if (runRisingLoadedDistance_ != null) hash ^= RunRisingLoadedDistance.GetHashCode();
      if (runFallingEmptyDistance_ != null) hash ^= RunFallingEmptyDistance.GetHashCode();
      if (runFallingLoadedDistance_ != null) hash ^= RunFallingLoadedDistance.GetHashCode();
      if (loadRespottingDuration_ != null) hash ^= LoadRespottingDuration.GetHashCode();
      if (LoadGroupIIId != 0) hash ^= LoadGroupIIId.GetHashCode();
      // Only a non-null Notes is hashed; an empty string is present and contributes its own string
      // hash.
      if (notes_ != null) hash ^= Notes.GetHashCode();
      return hash;
    }

    /// <summary>
    /// Renders the message as JSON text in the protobuf JSON mapping for logs and debugging.
    /// Durations and timestamps appear as strings, and wrapper fields appear as bare values or
    /// null.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes each present field as tag then value, in ascending field number. A plain scalar is
    /// skipped when zero or false, and a message or wrapper is skipped when null. Nothing is
    /// written for unknown fields, because the class keeps none.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0L) {
        // Tag 8 is (1 << 3) | 0, field 1 as a varint.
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
      if (startPosition_ != null) {
        // Tag 34 is (4 << 3) | 2. WriteMessage then writes the nested message's length prefix
        // followed by its bytes.
        output.WriteRawTag(34);
        output.WriteMessage(StartPosition);
      }
      if (loadPosition_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(LoadPosition);
      }
      if (dumpPosition_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(DumpPosition);
      }
      if (LoaderId != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(LoaderId);
      }
      if (tonnage_ != null) {
        // The codec writes tag 66, the wrapper's length and the wrapped double. A present 0.0 is
        // therefore sent, whereas a null tonnage writes nothing.
        _single_tonnage_codec.WriteTagAndValue(output, Tonnage);
      }
      if (fuelUsed_ != null) {
        _single_fuelUsed_codec.WriteTagAndValue(output, FuelUsed);
      }
      if (loaderPasses_ != null) {
        _single_loaderPasses_codec.WriteTagAndValue(output, LoaderPasses);
      }
      if (gearChanges_ != null) {
        _single_gearChanges_codec.WriteTagAndValue(output, GearChanges);
      }
      if (loadDuration_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(LoadDuration);
      }
      if (stoppedEmptyDuration_ != null) {
        output.WriteRawTag(106);
        output.WriteMessage(StoppedEmptyDuration);
      }
      if (travelEmptyDuration_ != null) {
        output.WriteRawTag(114);
        output.WriteMessage(TravelEmptyDuration);
      }
      if (travelEmptyDistance_ != null) {
        _single_travelEmptyDistance_codec.WriteTagAndValue(output, TravelEmptyDistance);
      }
      if (stoppedLoadedDuration_ != null) {
        // Two raw bytes 130, 1 are the varint form of tag 130 = (16 << 3) | 2: the low seven bits
        // with the continuation bit set (2 | 128 = 130), then 130 >> 7 = 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(StoppedLoadedDuration);
      }
      if (travelLoadedDuration_ != null) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(TravelLoadedDuration);
      }
      if (travelLoadedDistance_ != null) {
        _single_travelLoadedDistance_codec.WriteTagAndValue(output, TravelLoadedDistance);
      }
      if (idleDuration_ != null) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(IdleDuration);
      }
      if (queueDuration_ != null) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(QueueDuration);
      }
      if (runDuration_ != null) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(RunDuration);
      }
      if (utcStartTime_ != null) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(UtcStartTime);
      }
      if (utcLoadTime_ != null) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(UtcLoadTime);
      }
      if (utcEndTime_ != null) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(UtcEndTime);
      }
      if (MaterialId != 0) {
        // Bytes 200, 1 encode tag 200 = (25 << 3) | 0: 200 & 127 = 72 with the high bit set gives
        // 200, and 200 >> 7 = 1.
        output.WriteRawTag(200, 1);
        output.WriteInt32(MaterialId);
      }
      if (targetTons_ != null) {
        _single_targetTons_codec.WriteTagAndValue(output, TargetTons);
      }
      if (LoadGroupId != 0) {
        output.WriteRawTag(216, 1);
        output.WriteInt32(LoadGroupId);
      }
      if (IsEnabled != false) {
        // Bytes 224, 1 encode tag 224 = (28 << 3) | 0, a varint bool. It is reached only for true,
        // so the value byte is always 1.
        output.WriteRawTag(224, 1);
        output.WriteBool(IsEnabled);
      }
      if (utcLastModified_ != null) {
        output.WriteRawTag(234, 1);
        output.WriteMessage(UtcLastModified);
      }
      if (utcCreated_ != null) {
        output.WriteRawTag(242, 1);
        output.WriteMessage(UtcCreated);
      }
      if (lastPassTonnage_ != null) {
        _single_lastPassTonnage_codec.WriteTagAndValue(output, LastPassTonnage);
      }
      if (carryBackTonnage_ != null) {
        _single_carryBackTonnage_codec.WriteTagAndValue(output, CarryBackTonnage);
      }
      if (loadSpottingDuration_ != null) {
        // Bytes 138, 2 encode tag 266 = (33 << 3) | 2: 266 & 127 = 10, which becomes 138 with the
        // continuation bit, and 266 >> 7 = 2.
        output.WriteRawTag(138, 2);
        output.WriteMessage(LoadSpottingDuration);
      }
      if (dumpSpottingDuration_ != null) {
        output.WriteRawTag(146, 2);
        output.WriteMessage(DumpSpottingDuration);
      }
      if (truckWaitingOnLoaderDuration_ != null) {
        output.WriteRawTag(154, 2);
        output.WriteMessage(TruckWaitingOnLoaderDuration);
      }
      if (loaderWaitingOnTruckDuration_ != null) {
        output.WriteRawTag(162, 2);
        output.WriteMessage(LoaderWaitingOnTruckDuration);
      }
      if (riseEmptyHeight_ != null) {
        _single_riseEmptyHeight_codec.WriteTagAndValue(output, RiseEmptyHeight);
      }
      if (riseLoadedHeight_ != null) {
        _single_riseLoadedHeight_codec.WriteTagAndValue(output, RiseLoadedHeight);
      }
      if (fallEmptyHeight_ != null) {
        _single_fallEmptyHeight_codec.WriteTagAndValue(output, FallEmptyHeight);
      }
      if (fallLoadedHeight_ != null) {
        _single_fallLoadedHeight_codec.WriteTagAndValue(output, FallLoadedHeight);
      }
      if (runFlatEmptyDistance_ != null) {
        _single_runFlatEmptyDistance_codec.WriteTagAndValue(output, RunFlatEmptyDistance);
      }
      if (runFlatLoadedDistance_ != null) {
        _single_runFlatLoadedDistance_codec.WriteTagAndValue(output, RunFlatLoadedDistance);
      }
      if (runRisingEmptyDistance_ != null) {
        _single_runRisingEmptyDistance_codec.WriteTagAndValue(output, RunRisingEmptyDistance);
      }
      if (runRisingLoadedDistance_ != null) {
        _single_runRisingLoadedDistance_codec.WriteTagAndValue(output, RunRisingLoadedDistance);
      }
      if (runFallingEmptyDistance_ != null) {
        _single_runFallingEmptyDistance_codec.WriteTagAndValue(output, RunFallingEmptyDistance);
      }
      if (runFallingLoadedDistance_ != null) {
        _single_runFallingLoadedDistance_codec.WriteTagAndValue(output, RunFallingLoadedDistance);
      }
      if (loadRespottingDuration_ != null) {
        output.WriteRawTag(250, 2);
        output.WriteMessage(LoadRespottingDuration);
      }
      if (LoadGroupIIId != 0) {
        // Bytes 128, 3 encode tag 384 = (48 << 3) | 0: 384 & 127 = 0, which becomes 128 with the
        // continuation bit, and 384 >> 7 = 3.
        output.WriteRawTag(128, 3);
        output.WriteInt32(LoadGroupIIId);
      }
      if (notes_ != null) {
        // A non-null Notes is always written, so an empty string reaches the reader as a present
        // but empty wrapper.
        _single_notes_codec.WriteTagAndValue(output, Notes);
      }
    }

    /// <summary>
    /// Adds up the bytes WriteTo would produce, using the same presence tests in the same order.
    /// Any field added to one method must be added to the other, or nested length prefixes and
    /// preallocated buffers will not match the written bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        // The leading 1 is the one-byte tag for field 1. A negative Id costs 10 value bytes, so Id
        // = -1 adds 11 in total.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (DeviceId != 0) {
        // DeviceId = 300 needs two varint bytes (300 = 0b100101100), so this adds 1 + 2 = 3. A
        // negative DeviceId adds 1 + 10 because int32 is sign-extended.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (Flags != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Flags);
      }
      if (startPosition_ != null) {
        // ComputeMessageSize returns the nested message's own size plus the varint holding that
        // size, so the 1 covers only the tag byte.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartPosition);
      }
      if (loadPosition_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoadPosition);
      }
      if (dumpPosition_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(DumpPosition);
      }
      if (LoaderId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LoaderId);
      }
      if (tonnage_ != null) {
        // The wrapper codec works out its tag size, length prefix and wrapped value together, so
        // no separate tag byte is added here.
        size += _single_tonnage_codec.CalculateSizeWithTag(Tonnage);
      }
      if (fuelUsed_ != null) {
        size += _single_fuelUsed_codec.CalculateSizeWithTag(FuelUsed);
      }
      if (loaderPasses_ != null) {
        size += _single_loaderPasses_codec.CalculateSizeWithTag(LoaderPasses);
      }
      if (gearChanges_ != null) {
        size += _single_gearChanges_codec.CalculateSizeWithTag(GearChanges);
      }
      if (loadDuration_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoadDuration);
      }
      if (stoppedEmptyDuration_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(StoppedEmptyDuration);
      }
      if (travelEmptyDuration_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(TravelEmptyDuration);
      }
      if (travelEmptyDistance_ != null) {
        size += _single_travelEmptyDistance_codec.CalculateSizeWithTag(TravelEmptyDistance);
      }
      if (stoppedLoadedDuration_ != null) {
        // Fields 16 and above need a two-byte tag, which is why the constant changes from 1 to 2
        // from here on.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(StoppedLoadedDuration);
      }
      if (travelLoadedDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TravelLoadedDuration);
      }
      if (travelLoadedDistance_ != null) {
        size += _single_travelLoadedDistance_codec.CalculateSizeWithTag(TravelLoadedDistance);
      }
      if (idleDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(IdleDuration);
      }
      if (queueDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(QueueDuration);
      }
      if (runDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RunDuration);
      }
      if (utcStartTime_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcStartTime);
      }
      if (utcLoadTime_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcLoadTime);
      }
      if (utcEndTime_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcEndTime);
      }
      if (MaterialId != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(MaterialId);
      }
      if (targetTons_ != null) {
        size += _single_targetTons_codec.CalculateSizeWithTag(TargetTons);
      }
      if (LoadGroupId != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(LoadGroupId);
      }
      if (IsEnabled != false) {
        // A two-byte tag for field 28 plus a single byte for true; false never reaches this line.
        size += 2 + 1;
      }
      if (utcLastModified_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      if (utcCreated_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcCreated);
      }
      if (lastPassTonnage_ != null) {
        size += _single_lastPassTonnage_codec.CalculateSizeWithTag(LastPassTonnage);
      }
      if (carryBackTonnage_ != null) {
        size += _single_carryBackTonnage_codec.CalculateSizeWithTag(CarryBackTonnage);
      }
      if (loadSpottingDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(LoadSpottingDuration);
      }
      if (dumpSpottingDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(DumpSpottingDuration);
      }
      if (truckWaitingOnLoaderDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TruckWaitingOnLoaderDuration);
      }
      if (loaderWaitingOnTruckDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(LoaderWaitingOnTruckDuration);
      }
      if (riseEmptyHeight_ != null) {
        size += _single_riseEmptyHeight_codec.CalculateSizeWithTag(RiseEmptyHeight);
      }
      if (riseLoadedHeight_ != null) {
        size += _single_riseLoadedHeight_codec.CalculateSizeWithTag(RiseLoadedHeight);
      }
      if (fallEmptyHeight_ != null) {
        size += _single_fallEmptyHeight_codec.CalculateSizeWithTag(FallEmptyHeight);
      }
      if (fallLoadedHeight_ != null) {
        size += _single_fallLoadedHeight_codec.CalculateSizeWithTag(FallLoadedHeight);
      }
      if (runFlatEmptyDistance_ != null) {
        size += _single_runFlatEmptyDistance_codec.CalculateSizeWithTag(RunFlatEmptyDistance);
      }
      if (runFlatLoadedDistance_ != null) {
        size += _single_runFlatLoadedDistance_codec.CalculateSizeWithTag(RunFlatLoadedDistance);
      }
      if (runRisingEmptyDistance_ != null) {
        size += _single_runRisingEmptyDistance_codec.CalculateSizeWithTag(RunRisingEmptyDistance);
      }
      if (runRisingLoadedDistance_ != null) {
        size += _single_runRisingLoadedDistance_codec.CalculateSizeWithTag(RunRisingLoadedDistance);
      }
      if (runFallingEmptyDistance_ != null) {
        size += _single_runFallingEmptyDistance_codec.CalculateSizeWithTag(RunFallingEmptyDistance);
      }
      if (runFallingLoadedDistance_ != null) {
        size += _single_runFallingLoadedDistance_codec.CalculateSizeWithTag(RunFallingLoadedDistance);
      }
      if (loadRespottingDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(LoadRespottingDuration);
      }
      if (LoadGroupIIId != 0) {
        // Tag 384 takes two varint bytes, and then LoadGroupIIId takes its own varint length.
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(LoadGroupIIId);
      }
      if (notes_ != null) {
        size += _single_notes_codec.CalculateSizeWithTag(Notes);
      }
      // For an instance fresh from the default constructor every test fails, so the result is 0,
      // matching the empty byte sequence WriteTo produces.
      return size;
    }

    /// <summary>
    /// Overlays other onto this instance field by field, with the same outcome as parsing other's
    /// bytes after this one's. A null other is ignored. Nested messages are merged recursively
    /// rather than replaced, and no field that is present here is ever cleared by one that is
    /// absent in other.
    /// </summary>
    public void MergeFrom(TruckLoadCycle other) {
      if (other == null) {
        return;
      }
      // A zero in other counts as "not set", so it can never overwrite a non-zero Id here. For
      // example, merging Id 0 into Id 7 leaves 7.
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      if (other.Flags != 0) {
        Flags = other.Flags;
      }
      if (other.startPosition_ != null) {
        // A fresh empty GnssPosition is created only when this side has none, and it is then
        // filled from other. The instance is never shared with other, so later edits to other do
        // not leak in.
        if (startPosition_ == null) {
          startPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        // Merging instead of assigning keeps any parts of the existing position that other leaves
        // unset.
        StartPosition.MergeFrom(other.StartPosition);
      }
      if (other.loadPosition_ != null) {
        if (loadPosition_ == null) {
          loadPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        LoadPosition.MergeFrom(other.LoadPosition);
      }
      if (other.dumpPosition_ != null) {
        if (dumpPosition_ == null) {
          dumpPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
        }
        DumpPosition.MergeFrom(other.DumpPosition);
      }
      if (other.LoaderId != 0) {
        LoaderId = other.LoaderId;
      }
      if (other.tonnage_ != null) {
        // A wrapper present in other is copied when this side is null or when other's value is
        // non-zero. Merging Tonnage 0.0 into 25.0 keeps 25.0, while merging 0.0 into null gives
        // 0.0. This mirrors the same test in the stream reader.
        if (tonnage_ == null || other.Tonnage != 0D) {
          Tonnage = other.Tonnage;
        }
      }
      if (other.fuelUsed_ != null) {
        if (fuelUsed_ == null || other.FuelUsed != 0D) {
          FuelUsed = other.FuelUsed;
        }
      }
      if (other.loaderPasses_ != null) {
        if (loaderPasses_ == null || other.LoaderPasses != 0) {
          LoaderPasses = other.LoaderPasses;
        }
      }
      if (other.gearChanges_ != null) {
        if (gearChanges_ == null || other.GearChanges != 0) {
          GearChanges = other.GearChanges;
        }
      }
      if (other.loadDuration_ != null) {
        if (loadDuration_ == null) {
          loadDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        // Duration merge: seconds and nanos that are non-zero in other replace the values here, so
        // merging a zero-length duration changes nothing but still makes the field present.
        LoadDuration.MergeFrom(other.LoadDuration);
      }
      if (other.stoppedEmptyDuration_ != null) {
        if (stoppedEmptyDuration_ == null) {
          stoppedEmptyDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        StoppedEmptyDuration.MergeFrom(other.StoppedEmptyDuration);
      }
      if (other.travelEmptyDuration_ != null) {
        if (travelEmptyDuration_ == null) {
          travelEmptyDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        TravelEmptyDuration.MergeFrom(other.TravelEmptyDuration);
      }
      if (other.travelEmptyDistance_ != null) {
        if (travelEmptyDistance_ == null || other.TravelEmptyDistance != 0D) {
          TravelEmptyDistance = other.TravelEmptyDistance;
        }
      }
      if (other.stoppedLoadedDuration_ != null) {
        if (stoppedLoadedDuration_ == null) {
          stoppedLoadedDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        StoppedLoadedDuration.MergeFrom(other.StoppedLoadedDuration);
      }
      if (other.travelLoadedDuration_ != null) {
        if (travelLoadedDuration_ == null) {
          travelLoadedDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        TravelLoadedDuration.MergeFrom(other.TravelLoadedDuration);
      }
      if (other.travelLoadedDistance_ != null) {
        if (travelLoadedDistance_ == null || other.TravelLoadedDistance != 0D) {
          TravelLoadedDistance = other.TravelLoadedDistance;
        }
      }
      if (other.idleDuration_ != null) {
        if (idleDuration_ == null) {
          idleDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        IdleDuration.MergeFrom(other.IdleDuration);
      }
      if (other.queueDuration_ != null) {
        if (queueDuration_ == null) {
          queueDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        QueueDuration.MergeFrom(other.QueueDuration);
      }
      if (other.runDuration_ != null) {
        if (runDuration_ == null) {
          runDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        RunDuration.MergeFrom(other.RunDuration);
      }
      // Timestamps merge the same way as durations: a non-null result is guaranteed afterwards
      // even if other's timestamp is the epoch itself.
      if (other.utcStartTime_ != null) {
        if (utcStartTime_ == null) {
          utcStartTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcStartTime.MergeFrom(other.UtcStartTime);
      }
      if (other.utcLoadTime_ != null) {
        if (utcLoadTime_ == null) {
          utcLoadTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLoadTime.MergeFrom(other.UtcLoadTime);
      }
      if (other.utcEndTime_ != null) {
        if (utcEndTime_ == null) {
          utcEndTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcEndTime.MergeFrom(other.UtcEndTime);
      }
      if (other.MaterialId != 0) {
        MaterialId = other.MaterialId;
      }
      if (other.targetTons_ != null) {
        if (targetTons_ == null || other.TargetTons != 0D) {
          TargetTons = other.TargetTons;
        }
      }
      if (other.LoadGroupId != 0) {
        LoadGroupId = other.LoadGroupId;
      }
      // Only a true in other is copied, so merging can set IsEnabled but never turn it back to
      // false.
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
      if (other.lastPassTonnage_ != null) {
        if (lastPassTonnage_ == null || other.LastPassTonnage != 0D) {
          LastPassTonnage = other.LastPassTonnage;
        }
      }
      if (other.carryBackTonnage_ != null) {
        if (carryBackTonnage_ == null || other.CarryBackTonnage != 0D) {
          CarryBackTonnage = other.CarryBackTonnage;
        }
      }
      if (other.loadSpottingDuration_ != null) {
        if (loadSpottingDuration_ == null) {
          loadSpottingDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        LoadSpottingDuration.MergeFrom(other.LoadSpottingDuration);
      }
      if (other.dumpSpottingDuration_ != null) {
        if (dumpSpottingDuration_ == null) {
          dumpSpottingDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        DumpSpottingDuration.MergeFrom(other.DumpSpottingDuration);
      }
      if (other.truckWaitingOnLoaderDuration_ != null) {
        if (truckWaitingOnLoaderDuration_ == null) {
          truckWaitingOnLoaderDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        TruckWaitingOnLoaderDuration.MergeFrom(other.TruckWaitingOnLoaderDuration);
      }
      if (other.loaderWaitingOnTruckDuration_ != null) {
        if (loaderWaitingOnTruckDuration_ == null) {
          loaderWaitingOnTruckDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        LoaderWaitingOnTruckDuration.MergeFrom(other.LoaderWaitingOnTruckDuration);
      }
      if (other.riseEmptyHeight_ != null) {
        if (riseEmptyHeight_ == null || other.RiseEmptyHeight != 0D) {
          RiseEmptyHeight = other.RiseEmptyHeight;
        }
      }
      if (other.riseLoadedHeight_ != null) {
        if (riseLoadedHeight_ == null || other.RiseLoadedHeight != 0D) {
          RiseLoadedHeight = other.RiseLoadedHeight;
        }
      }
      if (other.fallEmptyHeight_ != null) {
        if (fallEmptyHeight_ == null || other.FallEmptyHeight != 0D) {
          FallEmptyHeight = other.FallEmptyHeight;
        }
      }
      if (other.fallLoadedHeight_ != null) {
        if (fallLoadedHeight_ == null || other.FallLoadedHeight != 0D) {
          FallLoadedHeight = other.FallLoadedHeight;
        }
      }
      if (other.runFlatEmptyDistance_ != null) {
        if (runFlatEmptyDistance_ == null || other.RunFlatEmptyDistance != 0D) {
          RunFlatEmptyDistance = other.RunFlatEmptyDistance;
        }
      }
      if (other.runFlatLoadedDistance_ != null) {
        if (runFlatLoadedDistance_ == null || other.RunFlatLoadedDistance != 0D) {
          RunFlatLoadedDistance = other.RunFlatLoadedDistance;
        }
      }
      if (other.runRisingEmptyDistance_ != null) {
        if (runRisingEmptyDistance_ == null || other.RunRisingEmptyDistance != 0D) {
          RunRisingEmptyDistance = other.RunRisingEmptyDistance;
        }
      }
      if (other.runRisingLoadedDistance_ != null) {
        if (runRisingLoadedDistance_ == null || other.RunRisingLoadedDistance != 0D) {
          RunRisingLoadedDistance = other.RunRisingLoadedDistance;
        }
      }
      if (other.runFallingEmptyDistance_ != null) {
        if (runFallingEmptyDistance_ == null || other.RunFallingEmptyDistance != 0D) {
          RunFallingEmptyDistance = other.RunFallingEmptyDistance;
        }
      }
      if (other.runFallingLoadedDistance_ != null) {
        if (runFallingLoadedDistance_ == null || other.RunFallingLoadedDistance != 0D) {
          RunFallingLoadedDistance = other.RunFallingLoadedDistance;
        }
      }
      if (other.loadRespottingDuration_ != null) {
        if (loadRespottingDuration_ == null) {
          loadRespottingDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        LoadRespottingDuration.MergeFrom(other.LoadRespottingDuration);
      }
      // Like the other plain ints, a zero LoadGroupIIId in other leaves the current value
      // unchanged.
      if (other.LoadGroupIIId != 0) {
        LoadGroupIIId = other.LoadGroupIIId;
      }
      if (other.notes_ != null) {
        // Notes present in other replace this side's only when this side is null or other's text
        // is non-empty. An empty incoming string therefore cannot wipe existing notes, but it does
        // turn a null Notes into an empty one.
        if (notes_ == null || other.Notes != "") {
          Notes = other.Notes;
        }
      }
    }

    /// <summary>
    /// Reads tag and value pairs until the stream or the current length limit ends, applying each
    /// one onto the current state. Calling it on a populated instance therefore merges rather than
    /// resets. Each case value is a full varint-decoded tag, so a field number arriving with an
    /// unexpected wire type falls through to default.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the nested message's length limit, which
      // ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags, including any field with the wrong wire type (for example field 1
            // as tag 10 instead of 8), are consumed and discarded. They do not reappear when the
            // message is written again.
            input.SkipLastField();
            break;
          case 8: {
            // When a plain scalar arrives more than once, the last occurrence wins, even if it is
            // zero.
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
            // The nested message is created only on first sight, and later occurrences of tag 34
            // merge into the same instance. ReadMessage sets a length limit so the nested parse
            // stops at the end of its bytes.
            if (startPosition_ == null) {
              startPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(startPosition_);
            break;
          }
          case 42: {
            if (loadPosition_ == null) {
              loadPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(loadPosition_);
            break;
          }
          case 50: {
            if (dumpPosition_ == null) {
              dumpPosition_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition();
            }
            input.ReadMessage(dumpPosition_);
            break;
          }
          case 56: {
            LoaderId = input.ReadInt32();
            break;
          }
          case 66: {
            // The codec reads the length-prefixed wrapper and unwraps the double. A zero replaces
            // an existing tonnage only when none was set, so a later 0.0 after 12.5 leaves 12.5
            // while a lone 0.0 yields 0.0.
            double? value = _single_tonnage_codec.Read(input);
            if (tonnage_ == null || value != 0D) {
              Tonnage = value;
            }
            break;
          }
          case 74: {
            double? value = _single_fuelUsed_codec.Read(input);
            if (fuelUsed_ == null || value != 0D) {
              FuelUsed = value;
            }
            break;
          }
          case 82: {
            // Int wrapper with the same rule: a later 0 cannot replace an earlier non-zero
            // LoaderPasses but does make a null one present.
            int? value = _single_loaderPasses_codec.Read(input);
            if (loaderPasses_ == null || value != 0) {
              LoaderPasses = value;
            }
            break;
          }
          case 90: {
            int? value = _single_gearChanges_codec.Read(input);
            if (gearChanges_ == null || value != 0) {
              GearChanges = value;
            }
            break;
          }
          case 98: {
            if (loadDuration_ == null) {
              loadDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(loadDuration_);
            break;
          }
          case 106: {
            if (stoppedEmptyDuration_ == null) {
              stoppedEmptyDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(stoppedEmptyDuration_);
            break;
          }
          case 114: {
            if (travelEmptyDuration_ == null) {
              travelEmptyDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(travelEmptyDuration_);
            break;
          }
          case 122: {
            double? value = _single_travelEmptyDistance_codec.Read(input);
            if (travelEmptyDistance_ == null || value != 0D) {
              TravelEmptyDistance = value;
            }
            break;
          }
          // This 130 is the value decoded from the two bytes 130, 1 that WriteTo emits for field
          // 16, not a raw byte.
          case 130: {
            if (stoppedLoadedDuration_ == null) {
              stoppedLoadedDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(stoppedLoadedDuration_);
            break;
          }
          case 138: {
            if (travelLoadedDuration_ == null) {
              travelLoadedDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(travelLoadedDuration_);
            break;
          }
          case 146: {
            double? value = _single_travelLoadedDistance_codec.Read(input);
            if (travelLoadedDistance_ == null || value != 0D) {
              TravelLoadedDistance = value;
            }
            break;
          }
          case 154: {
            if (idleDuration_ == null) {
              idleDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(idleDuration_);
            break;
          }
          case 162: {
            if (queueDuration_ == null) {
              queueDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(queueDuration_);
            break;
          }
          case 170: {
            if (runDuration_ == null) {
              runDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(runDuration_);
            break;
          }
          case 178: {
            if (utcStartTime_ == null) {
              utcStartTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcStartTime_);
            break;
          }
          case 186: {
            if (utcLoadTime_ == null) {
              utcLoadTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLoadTime_);
            break;
          }
          case 194: {
            if (utcEndTime_ == null) {
              utcEndTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcEndTime_);
            break;
          }
          // Tag 200 is field 25 as a varint, the decoded counterpart of the bytes 200, 1.
          case 200: {
            MaterialId = input.ReadInt32();
            break;
          }
          case 210: {
            double? value = _single_targetTons_codec.Read(input);
            if (targetTons_ == null || value != 0D) {
              TargetTons = value;
            }
            break;
          }
          case 216: {
            LoadGroupId = input.ReadInt32();
            break;
          }
          case 224: {
            // Any non-zero varint reads as true; a later false occurrence overwrites an earlier
            // true, unlike MergeFrom(TruckLoadCycle).
            IsEnabled = input.ReadBool();
            break;
          }
          case 234: {
            if (utcLastModified_ == null) {
              utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModified_);
            break;
          }
          case 242: {
            if (utcCreated_ == null) {
              utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcCreated_);
            break;
          }
          case 250: {
            double? value = _single_lastPassTonnage_codec.Read(input);
            if (lastPassTonnage_ == null || value != 0D) {
              LastPassTonnage = value;
            }
            break;
          }
          case 258: {
            double? value = _single_carryBackTonnage_codec.Read(input);
            if (carryBackTonnage_ == null || value != 0D) {
              CarryBackTonnage = value;
            }
            break;
          }
          case 266: {
            if (loadSpottingDuration_ == null) {
              loadSpottingDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(loadSpottingDuration_);
            break;
          }
          case 274: {
            if (dumpSpottingDuration_ == null) {
              dumpSpottingDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(dumpSpottingDuration_);
            break;
          }
          case 282: {
            if (truckWaitingOnLoaderDuration_ == null) {
              truckWaitingOnLoaderDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(truckWaitingOnLoaderDuration_);
            break;
          }
          case 290: {
            if (loaderWaitingOnTruckDuration_ == null) {
              loaderWaitingOnTruckDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(loaderWaitingOnTruckDuration_);
            break;
          }
          case 298: {
            double? value = _single_riseEmptyHeight_codec.Read(input);
            if (riseEmptyHeight_ == null || value != 0D) {
              RiseEmptyHeight = value;
            }
            break;
          }
          case 306: {
            double? value = _single_riseLoadedHeight_codec.Read(input);
            if (riseLoadedHeight_ == null || value != 0D) {
              RiseLoadedHeight = value;
            }
            break;
          }
          case 314: {
            double? value = _single_fallEmptyHeight_codec.Read(input);
            if (fallEmptyHeight_ == null || value != 0D) {
              FallEmptyHeight = value;
            }
            break;
          }
          case 322: {
            double? value = _single_fallLoadedHeight_codec.Read(input);
            if (fallLoadedHeight_ == null || value != 0D) {
              FallLoadedHeight = value;
            }
            break;
          }
          case 330: {
            double? value = _single_runFlatEmptyDistance_codec.Read(input);
            if (runFlatEmptyDistance_ == null || value != 0D) {
              RunFlatEmptyDistance = value;
            }
            break;
          }
          case 338: {
            double? value = _single_runFlatLoadedDistance_codec.Read(input);
            if (runFlatLoadedDistance_ == null || value != 0D) {
              RunFlatLoadedDistance = value;
            }
            break;
          }
          case 346: {
            double? value = _single_runRisingEmptyDistance_codec.Read(input);
            if (runRisingEmptyDistance_ == null || value != 0D) {
              RunRisingEmptyDistance = value;
            }
            break;
          }
          case 354: {
            double? value = _single_runRisingLoadedDistance_codec.Read(input);
            if (runRisingLoadedDistance_ == null || value != 0D) {
              RunRisingLoadedDistance = value;
            }
            break;
          }
          case 362: {
            double? value = _single_runFallingEmptyDistance_codec.Read(input);
            if (runFallingEmptyDistance_ == null || value != 0D) {
              RunFallingEmptyDistance = value;
            }
            break;
          }
          case 370: {
            double? value = _single_runFallingLoadedDistance_codec.Read(input);
            if (runFallingLoadedDistance_ == null || value != 0D) {
              RunFallingLoadedDistance = value;
            }
            break;
          }
          case 378: {
            if (loadRespottingDuration_ == null) {
              loadRespottingDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(loadRespottingDuration_);
            break;
          }
          case 384: {
            // Tag 384 is field 48 as a varint, matching the bytes 128, 3 written by WriteTo.
            LoadGroupIIId = input.ReadInt32();
            break;
          }
          case 394: {
            string value = _single_notes_codec.Read(input);
            // An empty string sets Notes only when it is still null. Non-empty text always
            // replaces the current value, so with several occurrences the last non-empty one is
            // kept.
            if (notes_ == null || value != "") {
              Notes = value;
            }
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
