/*
 * Holds one loader load cycle as a protobuf message and converts it to and from the protobuf
 * binary format. Each value sits in a private field behind a plain property. Optional numbers use
 * nullable wrappers, and times use Duration and Timestamp messages; in both cases null means the
 * value is absent. WriteTo and CalculateSize walk the fields in the same order and skip every
 * default value, so they must always change together. Parser fills an empty instance through
 * MergeFrom(CodedInputStream), the inverse of WriteTo. The copy constructor, Equals, GetHashCode
 * and MergeFrom(LoaderLoadCycle) each visit the same field list, so a new field has to be added to
 * all of them.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Designer generated code

namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  #region Messages
  /// <summary>
  /// <para>
  /// The PAMS Data Model is the user-level domain object model, aimed at presenting a consistent and easy-to-use model
  /// for the object model that is most convenient for users of these APIs.  As such, this model generally does not
  /// map 1:1 with the database but may simplify or combine database fields in ways that make sense to the end user of
  /// this particular protocol.
  /// </para>
  /// <para>
  /// This class is a direct representation of a LoaderLoadCycle record in the database.  This is stored in the
  /// Loader.LoadCycle table.
  /// </para>
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class LoaderLoadCycle : pb::IMessage<LoaderLoadCycle> {
    /// <summary>
    /// Each parse starts from a new empty instance, which MergeFrom(CodedInputStream) then fills.
    /// The factory must return a fresh object every time because instances are mutable.
    /// </summary>
    private static readonly pb::MessageParser<LoaderLoadCycle> _parser = new pb::MessageParser<LoaderLoadCycle>(() => new LoaderLoadCycle());
    public static pb::MessageParser<LoaderLoadCycle> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Picks this message's schema by its position, 45, in the message list of
      // MessagesReflection.Descriptor. That index must match the order of messages in that
      // descriptor, or reflection-based tools such as the formatter used by ToString will describe
      // the wrong type.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[45]; }
    }

    /// <summary>
    /// Explicit interface member, so callers that see only the non-generic IMessage get the same
    /// static descriptor.
    /// </summary>
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Readonly and created here, so it is never null and the other methods use it without null
    /// checks. An empty list writes nothing. Only the copy constructor replaces it, which readonly
    /// permits inside a constructor.
    /// </summary>
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadPass> loadPasses_ = new pbc::RepeatedField<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadPass>();
    public LoaderLoadCycle() {
    }

    /// <summary>
    /// Value fields and nullable wrappers are assigned directly. Each message field is cloned when
    /// present, so the copy's Duration and Timestamp objects can be changed without touching the
    /// source. Null message fields stay null, which keeps absent fields absent in the copy. The
    /// empty pass list created by the field initializer is replaced by RepeatedField.Clone of the
    /// source list.
    /// </summary>
    public LoaderLoadCycle(LoaderLoadCycle other) : this() {
      id_ = other.id_;
      deviceId_ = other.deviceId_;
      flags_ = other.flags_;
      truckId_ = other.truckId_;
      Tonnage = other.Tonnage;
      FuelUsed = other.FuelUsed;
      LoaderPasses = other.LoaderPasses;
      LoadDuration = other.loadDuration_ != null ? other.LoadDuration.Clone() : null;
      RunDuration = other.runDuration_ != null ? other.RunDuration.Clone() : null;
      UtcStartTime = other.utcStartTime_ != null ? other.UtcStartTime.Clone() : null;
      UtcEndTime = other.utcEndTime_ != null ? other.UtcEndTime.Clone() : null;
      materialId_ = other.materialId_;
      TargetTons = other.TargetTons;
      isEnabled_ = other.isEnabled_;
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
      UtcCreated = other.utcCreated_ != null ? other.UtcCreated.Clone() : null;
      HangDuration = other.hangDuration_ != null ? other.HangDuration.Clone() : null;
      TrammingDistance = other.TrammingDistance;
      TrammingDuration = other.trammingDuration_ != null ? other.TrammingDuration.Clone() : null;
      loadPasses_ = other.loadPasses_.Clone();
      truckLoadCycleId_ = other.truckLoadCycleId_;
    }

    /// <summary>
    /// Produces a separate instance; MergeFrom instead combines values into an existing one.
    /// </summary>
    public LoaderLoadCycle Clone() {
      return new LoaderLoadCycle(this);
    }

    /// <summary>Field number for the "Id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Zero doubles as "unset": WriteTo skips it, and a parsed message with no Id tag keeps 0.
    /// </summary>
    private long id_;
    /// <summary>
    /// Gets or sets the ID of the load cycle event.  This is globally unique across all Loaders - i.e.
    /// cycle ID #2 for Loader 506 is not the same as cycle ID #2 for Loader 507.
    /// </summary>
    public long Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    /// <summary>Field number for the "DeviceId" field.</summary>
    public const int DeviceIdFieldNumber = 2;
    private int deviceId_;
    /// <summary>
    /// PAMS Excavator Identifier
    /// </summary>
    public int DeviceId {
      get { return deviceId_; }
      set {
        deviceId_ = value;
      }
    }

    /// <summary>Field number for the "Flags" field.</summary>
    public const int FlagsFieldNumber = 3;
    /// <summary>
    /// Written as a varint, so the encoded size grows with the highest set bit. For example, 1025
    /// (bits 0 and 10, ReportingFromForeignGps and LoadingNoGps) takes 2 bytes after the tag. Any
    /// of bits 16-29 pushes the value to at least 3 bytes.
    /// </summary>
    private uint flags_;
    /// <summary>
    /// <para>
    /// On Board Quality Bitset
    /// </para>
    /// <para>
    /// Bits 0-13    : Cycle quality flags tracked and incremented on the PC
    /// Bits 14-15   : Reserved for future use (ignored)
    /// Bits 16-29   : Cycle quality flags tracked and incremented on the GPS Antenna
    /// Bits 30-31   : Reserved for future use (ignored)
    /// </para>
    /// <para>
    /// Positions 0-13, 16-29:  One (1) means true, zero (0) means false
    /// Positions 0-13:          PC
    /// Bit / Name                  / True means ...
    /// -----------------------------------------------------------------------------
    /// 0. ReportingFromForeignGps  Reporting from a foreign GPS. (GPS Id != Device Id)
    /// 1. DuringOutage             During outage
    /// 2. OutVersionTooHigh        Out version too high. Future version unsupported
    /// 3. PosError                 Pos error. Invalid Pose ( keyed off Info.IsPositionValid )
    /// 4. ElvError                 Elv error. Accelerometer saturated
    /// 5. LoadingNoElv             Loading no elv. Cycle will NOT create, transformations  frozen
    /// 6. LoadingSlope             Loading slope. Cycle will create, transformations frozen
    /// 7. DumpingNoElv             Dumping no elv. Cycle will create, no transformations
    /// 8. DumpingSlope             Dumping slope. Cycle will create, no transformations
    /// 9. BoomRoll                 Boom roll. Boom roll detected
    /// 10. LoadingNoGps            Loading no gps. Cycle will NOT create, transformations  frozen, no pose registration
    /// 11. DumpingNoGps            Dumping no gps. Cycle will NOT create, no transformations, no pose registration
    /// 12. LoadingSlopeInRange     Loading slope in range. Cycle  will create
    /// 13. BootupSettling          Present if cycle was terminated because the PC GPS  detected a bootup settling.
    ///                             Under normal operation this flag should never be set.  (New in Version 4)
    /// -----------------------------------------------------------------------------
    ///
    /// -----------------------------------------------------------------------------
    /// Positions 16-29:  MBoard GPS Antenna
    /// Bit / Name                 / True means ...
    /// -----------------------------------------------------------------------------
    /// 16. MbdReportingFromForeignGps    MBD Reporting From Foreign Gps. (GPS Id != Device Id)
    /// 17. MbdDuringOutage               MBD During Outage.
    /// 18. MbdOutVersionTooHigh          MBD Out Version Too High. Future version unsupported
    /// 19. MbdPosError                   MBD Pos Error. Invalid Pose ( keyed off Info.IsPositionValid )
    /// 20. MbdElvError                   MBD Elv Error. Accelerometer saturated
    /// 21. MbdLoadingNoElv               MBD Loading No Elv. Cycle will NOT create, transformations  frozen
    /// 22. MbdLoadingSlope               MBD Loading Slope. Cycle will create, transformations frozen
    /// 23. MbdDumpingNoElv               MBD Dumping No Elv. Cycle will create, no transformations
    /// 24. MbdDumpingSlope               MBD Dumping Slope. Cycle will create, no transformations
    /// 25. MbdBoomRoll                   MBD Boom Roll. Boom roll detected
    /// 26. MbdLoadingNoGps               MBD Loading No Gps. Cycle will NOT create, transformations  frozen, no pose registration. 27. MbdDumpingNoGps               MBD Dumping No Gps. Cycle will NOT create, no transformations, no pose registration
    /// 28. MbdLoadingSlopeInRange        MBD Loading Slope In Range. Cycle will create
    /// 29. MbdBootupSettling             Present if cycle was terminated because the Machine Board GPS  detected a bootup settling.  Under normal operation this flag  should never be set.  (New in Version 4)
    /// </para>
    /// </summary>
    public uint Flags {
      get { return flags_; }
      set {
        flags_ = value;
      }
    }

    /// <summary>Field number for the "TruckId" field.</summary>
    public const int TruckIdFieldNumber = 7;
    /// <summary>
    /// Because 0 is both the "dump settle" value and the default, WriteTo omits it. On the wire a
    /// dump settle cycle therefore looks the same as a record whose truck was never set.
    /// </summary>
    private int truckId_;
    /// <summary>
    /// Gets the device ID of the truck that was loaded, or 0 on all "dump settle" cycles.
    /// </summary>
    public int TruckId {
      get { return truckId_; }
      set {
        truckId_ = value;
      }
    }

    /// <summary>Field number for the "Tonnage" field.</summary>
    public const int TonnageFieldNumber = 8;
    /// <summary>
    /// Tag 66 is field 8 with wire type 2: the double travels inside a nested wrapper message.
    /// WriteTo checks only for null, so 0.0 is still sent, unlike the plain numeric fields, whose
    /// zero is dropped.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_tonnage_codec = pb::FieldCodec.ForStructWrapper<double>(66);
    private double? tonnage_;
    /// <summary>
    /// Gets the number of tons moved during this cycle, or null if no significant load
    /// was moved during this cycle.
    /// </summary>
    public double? Tonnage {
      get { return tonnage_; }
      set {
        tonnage_ = value;
      }
    }

    /// <summary>Field number for the "FuelUsed" field.</summary>
    public const int FuelUsedFieldNumber = 9;
    /// <summary>
    /// Tag 74 is field 9 with wire type 2, using the same wrapper rule, so null and 0.0 stay
    /// distinct.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_fuelUsed_codec = pb::FieldCodec.ForStructWrapper<double>(74);
    private double? fuelUsed_;
    /// <summary>
    /// Gets the amount of fuel used during this cycle, or null if fuel usage information could
    /// not be calculated.
    /// </summary>
    public double? FuelUsed {
      get { return fuelUsed_; }
      set {
        fuelUsed_ = value;
      }
    }

    /// <summary>Field number for the "LoaderPasses" field.</summary>
    public const int LoaderPassesFieldNumber = 10;
    /// <summary>
    /// Tag 82 is field 10 with wire type 2. The int wrapper keeps "no count" (null) apart from a
    /// count of 0.
    /// </summary>
    private static readonly pb::FieldCodec<int?> _single_loaderPasses_codec = pb::FieldCodec.ForStructWrapper<int>(82);
    private int? loaderPasses_;
    /// <summary>
    /// <para>
    /// Gets the number of loader passes during this cycle.  This may include passes used to drill or select a section
    /// of material to load.
    /// </para>
    /// <para>
    /// If null, a LoaderLoadPass structure may be available that outlines all passes during a cycle.  This structure
    /// is only available in recent versions of firmware, however; cycles recorded in older firmware will
    /// not have this information.
    /// </para>
    /// </summary>
    public int? LoaderPasses {
      get { return loaderPasses_; }
      set {
        loaderPasses_ = value;
      }
    }

    /// <summary>Field number for the "LoadDuration" field.</summary>
    public const int LoadDurationFieldNumber = 12;
    /// <summary>
    /// Field 12 is below 16, so its tag fits in the single byte 98 that WriteTo uses.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Duration loadDuration_;
    /// <summary>
    /// Gets the amount of time that the excavator spent loading.  Does not include tramming or hangs.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Duration LoadDuration {
      get { return loadDuration_; }
      set {
        loadDuration_ = value;
      }
    }

    /// <summary>Field number for the "RunDuration" field.</summary>
    public const int RunDurationFieldNumber = 21;
    /// <summary>
    /// Field 21 is above 15, so its tag takes two bytes. That is why WriteTo writes 170,1 and
    /// CalculateSize adds 2 for it.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Duration runDuration_;
    /// <summary>
    /// Gets the amount of time that the truck's motor was running while the Excavator was in
    /// "loader mode".  This may not actually include creating loads - for instance, if the Loader
    /// left the motor running while drilling and changing bucket teeth.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Duration RunDuration {
      get { return runDuration_; }
      set {
        runDuration_ = value;
      }
    }

    /// <summary>Field number for the "UtcStartTime" field.</summary>
    public const int UtcStartTimeFieldNumber = 22;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcStartTime_;
    /// <summary>
    /// This is similar to the UtcSavedTime, but rebalanced against the device clock.  This may result in a
    /// value that is more precise (or more accurate) than the UtcSavedTime.  Different devices may have
    /// this precision improved upon at a different pace.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcStartTime {
      get { return utcStartTime_; }
      set {
        utcStartTime_ = value;
      }
    }

    /// <summary>Field number for the "UtcEndTime" field.</summary>
    public const int UtcEndTimeFieldNumber = 23;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcEndTime_;
    /// <summary>
    /// Field 23, written with the two-byte tag 186,1 when not null.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcEndTime {
      get { return utcEndTime_; }
      set {
        utcEndTime_ = value;
      }
    }

    /// <summary>Field number for the "MaterialId" field.</summary>
    public const int MaterialIdFieldNumber = 24;
    /// <summary>
    /// Like TruckId, 0 is never written, so a 0 material and an unset material look the same on the
    /// wire.
    /// </summary>
    private int materialId_;
    /// <summary>
    /// Gets the device ID of the material that was loaded, or 0 on all "dump settle" cycles.
    /// </summary>
    public int MaterialId {
      get { return materialId_; }
      set {
        materialId_ = value;
      }
    }

    /// <summary>Field number for the "TargetTons" field.</summary>
    public const int TargetTonsFieldNumber = 25;
    /// <summary>
    /// Tag 202 is field 25 with wire type 2. As a varint it is above 127, so the codec writes a
    /// two-byte tag.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_targetTons_codec = pb::FieldCodec.ForStructWrapper<double>(202);
    private double? targetTons_;
    /// <summary>
    /// Gets the Target Tonnage for this load cycle.  Null if none was specified in the configuration table
    /// or embedded in the cycle command.
    /// </summary>
    public double? TargetTons {
      get { return targetTons_; }
      set {
        targetTons_ = value;
      }
    }

    /// <summary>Field number for the "IsEnabled" field.</summary>
    public const int IsEnabledFieldNumber = 26;
    /// <summary>
    /// False is the default, so it is never written and a reader leaves it false. Both merge paths
    /// can turn it on, but merging can never turn it back to false.
    /// </summary>
    private bool isEnabled_;
    /// <summary>
    /// <para>
    /// Gets whether this entry is enabled; false means a user chose to disable this cycle from the PC and that
    /// it SHOULD NOT be considered part of the shot, and true means it is enabled and SHOULD be considered part
    /// of the shot.
    /// </para>
    /// <para>
    /// This is a user preference - the PC application does not assume that this cycle is "bad", per se, only
    /// to the extent that the user may feel that it is.
    /// </para>
    /// </summary>
    public bool IsEnabled {
      get { return isEnabled_; }
      set {
        isEnabled_ = value;
      }
    }

    /// <summary>Field number for the "UtcLastModified" field.</summary>
    public const int UtcLastModifiedFieldNumber = 27;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
    /// <summary>
    /// Gets the UTC time when this record was last modified; nee, the last time that
    /// IsEnabled changed since that's the only thing that can really change in this record.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    /// <summary>Field number for the "UtcCreated" field.</summary>
    public const int UtcCreatedFieldNumber = 28;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcCreated_;
    /// <summary>
    /// Gets the UTC time when this record was created.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcCreated {
      get { return utcCreated_; }
      set {
        utcCreated_ = value;
      }
    }

    /// <summary>Field number for the "HangDuration" field.</summary>
    public const int HangDurationFieldNumber = 31;
    private global::Google.Protobuf.WellKnownTypes.Duration hangDuration_;
    /// <summary>
    /// <para>
    /// Gets the amount of time that elapsed while the bucket was up in the air and the loader was
    /// not actively trying to get product out of the hole.  A "hang" is only counted if the bucket
    /// is in the air longer than a specific amount of time.  If the bucket just pops up - which can
    /// happen with poor material quality, for instance - it is considered loading.
    /// </para>
    /// <para>
    /// Hang condition is determined by PCGPS - if for a specified amount of time the Loader bucket is up and speed is
    /// above the configured threshold, its considered to be in hang condition.
    /// </para>
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Duration HangDuration {
      get { return hangDuration_; }
      set {
        hangDuration_ = value;
      }
    }

    /// <summary>Field number for the "TrammingDistance" field.</summary>
    public const int TrammingDistanceFieldNumber = 32;
    /// <summary>
    /// Tag 258 is field 32 with wire type 2, which needs two bytes as a varint.
    /// </summary>
    private static readonly pb::FieldCodec<double?> _single_trammingDistance_codec = pb::FieldCodec.ForStructWrapper<double>(258);
    private double? trammingDistance_;
    /// <summary>
    /// Gets the distance that the excavator traveled, in feet, during this load cycle.
    /// </summary>
    public double? TrammingDistance {
      get { return trammingDistance_; }
      set {
        trammingDistance_ = value;
      }
    }

    /// <summary>Field number for the "TrammingDuration" field.</summary>
    public const int TrammingDurationFieldNumber = 33;
    private global::Google.Protobuf.WellKnownTypes.Duration trammingDuration_;
    /// <summary>
    /// Gets the amount of time that the excavator spent between driving from cycle to cycle.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Duration TrammingDuration {
      get { return trammingDuration_; }
      set {
        trammingDuration_ = value;
      }
    }

    /// <summary>Field number for the "LoadPasses" field.</summary>
    public const int LoadPassesFieldNumber = 34;
    /// <summary>
    /// Tag 274 is field 34 with wire type 2. Each pass is written as its own length-prefixed entry,
    /// and every entry repeats the two-byte tag.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadPass> _repeated_loadPasses_codec
        = pb::FieldCodec.ForMessage(274, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadPass.Parser);
    /// <summary>
    /// Get-only: callers add, remove or clear passes in place. Because the list cannot be swapped
    /// out, the rest of the class can assume it is non-null.
    /// </summary>
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadPass> LoadPasses {
      get { return loadPasses_; }
    }

    /// <summary>Field number for the "TruckLoadCycleId" field.</summary>
    public const int TruckLoadCycleIdFieldNumber = 35;
    /// <summary>
    /// Tag 280 (field 35, varint) is written as the bytes 152,2, and only when the value is
    /// non-zero.
    /// </summary>
    private long truckLoadCycleId_;
    /// <summary>
    /// <para>
    /// Gets the Truck Load Cycle that corresponds to this load cycle.  Normally all loader load cycles have a
    /// corresponding truck load cycle, but in very rare cases this may be missing.
    /// </para>
    /// <para>
    /// If this value is 0, the data was not available.
    /// </para>
    /// </summary>
    public long TruckLoadCycleId {
      get { return truckLoadCycleId_; }
      set {
        truckLoadCycleId_ = value;
      }
    }

    /// <summary>
    /// The `as` cast yields null both for a null argument and for other types, and the typed
    /// overload returns false for null.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as LoaderLoadCycle);
    }

    /// <summary>
    /// Nullable comparisons with != are lifted: null equals null, but null and 0.0 differ. Message
    /// fields go through object.Equals, which handles null on either side before calling the
    /// value's Equals. The order of checks has no effect on the result.
    /// </summary>
    public bool Equals(LoaderLoadCycle other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // Short-circuits comparing an instance with itself.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      if (DeviceId != other.DeviceId) return false;
      if (Flags != other.Flags) return false;
      if (TruckId != other.TruckId) return false;
      if (Tonnage != other.Tonnage) return false;
      if (FuelUsed != other.FuelUsed) return false;
      if (LoaderPasses != other.LoaderPasses) return false;
      if (!object.Equals(LoadDuration, other.LoadDuration)) return false;
      if (!object.Equals(RunDuration, other.RunDuration)) return false;
      if (!object.Equals(UtcStartTime, other.UtcStartTime)) return false;
      if (!object.Equals(UtcEndTime, other.UtcEndTime)) return false;
      if (MaterialId != other.MaterialId) return false;
      if (TargetTons != other.TargetTons) return false;
      if (IsEnabled != other.IsEnabled) return false;
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      if (!object.Equals(UtcCreated, other.UtcCreated)) return false;
      if (!object.Equals(HangDuration, other.HangDuration)) return false;
      if (TrammingDistance != other.TrammingDistance) return false;
      if (!object.Equals(TrammingDuration, other.TrammingDuration)) return false;
      // RepeatedField equality compares count and elements position by position, so the same
      // passes in a different order are not equal.
      if(!loadPasses_.Equals(other.loadPasses_)) return false;
      if (TruckLoadCycleId != other.TruckLoadCycleId) return false;
      return true;
    }

    /// <summary>
    /// Starts from 1 and XORs in only fields that differ from their default, so unset fields leave
    /// the hash unchanged. Equal messages have equal fields and therefore hash the same, keeping it
    /// consistent with Equals.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (Id != 0L) hash ^= Id.GetHashCode();
      if (DeviceId != 0) hash ^= DeviceId.GetHashCode();
      if (Flags != 0) hash ^= Flags.GetHashCode();
      if (TruckId != 0) hash ^= TruckId.GetHashCode();
      if (tonnage_ != null) hash ^= Tonnage.GetHashCode();
      if (fuelUsed_ != null) hash ^= FuelUsed.GetHashCode();
      if (loaderPasses_ != null) hash ^= LoaderPasses.GetHashCode();
      if (loadDuration_ != null) hash ^= LoadDuration.GetHashCode();
      if (runDuration_ != null) hash ^= RunDuration.GetHashCode();
      if (utcStartTime_ != null) hash ^= UtcStartTime.GetHashCode();
      if (utcEndTime_ != null) hash ^= UtcEndTime.GetHashCode();
      if (MaterialId != 0) hash ^= MaterialId.GetHashCode();
      if (targetTons_ != null) hash ^= TargetTons.GetHashCode();
      if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      if (utcCreated_ != null) hash ^= UtcCreated.GetHashCode();
      if (hangDuration_ != null) hash ^= HangDuration.GetHashCode();
      if (trammingDistance_ != null) hash ^= TrammingDistance.GetHashCode();
      if (trammingDuration_ != null) hash ^= TrammingDuration.GetHashCode();
      // The pass list is always mixed in, even when empty, matching Equals, which always compares
      // it.
      hash ^= loadPasses_.GetHashCode();
      if (TruckLoadCycleId != 0L) hash ^= TruckLoadCycleId.GetHashCode();
      return hash;
    }

    public override string ToString() {
      // Output is JSON built through reflection, so it depends on Descriptor pointing at this
      // message's schema.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes fields in field-number order, each preceded by its tag, and skips every default value
    /// (0, false or null). Callers that size a buffer from CalculateSize depend on this writing
    /// exactly that many bytes.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (Id != 0L) {
        // Tag 8 is field 1 shifted left three bits with wire type 0 (varint); the same rule gives
        // 16, 24 and 56 below.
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
      if (TruckId != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(TruckId);
      }
      if (tonnage_ != null) {
        // The codec writes its own tag 66 and the wrapper's length and body, so there is no
        // WriteRawTag call here.
        _single_tonnage_codec.WriteTagAndValue(output, Tonnage);
      }
      if (fuelUsed_ != null) {
        _single_fuelUsed_codec.WriteTagAndValue(output, FuelUsed);
      }
      if (loaderPasses_ != null) {
        _single_loaderPasses_codec.WriteTagAndValue(output, LoaderPasses);
      }
      if (loadDuration_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(LoadDuration);
      }
      if (runDuration_ != null) {
        // 170 is field 21 shifted left three bits with wire type 2. As a varint it is the byte 170
        // (low seven bits plus continuation bit) followed by 1.
        output.WriteRawTag(170, 1);
        output.WriteMessage(RunDuration);
      }
      if (utcStartTime_ != null) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(UtcStartTime);
      }
      if (utcEndTime_ != null) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(UtcEndTime);
      }
      if (MaterialId != 0) {
        // 192 is field 24 with wire type 0. Its varint bytes are 192 (64 plus continuation bit)
        // followed by 1.
        output.WriteRawTag(192, 1);
        output.WriteInt32(MaterialId);
      }
      if (targetTons_ != null) {
        _single_targetTons_codec.WriteTagAndValue(output, TargetTons);
      }
      if (IsEnabled != false) {
        // 208 is field 26 with wire type 0, encoded as the bytes 208 and 1.
        output.WriteRawTag(208, 1);
        output.WriteBool(IsEnabled);
      }
      if (utcLastModified_ != null) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(UtcLastModified);
      }
      if (utcCreated_ != null) {
        output.WriteRawTag(226, 1);
        output.WriteMessage(UtcCreated);
      }
      if (hangDuration_ != null) {
        output.WriteRawTag(250, 1);
        output.WriteMessage(HangDuration);
      }
      if (trammingDistance_ != null) {
        _single_trammingDistance_codec.WriteTagAndValue(output, TrammingDistance);
      }
      if (trammingDuration_ != null) {
        // 266 is field 33 with wire type 2. The low seven bits are 10, plus the continuation bit
        // gives 138, then 2.
        output.WriteRawTag(138, 2);
        output.WriteMessage(TrammingDuration);
      }
      // An empty list writes nothing. It sits between fields 33 and 35 to keep the field-number
      // order.
      loadPasses_.WriteTo(output, _repeated_loadPasses_codec);
      if (TruckLoadCycleId != 0L) {
        // 280 is field 35 with wire type 0. The low seven bits are 24, giving 152, then 2.
        output.WriteRawTag(152, 2);
        output.WriteInt64(TruckLoadCycleId);
      }
    }

    /// <summary>
    /// Mirrors WriteTo field for field. A tag costs 1 byte for fields 1-15 and 2 bytes for fields
    /// 16 and above. ComputeMessageSize includes the nested message's length prefix.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (Id != 0L) {
        // Example: Id 300 needs 2 varint bytes, giving 1 + 2 = 3. A negative Id always takes 10
        // varint bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
      }
      if (DeviceId != 0) {
        // Negative int32 values are sign-extended, so a DeviceId of -1 costs 1 + 10 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeviceId);
      }
      if (Flags != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Flags);
      }
      if (TruckId != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(TruckId);
      }
      if (tonnage_ != null) {
        // The codec's size includes its tag, the wrapper's length prefix and the value.
        size += _single_tonnage_codec.CalculateSizeWithTag(Tonnage);
      }
      if (fuelUsed_ != null) {
        size += _single_fuelUsed_codec.CalculateSizeWithTag(FuelUsed);
      }
      if (loaderPasses_ != null) {
        size += _single_loaderPasses_codec.CalculateSizeWithTag(LoaderPasses);
      }
      if (loadDuration_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LoadDuration);
      }
      if (runDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RunDuration);
      }
      if (utcStartTime_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcStartTime);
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
      if (IsEnabled != false) {
        // Two bytes of tag plus one byte for the bool; only true is counted, matching WriteTo.
        size += 2 + 1;
      }
      if (utcLastModified_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      if (utcCreated_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UtcCreated);
      }
      if (hangDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(HangDuration);
      }
      if (trammingDistance_ != null) {
        size += _single_trammingDistance_codec.CalculateSizeWithTag(TrammingDistance);
      }
      if (trammingDuration_ != null) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(TrammingDuration);
      }
      // Includes one tag and one length prefix per pass; an empty list adds 0.
      size += loadPasses_.CalculateSize(_repeated_loadPasses_codec);
      if (TruckLoadCycleId != 0L) {
        size += 2 + pb::CodedOutputStream.ComputeInt64Size(TruckLoadCycleId);
      }
      return size;
    }

    /// <summary>
    /// A null argument changes nothing. Plain scalars are taken from other only when they are
    /// non-default, so a merge can never reset a field to 0 or false. Message fields are merged
    /// recursively, and passes are appended.
    /// </summary>
    public void MergeFrom(LoaderLoadCycle other) {
      if (other == null) {
        return;
      }
      if (other.Id != 0L) {
        Id = other.Id;
      }
      if (other.DeviceId != 0) {
        DeviceId = other.DeviceId;
      }
      // Replaces the whole bitset rather than combining bits: merging Flags 1 into Flags 4 gives
      // 1, not 5.
      if (other.Flags != 0) {
        Flags = other.Flags;
      }
      if (other.TruckId != 0) {
        TruckId = other.TruckId;
      }
      if (other.tonnage_ != null) {
        // A present non-zero value always wins. A present 0 is taken only when this side is null.
        // Example: this 12.5, other 0 keeps 12.5; this null, other 0 gives 0.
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
      if (other.loadDuration_ != null) {
        if (loadDuration_ == null) {
          // Creates a new Duration on this side and merges into it, so this message never holds
          // other's Duration object itself.
          loadDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        LoadDuration.MergeFrom(other.LoadDuration);
      }
      if (other.runDuration_ != null) {
        if (runDuration_ == null) {
          runDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        RunDuration.MergeFrom(other.RunDuration);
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
      if (other.MaterialId != 0) {
        MaterialId = other.MaterialId;
      }
      if (other.targetTons_ != null) {
        if (targetTons_ == null || other.TargetTons != 0D) {
          TargetTons = other.TargetTons;
        }
      }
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
      if (other.hangDuration_ != null) {
        if (hangDuration_ == null) {
          hangDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        HangDuration.MergeFrom(other.HangDuration);
      }
      if (other.trammingDistance_ != null) {
        if (trammingDistance_ == null || other.TrammingDistance != 0D) {
          TrammingDistance = other.TrammingDistance;
        }
      }
      if (other.trammingDuration_ != null) {
        if (trammingDuration_ == null) {
          trammingDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
        }
        TrammingDuration.MergeFrom(other.TrammingDuration);
      }
      // Appends rather than replaces, so merging the same source twice duplicates its passes.
      loadPasses_.Add(other.loadPasses_);
      if (other.TruckLoadCycleId != 0L) {
        TruckLoadCycleId = other.TruckLoadCycleId;
      }
    }

    /// <summary>
    /// Reads until ReadTag returns 0 at the end of input. Each case matches the whole tag (field
    /// number and wire type), so a known field arriving with a different wire type falls to the
    /// default case. Fields with no case, such as numbers 4-6 or 11, are skipped and not kept on
    /// this instance.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // When a field appears more than once, the last scalar wins, message fields merge and passes
      // accumulate, so concatenated encodings merge like MergeFrom(LoaderLoadCycle).
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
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
            Flags = input.ReadUInt32();
            break;
          }
          case 56: {
            TruckId = input.ReadInt32();
            break;
          }
          case 66: {
            double? value = _single_tonnage_codec.Read(input);
            // Same zero rule as the other merge: a wrapper holding 0 does not override an earlier
            // non-zero Tonnage, whether set before parsing or read earlier in this input.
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
            int? value = _single_loaderPasses_codec.Read(input);
            if (loaderPasses_ == null || value != 0) {
              LoaderPasses = value;
            }
            break;
          }
          case 98: {
            // Created on the first occurrence; each later occurrence is merged into the same
            // instance by ReadMessage.
            if (loadDuration_ == null) {
              loadDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(loadDuration_);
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
            if (utcEndTime_ == null) {
              utcEndTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcEndTime_);
            break;
          }
          case 192: {
            MaterialId = input.ReadInt32();
            break;
          }
          case 202: {
            double? value = _single_targetTons_codec.Read(input);
            if (targetTons_ == null || value != 0D) {
              TargetTons = value;
            }
            break;
          }
          case 208: {
            IsEnabled = input.ReadBool();
            break;
          }
          case 218: {
            if (utcLastModified_ == null) {
              utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModified_);
            break;
          }
          case 226: {
            if (utcCreated_ == null) {
              utcCreated_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcCreated_);
            break;
          }
          case 250: {
            if (hangDuration_ == null) {
              hangDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(hangDuration_);
            break;
          }
          case 258: {
            double? value = _single_trammingDistance_codec.Read(input);
            if (trammingDistance_ == null || value != 0D) {
              TrammingDistance = value;
            }
            break;
          }
          case 266: {
            if (trammingDuration_ == null) {
              trammingDuration_ = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            input.ReadMessage(trammingDuration_);
            break;
          }
          case 274: {
            // Appends the entry carried by this tag occurrence to the existing list.
            loadPasses_.AddEntriesFrom(input, _repeated_loadPasses_codec);
            break;
          }
          case 280: {
            // Read as a plain varint; a later occurrence overwrites this value.
            TruckLoadCycleId = input.ReadInt64();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
