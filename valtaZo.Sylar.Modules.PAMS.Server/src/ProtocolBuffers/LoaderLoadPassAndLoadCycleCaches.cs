/*
 * Defines three wire messages and the code that copies, compares, hashes, sizes, writes and reads
 * them with Google.Protobuf. LoaderLoadPass holds two ids, an optional tonnage and three optional
 * timestamps. TruckLoadCycleCache and LoaderLoadCycleCache each pair a source string and an
 * optional query start time with a list of cycle messages, and those messages' own parsers decode
 * the list entries. In every type, CalculateSize and WriteTo walk the same fields under the same
 * conditions, and the stream form of MergeFrom reads them back by tag. A value left at its default
 * is therefore neither written nor hashed, and it reads back as the default.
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
    /// One loader pass as a mutable message. Clone gives an independent copy whose Timestamp
    /// members are separate objects.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public sealed class LoaderLoadPass : pb::IMessage<LoaderLoadPass> {
        /// <summary>
        /// Shared parser. Its factory yields an empty pass, which parsing then fills through
        /// MergeFrom(CodedInputStream).
        /// </summary>
        private static readonly pb::MessageParser<LoaderLoadPass> _parser = new pb::MessageParser<LoaderLoadPass>(() => new LoaderLoadPass());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<LoaderLoadPass> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Looks the type up by its position, 46, in the message list of the schema descriptor
            // that MessagesReflection holds. That index has to follow the order of messages in the
            // schema, or reflection and JSON formatting would describe the wrong type.
            get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[46]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoaderLoadPass() {
        }

        /// <summary>
        /// Copies the ids and the nullable tonnage by value and clones each present Timestamp, so
        /// changing a timestamp on the copy leaves the source unchanged. An absent timestamp stays
        /// null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoaderLoadPass(LoaderLoadPass other) : this() {
            id_ = other.id_;
            cycleid_ = other.cycleid_;
            Tonnage = other.Tonnage;
            UtcStartTime = other.utcStartTime_ != null ? other.UtcStartTime.Clone() : null;
            UtcEndTime = other.utcEndTime_ != null ? other.UtcEndTime.Clone() : null;
            UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoaderLoadPass Clone() {
            return new LoaderLoadPass(this);
        }

        /// <summary>Field number for the "Id" field.</summary>
        public const int IdFieldNumber = 1;
        /// <summary>
        /// Zero is the default and counts as unset: WriteTo omits it, GetHashCode skips it, and
        /// MergeFrom(LoaderLoadPass) will not copy a zero over an id that is already set.
        /// </summary>
        private long id_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long Id {
            get { return id_; }
            set {
                id_ = value;
            }
        }

        /// <summary>Field number for the "Cycleid" field.</summary>
        public const int CycleidFieldNumber = 2;
        /// <summary>
        /// Follows the same zero-as-unset rule as Id on the wire, in hashing and in merging.
        /// </summary>
        private long cycleid_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public long Cycleid {
            get { return cycleid_; }
            set {
                cycleid_ = value;
            }
        }

        /// <summary>Field number for the "Tonnage" field.</summary>
        public const int TonnageFieldNumber = 3;
        /// <summary>
        /// Writes Tonnage as a wrapped double under tag 26, which is field 3 with wire type 2: (3
        /// &lt;&lt; 3) | 2 = 26. A present value of 0.0 therefore still reaches the wire and stays
        /// distinct from an absent one.
        /// </summary>
        private static readonly pb::FieldCodec<double?> _single_tonnage_codec = pb::FieldCodec.ForStructWrapper<double>(26);
        /// <summary>
        /// Null means no tonnage was given. Unlike Id, a set 0.0 is kept and sent.
        /// </summary>
        private double? tonnage_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public double? Tonnage {
            get { return tonnage_; }
            set {
                tonnage_ = value;
            }
        }

        /// <summary>Field number for the "UtcStartTime" field.</summary>
        public const int UtcStartTimeFieldNumber = 4;
        /// <summary>
        /// Null when absent. The start, end and last-modified times are nested Timestamp messages,
        /// and each is written only when non-null.
        /// </summary>
        private global::Google.Protobuf.WellKnownTypes.Timestamp utcStartTime_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Google.Protobuf.WellKnownTypes.Timestamp UtcStartTime {
            get { return utcStartTime_; }
            set {
                utcStartTime_ = value;
            }
        }

        /// <summary>Field number for the "UtcEndTime" field.</summary>
        public const int UtcEndTimeFieldNumber = 5;
        private global::Google.Protobuf.WellKnownTypes.Timestamp utcEndTime_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Google.Protobuf.WellKnownTypes.Timestamp UtcEndTime {
            get { return utcEndTime_; }
            set {
                utcEndTime_ = value;
            }
        }

        /// <summary>Field number for the "UtcLastModified" field.</summary>
        public const int UtcLastModifiedFieldNumber = 6;
        private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified {
            get { return utcLastModified_; }
            set {
                utcLastModified_ = value;
            }
        }

        /// <summary>
        /// Passes to the typed overload. An object of any other type arrives there as null, so the
        /// result is false.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as LoaderLoadPass);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(LoaderLoadPass other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Compares every field by value. Tonnage uses the lifted != on double?, so null equals
            // null but null differs from 0.0.
            if (Id != other.Id) return false;
            if (Cycleid != other.Cycleid) return false;
            if (Tonnage != other.Tonnage) return false;
            // object.Equals treats two null timestamps as equal; otherwise it uses Timestamp's own
            // value equality.
            if (!object.Equals(UtcStartTime, other.UtcStartTime)) return false;
            if (!object.Equals(UtcEndTime, other.UtcEndTime)) return false;
            if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            // Starts at 1 and XORs in the hash of each set field, skipping zero ids and null
            // members, so equal messages hash alike. Example: with only Id = 5 set, the result is
            // 1 ^ 5.GetHashCode() = 1 ^ 5 = 4.
            int hash = 1;
            if (Id != 0L) hash ^= Id.GetHashCode();
            if (Cycleid != 0L) hash ^= Cycleid.GetHashCode();
            if (tonnage_ != null) hash ^= Tonnage.GetHashCode();
            if (utcStartTime_ != null) hash ^= UtcStartTime.GetHashCode();
            if (utcEndTime_ != null) hash ^= UtcEndTime.GetHashCode();
            if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            // Renders the message as diagnostic JSON for logs and debugging.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        /// <summary>
        /// Writes the set fields in field-number order, each as its tag and then its value. The
        /// order and the conditions here must match CalculateSize, because an enclosing message's
        /// length prefix for this pass comes from that size.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            if (Id != 0L) {
                // 8 is field 1 with the varint wire type, (1 << 3) | 0. The 16 below is field 2 in
                // the same way.
                output.WriteRawTag(8);
                output.WriteInt64(Id);
            }
            if (Cycleid != 0L) {
                output.WriteRawTag(16);
                output.WriteInt64(Cycleid);
            }
            if (tonnage_ != null) {
                _single_tonnage_codec.WriteTagAndValue(output, Tonnage);
            }
            if (utcStartTime_ != null) {
                // 34, 42 and 50 are fields 4, 5 and 6 with the length-delimited wire type; for
                // example, (4 << 3) | 2 = 34. WriteMessage puts the timestamp's length before its
                // bytes.
                output.WriteRawTag(34);
                output.WriteMessage(UtcStartTime);
            }
            if (utcEndTime_ != null) {
                output.WriteRawTag(42);
                output.WriteMessage(UtcEndTime);
            }
            if (utcLastModified_ != null) {
                output.WriteRawTag(50);
                output.WriteMessage(UtcLastModified);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            // Adds up the bytes WriteTo will emit. Each "1 +" counts a one-byte tag, and
            // ComputeInt64Size gives the varint length. For example, Id = 300 costs 1 + 2 = 3
            // bytes, while any negative id costs 1 + 10.
            int size = 0;
            if (Id != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
            }
            if (Cycleid != 0L) {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(Cycleid);
            }
            if (tonnage_ != null) {
                // The wrapper codec counts its own tag and length prefix, so no "1 +" is added
                // here.
                size += _single_tonnage_codec.CalculateSizeWithTag(Tonnage);
            }
            if (utcStartTime_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcStartTime);
            }
            if (utcEndTime_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcEndTime);
            }
            if (utcLastModified_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
            }
            return size;
        }

        /// <summary>
        /// Overlays the set fields of other onto this pass. Ids are replaced only when other's are
        /// non-zero. Present timestamps are merged into this pass's own timestamps instead of
        /// replacing them, and an empty one is allocated first if this side had none.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(LoaderLoadPass other) {
            if (other == null) {
                return;
            }
            if (other.Id != 0L) {
                Id = other.Id;
            }
            if (other.Cycleid != 0L) {
                Cycleid = other.Cycleid;
            }
            if (other.tonnage_ != null) {
                // An incoming 0.0 fills an absent tonnage but never overwrites a set one. With
                // this at 12.5 and other at 0.0 the result stays 12.5; with this at null it
                // becomes 0.0. Any non-zero value replaces the current one.
                if (tonnage_ == null || other.Tonnage != 0D) {
                    Tonnage = other.Tonnage;
                }
            }
            if (other.utcStartTime_ != null) {
                if (utcStartTime_ == null) {
                    utcStartTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                // Merging into this pass's own Timestamp, instead of assigning other's object,
                // keeps the two passes from sharing one mutable timestamp.
                UtcStartTime.MergeFrom(other.UtcStartTime);
            }
            if (other.utcEndTime_ != null) {
                if (utcEndTime_ == null) {
                    utcEndTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                UtcEndTime.MergeFrom(other.UtcEndTime);
            }
            if (other.utcLastModified_ != null) {
                if (utcLastModified_ == null) {
                    utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                UtcLastModified.MergeFrom(other.UtcLastModified);
            }
        }

        /// <summary>
        /// Reads tag after tag until ReadTag returns 0 at the end of the input. Values merge into
        /// the current state, so reading into a non-empty pass overlays it, and a scalar that
        /// occurs twice keeps its last value.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                default:
                // A tag this switch does not list is skipped whole, so input carrying extra fields
                // still reads; those fields are dropped.
                input.SkipLastField();
                break;
                case 8: {
                    Id = input.ReadInt64();
                    break;
                }
                case 16: {
                    Cycleid = input.ReadInt64();
                    break;
                }
                case 26: {
                    double? value = _single_tonnage_codec.Read(input);
                    // Follows the same rule as the object merge: a decoded 0.0 does not replace a
                    // tonnage that is already set.
                    if (tonnage_ == null || value != 0D) {
                        Tonnage = value;
                    }
                    break;
                }
                case 34: {
                    // The timestamp is created when first seen, and ReadMessage merges into it, so
                    // a repeated field 4 combines with the earlier one instead of replacing it.
                    if (utcStartTime_ == null) {
                        utcStartTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(utcStartTime_);
                    break;
                }
                case 42: {
                    if (utcEndTime_ == null) {
                        utcEndTime_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(utcEndTime_);
                    break;
                }
                case 50: {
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

    /// <summary>
    /// Groups a list of TruckLoadCycle messages with a source string and a query start time. The
    /// object owns the list, which makes up the bulk of the payload.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public sealed class TruckLoadCycleCache : pb::IMessage<TruckLoadCycleCache> {
        private static readonly pb::MessageParser<TruckLoadCycleCache> _parser = new pb::MessageParser<TruckLoadCycleCache>(() => new TruckLoadCycleCache());
        /// <summary>
        /// Each list entry is written and read under tag 42, which is field 5, length-delimited: (5
        /// &lt;&lt; 3) | 2. TruckLoadCycle.Parser decodes the entries.
        /// </summary>
        private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TruckLoadCycle> _repeated_content_codec
            = pb::FieldCodec.ForMessage(42, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TruckLoadCycle.Parser);
        /// <summary>
        /// Read-only and exposed without a setter, so callers change the list in place. Only the
        /// copy constructor assigns a different list.
        /// </summary>
        private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TruckLoadCycle> content_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TruckLoadCycle>();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<TruckLoadCycleCache> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Position 47 in the schema's message list.
            get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[47]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public TruckLoadCycleCache() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public TruckLoadCycleCache(TruckLoadCycleCache other) : this() {
            // The string is shared, since strings are immutable. The timestamp is cloned when
            // present, and the list is cloned, so adding to or removing from the copy's Content
            // leaves the source's list alone.
            sourceIdentificationString_ = other.sourceIdentificationString_;
            UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
            content_ = other.content_.Clone();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public TruckLoadCycleCache Clone() {
            return new TruckLoadCycleCache(this);
        }

        /// <summary>Field number for the "SourceIdentificationString" field.</summary>
        public const int SourceIdentificationStringFieldNumber = 1;
        /// <summary>
        /// Starts as the empty string and never holds null. Empty is the unset value and is not
        /// written.
        /// </summary>
        private string sourceIdentificationString_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string SourceIdentificationString {
            get { return sourceIdentificationString_; }
            set {
                // CheckNotNull throws on null, which keeps the .Length checks in the other methods
                // from failing.
                sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "UtcQueryStart" field.</summary>
        public const int UtcQueryStartFieldNumber = 4;
        /// <summary>
        /// Wire field 4. Null leaves it out of the output.
        /// </summary>
        private global::Google.Protobuf.WellKnownTypes.Timestamp utcQueryStart_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Google.Protobuf.WellKnownTypes.Timestamp UtcQueryStart {
            get { return utcQueryStart_; }
            set {
                utcQueryStart_ = value;
            }
        }

        /// <summary>Field number for the "Content" field.</summary>
        public const int ContentFieldNumber = 5;
        /// <summary>
        /// Wire field 5. There is no setter, so contents are changed through the list itself, for
        /// example with Clear and Add.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TruckLoadCycle> Content {
            get { return content_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as TruckLoadCycleCache);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(TruckLoadCycleCache other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Strings compare by ordinal value. The list compares its entries pairwise in order,
            // so the same cycles in a different order make the caches unequal.
            if (SourceIdentificationString != other.SourceIdentificationString) return false;
            if (!object.Equals(UtcQueryStart, other.UtcQueryStart)) return false;
            if(!content_.Equals(other.content_)) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            // The list hash is always mixed in, even for an empty list. An empty string and a null
            // timestamp are skipped.
            if (SourceIdentificationString.Length != 0) hash ^= SourceIdentificationString.GetHashCode();
            if (utcQueryStart_ != null) hash ^= UtcQueryStart.GetHashCode();
            hash ^= content_.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            // Tag 10 is field 1 with the length-delimited wire type, (1 << 3) | 2. An empty string
            // writes nothing.
            if (SourceIdentificationString.Length != 0) {
                output.WriteRawTag(10);
                output.WriteString(SourceIdentificationString);
            }
            if (utcQueryStart_ != null) {
                output.WriteRawTag(34);
                output.WriteMessage(UtcQueryStart);
            }
            // Writes one tagged entry per cycle, in list order. An empty list writes no bytes.
            content_.WriteTo(output, _repeated_content_codec);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (SourceIdentificationString.Length != 0) {
                // ComputeStringSize counts the UTF-8 byte length plus its varint length prefix.
                // For example, a five-character ASCII string costs 1 + 1 + 5 = 7 bytes including
                // the tag.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
            }
            if (utcQueryStart_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcQueryStart);
            }
            size += content_.CalculateSize(_repeated_content_codec);
            return size;
        }

        /// <summary>
        /// Copies a non-empty source string and merges a present query time into this one. It then
        /// appends other's cycles after the current ones, so merging 2 cycles into 3 gives 5.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(TruckLoadCycleCache other) {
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
            // Appends rather than replaces and never removes duplicates, so merging the same cache
            // twice doubles its cycles.
            content_.Add(other.content_);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            // Each occurrence of tag 42 appends to the list, so entries interleaved with other
            // fields still end up in the order they appear.
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                default:
                input.SkipLastField();
                break;
                case 10: {
                    // A later field 1 in the input overwrites an earlier one.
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

    /// <summary>
    /// Uses the same field numbers, tags and merge rules as TruckLoadCycleCache but holds
    /// LoaderLoadCycle entries. A change to one type's wire handling does not carry over to the
    /// other.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public sealed class LoaderLoadCycleCache : pb::IMessage<LoaderLoadCycleCache> {
        private static readonly pb::MessageParser<LoaderLoadCycleCache> _parser = new pb::MessageParser<LoaderLoadCycleCache>(() => new LoaderLoadCycleCache());
        /// <summary>
        /// Entries use tag 42 and are decoded by LoaderLoadCycle.Parser.
        /// </summary>
        private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadCycle> _repeated_content_codec
            = pb::FieldCodec.ForMessage(42, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadCycle.Parser);
        private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadCycle> content_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadCycle>();

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<LoaderLoadCycleCache> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
            // Position 48 in the schema's message list, next after TruckLoadCycleCache.
            get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[48]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoaderLoadCycleCache() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoaderLoadCycleCache(LoaderLoadCycleCache other) : this() {
            // Shares the immutable string, clones a present query time and clones the list, so the
            // copy's Content can change without touching this cache.
            sourceIdentificationString_ = other.sourceIdentificationString_;
            UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
            content_ = other.content_.Clone();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public LoaderLoadCycleCache Clone() {
            return new LoaderLoadCycleCache(this);
        }

        /// <summary>Field number for the "SourceIdentificationString" field.</summary>
        public const int SourceIdentificationStringFieldNumber = 1;
        /// <summary>
        /// Never null. The empty default means unset: it is skipped in writing, hashing and
        /// merging.
        /// </summary>
        private string sourceIdentificationString_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string SourceIdentificationString {
            get { return sourceIdentificationString_; }
            set {
                // Rejects null with an exception, so Length can be read on this property anywhere
                // without a null check.
                sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "UtcQueryStart" field.</summary>
        public const int UtcQueryStartFieldNumber = 4;
        private global::Google.Protobuf.WellKnownTypes.Timestamp utcQueryStart_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Google.Protobuf.WellKnownTypes.Timestamp UtcQueryStart {
            get { return utcQueryStart_; }
            set {
                utcQueryStart_ = value;
            }
        }

        /// <summary>Field number for the "Content" field.</summary>
        public const int ContentFieldNumber = 5;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.LoaderLoadCycle> Content {
            get { return content_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
            return Equals(other as LoaderLoadCycleCache);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(LoaderLoadCycleCache other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            // Field by field in wire order. Content equality needs the same count and equal
            // entries at each position.
            if (SourceIdentificationString != other.SourceIdentificationString) return false;
            if (!object.Equals(UtcQueryStart, other.UtcQueryStart)) return false;
            if(!content_.Equals(other.content_)) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
            int hash = 1;
            if (SourceIdentificationString.Length != 0) hash ^= SourceIdentificationString.GetHashCode();
            if (utcQueryStart_ != null) hash ^= UtcQueryStart.GetHashCode();
            // The list hash always takes part, so two caches differing only in their cycles
            // usually hash differently.
            hash ^= content_.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
            if (SourceIdentificationString.Length != 0) {
                output.WriteRawTag(10);
                output.WriteString(SourceIdentificationString);
            }
            if (utcQueryStart_ != null) {
                output.WriteRawTag(34);
                output.WriteMessage(UtcQueryStart);
            }
            // Field 1, then field 4, then every cycle under tag 42. CalculateSize below follows
            // the same conditions.
            content_.WriteTo(output, _repeated_content_codec);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
            int size = 0;
            if (SourceIdentificationString.Length != 0) {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
            }
            if (utcQueryStart_ != null) {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcQueryStart);
            }
            // The codec adds a tag and a length prefix for each entry, so an empty list
            // contributes 0 bytes.
            size += content_.CalculateSize(_repeated_content_codec);
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(LoaderLoadCycleCache other) {
            if (other == null) {
                return;
            }
            // An empty source string in other leaves this cache's string as it is.
            if (other.SourceIdentificationString.Length != 0) {
                SourceIdentificationString = other.SourceIdentificationString;
            }
            if (other.utcQueryStart_ != null) {
                if (utcQueryStart_ == null) {
                    utcQueryStart_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                UtcQueryStart.MergeFrom(other.UtcQueryStart);
            }
            // Appends other's cycles after the existing ones. Nothing is replaced or deduplicated.
            content_.Add(other.content_);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
                default:
                input.SkipLastField();
                break;
                case 10: {
                    // A later field 1 in the input replaces an earlier value.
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
                    // Each tag-42 entry is parsed with LoaderLoadCycle.Parser and appended to the
                    // list.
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
