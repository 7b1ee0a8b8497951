/*
 * Defines two protobuf messages. MasterData is a bundle of twenty-one independent repeated lists,
 * and MasterDataCache wraps one MasterData together with a source string and a UTC timestamp. Both
 * classes write through CodedOutputStream in field-number order and read through CodedInputStream
 * by switching on wire tags, skipping any tag they do not recognise. Merging appends list entries
 * and merges nested messages instead of replacing them, so reading into a non-empty instance adds
 * to what is already there. Every field appears in the copy constructor, Equals, GetHashCode,
 * WriteTo, CalculateSize and both MergeFrom methods, so any new field must be added to all of them
 * together.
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
  /// The attribute makes the debugger treat these members as non-user code and step over them. The
  /// class has only repeated fields, so an empty list and an absent field are the same thing. A
  /// fresh instance serializes to zero bytes and equals any other empty instance.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class MasterData : pb::IMessage<MasterData> {
    /// <summary>
    /// One parser is shared by every caller. Its factory builds a new empty MasterData for each
    /// parse, and the parser fills that instance through MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<MasterData> _parser = new pb::MessageParser<MasterData>(() => new MasterData());
    public static pb::MessageParser<MasterData> Parser { get { return _parser; } }

    /// <summary>
    /// Index 30 is this message's position in the reflection descriptor's message list. Reflection
    /// and JSON formatting rely on it, so it must stay in step with the order of messages in the
    /// schema, or this class would be described by another message's layout.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor {
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[30]; }
    }

    /// <summary>
    /// This explicit interface member forwards to the static Descriptor, so code holding only an
    /// IMessage sees the same descriptor as code that names the type.
    /// </summary>
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// No work is needed here because every list field is created by its initializer. A new
    /// instance is therefore never in a state where a list is null.
    /// </summary>
    public MasterData() {
    }

    /// <summary>
    /// Each list is cloned rather than shared, so adding or removing entries on the copy leaves the
    /// source's lists unchanged. The this() call runs the field initializers first, and the
    /// assignments then replace those empty lists.
    /// </summary>
    public MasterData(MasterData other) : this() {
      activities_ = other.activities_.Clone();
      delayCodes_ = other.delayCodes_.Clone();
      devices_ = other.devices_.Clone();
      deviceTypes_ = other.deviceTypes_.Clone();
      eventCodeInfos_ = other.eventCodeInfos_.Clone();
      geofences_ = other.geofences_.Clone();
      loadGroups_ = other.loadGroups_.Clone();
      materials_ = other.materials_.Clone();
      operators_ = other.operators_.Clone();
      predefinedTextMessages_ = other.predefinedTextMessages_.Clone();
      preStartCheckRules_ = other.preStartCheckRules_.Clone();
      preStartCheckLists_ = other.preStartCheckLists_.Clone();
      preStartChecks_ = other.preStartChecks_.Clone();
      requiredVersions_ = other.requiredVersions_.Clone();
      rules_ = other.rules_.Clone();
      shifts_ = other.shifts_.Clone();
      spatialModels_ = other.spatialModels_.Clone();
      fixedObjects_ = other.fixedObjects_.Clone();
      vehicleDefects_ = other.vehicleDefects_.Clone();
      tagsets_ = other.tagsets_.Clone();
      tags_ = other.tags_.Clone();
    }

    /// <summary>
    /// Clone goes through the copy constructor, so it covers exactly the fields listed there.
    /// </summary>
    public MasterData Clone() {
      return new MasterData(this);
    }

    /// <summary>Field number for the "Activities" field.</summary>
    public const int ActivitiesFieldNumber = 1;
    /// <summary>
    /// The codec pairs a wire tag with the element parser, and WriteTo, CalculateSize and
    /// AddEntriesFrom all use it. The tag is the field number shifted left three bits, ORed with
    /// wire type 2 (length-delimited): (1 &lt;&lt; 3) | 2 = 10.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Activity> _repeated_activities_codec
        = pb::FieldCodec.ForMessage(10, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Activity.Parser);
    /// <summary>
    /// The list is readonly and has no setter, so callers change the contents in place through the
    /// getter. The property therefore never returns null, and replacing a whole list means calling
    /// Clear and then Add.
    /// </summary>
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Activity> activities_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Activity>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Activity> Activities {
      get { return activities_; }
    }

    /// <summary>Field number for the "DelayCodes" field.</summary>
    public const int DelayCodesFieldNumber = 2;
    /// <summary>
    /// Same tag rule as above: (2 &lt;&lt; 3) | 2 = 18, which is the value matched by the case 18
    /// branch in MergeFrom.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DelayCode> _repeated_delayCodes_codec
        = pb::FieldCodec.ForMessage(18, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DelayCode.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DelayCode> delayCodes_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DelayCode>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DelayCode> DelayCodes {
      get { return delayCodes_; }
    }

    /// <summary>Field number for the "Devices" field.</summary>
    public const int DevicesFieldNumber = 3;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Device> _repeated_devices_codec
        = pb::FieldCodec.ForMessage(26, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Device.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Device> devices_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Device>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Device> Devices {
      get { return devices_; }
    }

    /// <summary>Field number for the "DeviceTypes" field.</summary>
    public const int DeviceTypesFieldNumber = 4;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DeviceType> _repeated_deviceTypes_codec
        = pb::FieldCodec.ForMessage(34, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DeviceType.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DeviceType> deviceTypes_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DeviceType>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.DeviceType> DeviceTypes {
      get { return deviceTypes_; }
    }

    /// <summary>Field number for the "EventCodeInfos" field.</summary>
    public const int EventCodeInfosFieldNumber = 5;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.EventCodeInfo> _repeated_eventCodeInfos_codec
        = pb::FieldCodec.ForMessage(42, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.EventCodeInfo.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.EventCodeInfo> eventCodeInfos_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.EventCodeInfo>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.EventCodeInfo> EventCodeInfos {
      get { return eventCodeInfos_; }
    }

    /// <summary>Field number for the "Geofences" field.</summary>
    public const int GeofencesFieldNumber = 6;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Geofence> _repeated_geofences_codec
        = pb::FieldCodec.ForMessage(50, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Geofence.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Geofence> geofences_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Geofence>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Geofence> Geofences {
      get { return geofences_; }
    }

    /// <summary>Field number for the "LoadGroups" field.</summary>
    public const int LoadGroupsFieldNumber = 7;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoadGroup> _repeated_loadGroups_codec
        = pb::FieldCodec.ForMessage(58, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoadGroup.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoadGroup> loadGroups_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoadGroup>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoadGroup> LoadGroups {
      get { return loadGroups_; }
    }

    /// <summary>Field number for the "Materials" field.</summary>
    public const int MaterialsFieldNumber = 8;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Material> _repeated_materials_codec
        = pb::FieldCodec.ForMessage(66, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Material.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Material> materials_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Material>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Material> Materials {
      get { return materials_; }
    }

    /// <summary>Field number for the "Operators" field.</summary>
    public const int OperatorsFieldNumber = 9;
    /// <summary>
    /// Tag 74 comes from (9 &lt;&lt; 3) | 2; each Operator entry is written as this tag, a length
    /// prefix, and the encoded Operator bytes.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Operator> _repeated_operators_codec
        = pb::FieldCodec.ForMessage(74, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Operator.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Operator> operators_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Operator>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Operator> Operators {
      get { return operators_; }
    }

    /// <summary>Field number for the "PredefinedTextMessages" field.</summary>
    public const int PredefinedTextMessagesFieldNumber = 10;
    /// <summary>
    /// Tag 82 comes from (10 &lt;&lt; 3) | 2. It still fits in one varint byte because it is below
    /// 128.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PredefinedTextMessage> _repeated_predefinedTextMessages_codec
        = pb::FieldCodec.ForMessage(82, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PredefinedTextMessage.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PredefinedTextMessage> predefinedTextMessages_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PredefinedTextMessage>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PredefinedTextMessage> PredefinedTextMessages {
      get { return predefinedTextMessages_; }
    }

    /// <summary>Field number for the "PreStartCheckRules" field.</summary>
    public const int PreStartCheckRulesFieldNumber = 11;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckRule> _repeated_preStartCheckRules_codec
        = pb::FieldCodec.ForMessage(90, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckRule.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckRule> preStartCheckRules_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckRule>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckRule> PreStartCheckRules {
      get { return preStartCheckRules_; }
    }

    /// <summary>Field number for the "PreStartCheckLists" field.</summary>
    public const int PreStartCheckListsFieldNumber = 12;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckList> _repeated_preStartCheckLists_codec
        = pb::FieldCodec.ForMessage(98, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckList.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckList> preStartCheckLists_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckList>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheckList> PreStartCheckLists {
      get { return preStartCheckLists_; }
    }

    /// <summary>Field number for the "PreStartChecks" field.</summary>
    public const int PreStartChecksFieldNumber = 13;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheck> _repeated_preStartChecks_codec
        = pb::FieldCodec.ForMessage(106, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheck.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheck> preStartChecks_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheck>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.PreStartCheck> PreStartChecks {
      get { return preStartChecks_; }
    }

    /// <summary>Field number for the "RequiredVersions" field.</summary>
    public const int RequiredVersionsFieldNumber = 14;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.RequiredVersion> _repeated_requiredVersions_codec
        = pb::FieldCodec.ForMessage(114, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.RequiredVersion.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.RequiredVersion> requiredVersions_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.RequiredVersion>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.RequiredVersion> RequiredVersions {
      get { return requiredVersions_; }
    }

    /// <summary>Field number for the "Rules" field.</summary>
    public const int RulesFieldNumber = 15;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule> _repeated_rules_codec
        = pb::FieldCodec.ForMessage(122, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule> rules_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Rule> Rules {
      get { return rules_; }
    }

    /// <summary>Field number for the "Shifts" field.</summary>
    public const int ShiftsFieldNumber = 16;
    /// <summary>
    /// Tag 130 comes from (16 &lt;&lt; 3) | 2. Because it is at least 128, it takes two varint
    /// bytes on the wire. Every Shift entry costs one more tag byte than entries of fields 1 to 15,
    /// and the codec's size calculation accounts for this.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Shift> _repeated_shifts_codec
        = pb::FieldCodec.ForMessage(130, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Shift.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Shift> shifts_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Shift>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Shift> Shifts {
      get { return shifts_; }
    }

    /// <summary>Field number for the "SpatialModels" field.</summary>
    public const int SpatialModelsFieldNumber = 17;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.SpatialModel> _repeated_spatialModels_codec
        = pb::FieldCodec.ForMessage(138, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.SpatialModel.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.SpatialModel> spatialModels_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.SpatialModel>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.SpatialModel> SpatialModels {
      get { return spatialModels_; }
    }

    /// <summary>Field number for the "FixedObjects" field.</summary>
    public const int FixedObjectsFieldNumber = 18;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.FixedObject> _repeated_fixedObjects_codec
        = pb::FieldCodec.ForMessage(146, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.FixedObject.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.FixedObject> fixedObjects_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.FixedObject>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.FixedObject> FixedObjects {
      get { return fixedObjects_; }
    }

    /// <summary>Field number for the "VehicleDefects" field.</summary>
    public const int VehicleDefectsFieldNumber = 19;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.VehicleDefect> _repeated_vehicleDefects_codec
        = pb::FieldCodec.ForMessage(154, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.VehicleDefect.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.VehicleDefect> vehicleDefects_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.VehicleDefect>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.VehicleDefect> VehicleDefects {
      get { return vehicleDefects_; }
    }

    /// <summary>Field number for the "Tagsets" field.</summary>
    public const int TagsetsFieldNumber = 20;
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tagset> _repeated_tagsets_codec
        = pb::FieldCodec.ForMessage(162, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tagset.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tagset> tagsets_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tagset>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tagset> Tagsets {
      get { return tagsets_; }
    }

    /// <summary>Field number for the "Tags" field.</summary>
    public const int TagsFieldNumber = 21;
    /// <summary>
    /// Tag 170 comes from (21 &lt;&lt; 3) | 2. This is the highest tag this message matches in
    /// MergeFrom.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tag> _repeated_tags_codec
        = pb::FieldCodec.ForMessage(170, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tag.Parser);
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tag> tags_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tag>();
    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.Tag> Tags {
      get { return tags_; }
    }

    /// <summary>
    /// The as-cast gives null for any object that is not a MasterData, and the typed overload
    /// returns false for null. Comparing against another type is therefore false, not an exception.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as MasterData);
    }

    /// <summary>
    /// Two instances are equal only when all twenty-one lists are equal. The checks return at the
    /// first list that differs, and the reference check skips all the work when an object is
    /// compared with itself.
    /// </summary>
    public bool Equals(MasterData other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // A RepeatedField compares element by element in order. Lists holding the same items in a
      // different order count as unequal, and so do lists of different lengths.
      if(!activities_.Equals(other.activities_)) return false;
      if(!delayCodes_.Equals(other.delayCodes_)) return false;
      if(!devices_.Equals(other.devices_)) return false;
      if(!deviceTypes_.Equals(other.deviceTypes_)) return false;
      if(!eventCodeInfos_.Equals(other.eventCodeInfos_)) return false;
      if(!geofences_.Equals(other.geofences_)) return false;
      if(!loadGroups_.Equals(other.loadGroups_)) return false;
      if(!materials_.Equals(other.materials_)) return false;
      if(!operators_.Equals(other.operators_)) return false;
      if(!predefinedTextMessages_.Equals(other.predefinedTextMessages_)) return false;
      if(!preStartCheckRules_.Equals(other.preStartCheckRules_)) return false;
      if(!preStartCheckLists_.Equals(other.preStartCheckLists_)) return false;
      if(!preStartChecks_.Equals(other.preStartChecks_)) return false;
      if(!requiredVersions_.Equals(other.requiredVersions_)) return false;
      if(!rules_.Equals(other.rules_)) return false;
      if(!shifts_.Equals(other.shifts_)) return false;
      if(!spatialModels_.Equals(other.spatialModels_)) return false;
      if(!fixedObjects_.Equals(other.fixedObjects_)) return false;
      if(!vehicleDefects_.Equals(other.vehicleDefects_)) return false;
      if(!tagsets_.Equals(other.tagsets_)) return false;
      if(!tags_.Equals(other.tags_)) return false;
      return true;
    }

    /// <summary>
    /// The hash starts at 1 and XORs in each list's hash. Lists that compare equal give equal
    /// hashes, which keeps this consistent with Equals. Changing a list after using the instance as
    /// a dictionary key changes its hash.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      hash ^= activities_.GetHashCode();
      hash ^= delayCodes_.GetHashCode();
      hash ^= devices_.GetHashCode();
      hash ^= deviceTypes_.GetHashCode();
      hash ^= eventCodeInfos_.GetHashCode();
      hash ^= geofences_.GetHashCode();
      hash ^= loadGroups_.GetHashCode();
      hash ^= materials_.GetHashCode();
      hash ^= operators_.GetHashCode();
      hash ^= predefinedTextMessages_.GetHashCode();
      hash ^= preStartCheckRules_.GetHashCode();
      hash ^= preStartCheckLists_.GetHashCode();
      hash ^= preStartChecks_.GetHashCode();
      hash ^= requiredVersions_.GetHashCode();
      hash ^= rules_.GetHashCode();
      hash ^= shifts_.GetHashCode();
      hash ^= spatialModels_.GetHashCode();
      hash ^= fixedObjects_.GetHashCode();
      hash ^= vehicleDefects_.GetHashCode();
      hash ^= tagsets_.GetHashCode();
      hash ^= tags_.GetHashCode();
      return hash;
    }

    /// <summary>
    /// The text is the JSON diagnostic form produced through the descriptor. It is meant for logs
    /// and debugging, not for round-tripping.
    /// </summary>
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Lists are written in field-number order, each entry prefixed by its codec's tag and length.
    /// An empty list writes nothing, so an empty MasterData produces no bytes.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      activities_.WriteTo(output, _repeated_activities_codec);
      delayCodes_.WriteTo(output, _repeated_delayCodes_codec);
      devices_.WriteTo(output, _repeated_devices_codec);
      deviceTypes_.WriteTo(output, _repeated_deviceTypes_codec);
      eventCodeInfos_.WriteTo(output, _repeated_eventCodeInfos_codec);
      geofences_.WriteTo(output, _repeated_geofences_codec);
      loadGroups_.WriteTo(output, _repeated_loadGroups_codec);
      materials_.WriteTo(output, _repeated_materials_codec);
      operators_.WriteTo(output, _repeated_operators_codec);
      predefinedTextMessages_.WriteTo(output, _repeated_predefinedTextMessages_codec);
      preStartCheckRules_.WriteTo(output, _repeated_preStartCheckRules_codec);
      preStartCheckLists_.WriteTo(output, _repeated_preStartCheckLists_codec);
      preStartChecks_.WriteTo(output, _repeated_preStartChecks_codec);
      requiredVersions_.WriteTo(output, _repeated_requiredVersions_codec);
      rules_.WriteTo(output, _repeated_rules_codec);
      shifts_.WriteTo(output, _repeated_shifts_codec);
      spatialModels_.WriteTo(output, _repeated_spatialModels_codec);
      fixedObjects_.WriteTo(output, _repeated_fixedObjects_codec);
      vehicleDefects_.WriteTo(output, _repeated_vehicleDefects_codec);
      tagsets_.WriteTo(output, _repeated_tagsets_codec);
      tags_.WriteTo(output, _repeated_tags_codec);
    }

    /// <summary>
    /// This must mirror WriteTo field for field, because callers use the result to size buffers and
    /// length prefixes before writing. Example: a single Activity that encodes to 5 bytes adds 1
    /// tag byte, 1 length byte and 5 content bytes, for 7.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      size += activities_.CalculateSize(_repeated_activities_codec);
      size += delayCodes_.CalculateSize(_repeated_delayCodes_codec);
      size += devices_.CalculateSize(_repeated_devices_codec);
      size += deviceTypes_.CalculateSize(_repeated_deviceTypes_codec);
      size += eventCodeInfos_.CalculateSize(_repeated_eventCodeInfos_codec);
      size += geofences_.CalculateSize(_repeated_geofences_codec);
      size += loadGroups_.CalculateSize(_repeated_loadGroups_codec);
      size += materials_.CalculateSize(_repeated_materials_codec);
      size += operators_.CalculateSize(_repeated_operators_codec);
      size += predefinedTextMessages_.CalculateSize(_repeated_predefinedTextMessages_codec);
      size += preStartCheckRules_.CalculateSize(_repeated_preStartCheckRules_codec);
      size += preStartCheckLists_.CalculateSize(_repeated_preStartCheckLists_codec);
      size += preStartChecks_.CalculateSize(_repeated_preStartChecks_codec);
      size += requiredVersions_.CalculateSize(_repeated_requiredVersions_codec);
      size += rules_.CalculateSize(_repeated_rules_codec);
      size += shifts_.CalculateSize(_repeated_shifts_codec);
      size += spatialModels_.CalculateSize(_repeated_spatialModels_codec);
      size += fixedObjects_.CalculateSize(_repeated_fixedObjects_codec);
      size += vehicleDefects_.CalculateSize(_repeated_vehicleDefects_codec);
      size += tagsets_.CalculateSize(_repeated_tagsets_codec);
      size += tags_.CalculateSize(_repeated_tags_codec);
      return size;
    }

    /// <summary>
    /// Merging appends rather than replaces. If this instance holds 2 activities and other holds 3,
    /// the result holds 5, and duplicates are kept. A null argument leaves this instance unchanged.
    /// </summary>
    public void MergeFrom(MasterData other) {
      if (other == null) {
        return;
      }
      activities_.Add(other.activities_);
      delayCodes_.Add(other.delayCodes_);
      devices_.Add(other.devices_);
      deviceTypes_.Add(other.deviceTypes_);
      eventCodeInfos_.Add(other.eventCodeInfos_);
      geofences_.Add(other.geofences_);
      loadGroups_.Add(other.loadGroups_);
      materials_.Add(other.materials_);
      operators_.Add(other.operators_);
      predefinedTextMessages_.Add(other.predefinedTextMessages_);
      preStartCheckRules_.Add(other.preStartCheckRules_);
      preStartCheckLists_.Add(other.preStartCheckLists_);
      preStartChecks_.Add(other.preStartChecks_);
      requiredVersions_.Add(other.requiredVersions_);
      rules_.Add(other.rules_);
      shifts_.Add(other.shifts_);
      spatialModels_.Add(other.spatialModels_);
      fixedObjects_.Add(other.fixedObjects_);
      vehicleDefects_.Add(other.vehicleDefects_);
      tagsets_.Add(other.tagsets_);
      tags_.Add(other.tags_);
    }

    /// <summary>
    /// Entries read from the stream are appended to the existing lists. Parsing into a non-empty
    /// instance, or parsing two concatenated encodings, therefore accumulates entries instead of
    /// replacing them.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length limit, and that ends
      // the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // An unrecognised field is skipped and not stored anywhere. Writing the instance back
            // out drops that data.
            input.SkipLastField();
            break;
          // AddEntriesFrom reads one length-delimited Activity with the codec's parser and appends
          // it. Entries for the same field may appear anywhere in the stream, even interleaved
          // with other fields, and each one is appended in the order read.
          case 10: {
            activities_.AddEntriesFrom(input, _repeated_activities_codec);
            break;
          }
          case 18: {
            delayCodes_.AddEntriesFrom(input, _repeated_delayCodes_codec);
            break;
          }
          case 26: {
            devices_.AddEntriesFrom(input, _repeated_devices_codec);
            break;
          }
          case 34: {
            deviceTypes_.AddEntriesFrom(input, _repeated_deviceTypes_codec);
            break;
          }
          case 42: {
            eventCodeInfos_.AddEntriesFrom(input, _repeated_eventCodeInfos_codec);
            break;
          }
          case 50: {
            geofences_.AddEntriesFrom(input, _repeated_geofences_codec);
            break;
          }
          case 58: {
            loadGroups_.AddEntriesFrom(input, _repeated_loadGroups_codec);
            break;
          }
          case 66: {
            materials_.AddEntriesFrom(input, _repeated_materials_codec);
            break;
          }
          case 74: {
            operators_.AddEntriesFrom(input, _repeated_operators_codec);
            break;
          }
          case 82: {
            predefinedTextMessages_.AddEntriesFrom(input, _repeated_predefinedTextMessages_codec);
            break;
          }
          case 90: {
            preStartCheckRules_.AddEntriesFrom(input, _repeated_preStartCheckRules_codec);
            break;
          }
          case 98: {
            preStartCheckLists_.AddEntriesFrom(input, _repeated_preStartCheckLists_codec);
            break;
          }
          case 106: {
            preStartChecks_.AddEntriesFrom(input, _repeated_preStartChecks_codec);
            break;
          }
          case 114: {
            requiredVersions_.AddEntriesFrom(input, _repeated_requiredVersions_codec);
            break;
          }
          case 122: {
            rules_.AddEntriesFrom(input, _repeated_rules_codec);
            break;
          }
          // The two-byte tag 130 is matched whole here, because ReadTag decodes the full varint
          // before the switch.
          case 130: {
            shifts_.AddEntriesFrom(input, _repeated_shifts_codec);
            break;
          }
          case 138: {
            spatialModels_.AddEntriesFrom(input, _repeated_spatialModels_codec);
            break;
          }
          case 146: {
            fixedObjects_.AddEntriesFrom(input, _repeated_fixedObjects_codec);
            break;
          }
          case 154: {
            vehicleDefects_.AddEntriesFrom(input, _repeated_vehicleDefects_codec);
            break;
          }
          case 162: {
            tagsets_.AddEntriesFrom(input, _repeated_tagsets_codec);
            break;
          }
          case 170: {
            tags_.AddEntriesFrom(input, _repeated_tags_codec);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// This class pairs a MasterData with a source string and a UTC timestamp. Unlike MasterData it
  /// has singular fields: a string defaulting to empty, and two message fields where null means the
  /// field is absent.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class MasterDataCache : pb::IMessage<MasterDataCache> {
    /// <summary>
    /// The parser's factory creates an empty cache with an empty string and null timestamp and
    /// content. Parsing then fills only the fields present on the wire.
    /// </summary>
    private static readonly pb::MessageParser<MasterDataCache> _parser = new pb::MessageParser<MasterDataCache>(() => new MasterDataCache());
    public static pb::MessageParser<MasterDataCache> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 31 is this message's position in the same descriptor list, directly after
      // MasterData. It must stay aligned with the schema's message order.
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[31]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MasterDataCache() {
    }

    /// <summary>
    /// The string is immutable, so copying the reference is enough. The timestamp and content are
    /// cloned when present, so changing the copy's Content lists does not reach the source. A null
    /// in the source stays null in the copy.
    /// </summary>
    public MasterDataCache(MasterDataCache other) : this() {
      sourceIdentificationString_ = other.sourceIdentificationString_;
      UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
      Content = other.content_ != null ? other.Content.Clone() : null;
    }

    public MasterDataCache Clone() {
      return new MasterDataCache(this);
    }

    /// <summary>Field number for the "SourceIdentificationString" field.</summary>
    public const int SourceIdentificationStringFieldNumber = 1;
    /// <summary>
    /// The field starts as an empty string and the setter rejects null, so it is never null. Length
    /// checks elsewhere can call Length without a null test.
    /// </summary>
    private string sourceIdentificationString_ = "";
    public string SourceIdentificationString {
      get { return sourceIdentificationString_; }
      set {
        // Assigning null throws ArgumentNullException. To clear the value, assign an empty string;
        // WriteTo then omits it.
        sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "UtcLastModified" field.</summary>
    public const int UtcLastModifiedFieldNumber = 2;
    /// <summary>
    /// Null means the timestamp is absent, and WriteTo then omits field 2. The setter accepts null
    /// and stores the instance it is given without copying it.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
      get { return utcLastModified_; }
      set {
        utcLastModified_ = value;
      }
    }

    /// <summary>Field number for the "Content" field.</summary>
    public const int ContentFieldNumber = 3;
    /// <summary>
    /// Null content is different from an empty MasterData. Null writes nothing, while an empty
    /// instance is still written as tag 26 with a zero length, and it reads back as non-null
    /// content.
    /// </summary>
    private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MasterData content_;
    public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MasterData Content {
      get { return content_; }
      set {
        content_ = value;
      }
    }

    /// <summary>
    /// As with MasterData, a non-cache argument becomes null through the as-cast, and the typed
    /// overload returns false.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as MasterDataCache);
    }

    public bool Equals(MasterDataCache other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The string comparison is ordinal. object.Equals treats two nulls as equal and null against
      // non-null as unequal, and otherwise calls the message's own Equals, which compares
      // MasterData list by list.
      if (SourceIdentificationString != other.SourceIdentificationString) return false;
      if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
      if (!object.Equals(Content, other.Content)) return false;
      return true;
    }

    /// <summary>
    /// Only fields that would be written take part: an empty string or a null message leaves the
    /// hash unchanged. Equal instances therefore hash alike, and an all-default cache hashes to 1.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (SourceIdentificationString.Length != 0) hash ^= SourceIdentificationString.GetHashCode();
      if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
      if (content_ != null) hash ^= Content.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Fields at their default are omitted: an empty string and null messages are not written, so
    /// an all-default cache encodes to zero bytes. Present fields go out in field-number order.
    /// </summary>
    public void WriteTo(pb::CodedOutputStream output) {
      if (SourceIdentificationString.Length != 0) {
        // Tag 10 is (1 << 3) | 2, a length-delimited string. WriteString then writes the UTF-8
        // byte length followed by the bytes.
        output.WriteRawTag(10);
        output.WriteString(SourceIdentificationString);
      }
      if (utcLastModified_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(UtcLastModified);
      }
      if (content_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Content);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (SourceIdentificationString.Length != 0) {
        // The 1 is the single tag byte. ComputeStringSize adds the length prefix and the UTF-8
        // bytes, so "abc" costs 1 + 1 + 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
      }
      if (utcLastModified_ != null) {
        // The tag byte is 18, from (2 << 3) | 2. ComputeMessageSize includes the nested message's
        // length prefix as well as its body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
      }
      if (content_ != null) {
        // The content size includes MasterData.CalculateSize plus its length prefix. A large
        // MasterData can need a multi-byte length prefix.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Content);
      }
      return size;
    }

    /// <summary>
    /// A null argument changes nothing. Otherwise only fields set in other are applied, so default
    /// values in other never erase values already held here.
    /// </summary>
    public void MergeFrom(MasterDataCache other) {
      if (other == null) {
        return;
      }
      // An empty source string is treated as unset and does not overwrite a non-empty one.
      // Clearing the string through a merge is therefore not possible.
      if (other.SourceIdentificationString.Length != 0) {
        SourceIdentificationString = other.SourceIdentificationString;
      }
      if (other.utcLastModified_ != null) {
        // A missing timestamp is created first, so the merge has a target. The timestamp is then
        // merged field by field rather than replaced by reference, so this instance keeps its own
        // object.
        if (utcLastModified_ == null) {
          utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcLastModified.MergeFrom(other.UtcLastModified);
      }
      if (other.content_ != null) {
        if (content_ == null) {
          // A missing content is created empty first. The merge then appends every list from
          // other.Content, and existing entries are kept.
          content_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MasterData();
        }
        Content.MergeFrom(other.Content);
      }
    }

    /// <summary>
    /// Fields are matched by wire tag: 10 for the string, 18 for the timestamp, 26 for the content.
    /// Any other tag is skipped and lost on re-serialization.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            // Each occurrence of field 1 overwrites the previous value, so the last one in the
            // stream wins. An explicit empty string on the wire clears the value.
            SourceIdentificationString = input.ReadString();
            break;
          }
          case 18: {
            // The timestamp is created only on first sight. ReadMessage merges into the existing
            // instance, so several occurrences of field 2, or parsing into a cache that already
            // has a timestamp, combine instead of replacing.
            if (utcLastModified_ == null) {
              utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcLastModified_);
            break;
          }
          case 26: {
            // The same lazy creation applies to the content. ReadMessage then runs MasterData's
            // stream merge under the length limit, so its lists are appended to any existing
            // content rather than replacing it.
            if (content_ == null) {
              content_ = new global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MasterData();
            }
            input.ReadMessage(content_);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
