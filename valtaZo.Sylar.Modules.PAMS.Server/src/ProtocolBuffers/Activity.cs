/*
 * Holds one activity record (id, last-change time, enabled and planned flags, name, code, parent
 * id and work state) and moves it to and from the protobuf binary form. Reading goes through
 * Parser, which builds an empty instance and fills it with MergeFrom(CodedInputStream). Writing
 * needs CalculateSize and WriteTo to agree, because a length prefix is taken from the size before
 * the bytes are written. A field at its default (0, false, empty string, null timestamp,
 * WorkState.Any) is left out of the bytes, the hash and the merge, so a default and an absent
 * field look the same. Equals compares all eight fields by value, and Clone gives a copy whose
 * timestamp is a separate instance.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers
{
    #region Messages

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class Activity : pb::IMessage<Activity>
    {
        #region MessageParser

        /// <summary>
        /// One shared parser serves all reads, and its factory hands it a fresh Activity each time,
        /// so a parsed message never carries state from an earlier one.
        /// </summary>
        private static readonly pb::MessageParser<Activity> _parser = new pb::MessageParser<Activity>(() => new Activity());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<Activity> Parser { get { return _parser; } }

        #endregion

        #region Descriptor
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor
        {
            // Takes the descriptor at position 0 of the MessagesReflection message list, so this
            // index must stay in step with that list's order; DelayCode and Property use positions
            // 1 and 2.
            get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }
        #endregion

        public Activity()
        {
        }

        /// <summary>
        /// Copies every field. Strings are immutable and can be shared, but the timestamp is a
        /// mutable message, so it is cloned to keep later edits to one copy from showing in the
        /// other.
        /// </summary>
        public Activity(Activity other) : this()
        {
            id_ = other.id_;
            UtcLastModified = other.utcLastModified_ != null ? other.UtcLastModified.Clone() : null;
            isEnabled_ = other.isEnabled_;
            name_ = other.name_;
            code_ = other.code_;
            parentId_ = other.parentId_;
            workState_ = other.workState_;
            isPlanned_ = other.isPlanned_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Activity Clone()
        {
            return new Activity(this);
        }

        /// <summary>Field number for the "id" field.</summary>
        public const int IdFieldNumber = 1;
        /// <summary>
        /// Field 1, sent as an int64 varint; 0 counts as unset and is never written.
        /// </summary>
        private long id_;
        /// <summary>
        ///Id
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long Id
        {
            get { return id_; }
            set
            {
                id_ = value;
            }
        }

        /// <summary>Field number for the "utcLastModified" field.</summary>
        public const int UtcLastModifiedFieldNumber = 2;
        /// <summary>
        /// Field 2, a nested message; null means absent, and this setter accepts null, unlike the
        /// string setters.
        /// </summary>
        private global::Google.Protobuf.WellKnownTypes.Timestamp utcLastModified_;
        /// <summary>
        ///UTC LastModified
        ///protobuf timestamp
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Google.Protobuf.WellKnownTypes.Timestamp UtcLastModified
        {
            get { return utcLastModified_; }
            set
            {
                utcLastModified_ = value;
            }
        }

        /// <summary>Field number for the "isEnabled" field.</summary>
        public const int IsEnabledFieldNumber = 3;
        private bool isEnabled_;
        /// <summary>
        ///Activity Is Enabled (true/false)
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsEnabled
        {
            get { return isEnabled_; }
            set
            {
                isEnabled_ = value;
            }
        }

        /// <summary>Field number for the "name" field.</summary>
        public const int NameFieldNumber = 4;
        /// <summary>
        /// Starts as an empty string rather than null so the Length checks below never meet null;
        /// the setter keeps that rule by throwing on null.
        /// </summary>
        private string name_ = "";
        /// <summary>
        ///Name
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name
        {
            get { return name_; }
            set
            {
                name_ = pb::Preconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "code" field.</summary>
        public const int CodeFieldNumber = 5;
        private string code_ = "";
        /// <summary>
        ///Code
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Code
        {
            get { return code_; }
            set
            {
                code_ = pb::Preconditions.CheckNotNull(value, "value");
            }
        }

        /// <summary>Field number for the "parentId" field.</summary>
        public const int ParentIdFieldNumber = 6;
        private long parentId_;
        /// <summary>
        ///ParentActivity
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long ParentId
        {
            get { return parentId_; }
            set
            {
                parentId_ = value;
            }
        }

        /// <summary>Field number for the "workState" field.</summary>
        public const int WorkStateFieldNumber = 7;
        /// <summary>
        /// WorkState.Any is the value treated as unset: it is the starting value here, it is never
        /// written, and a merge never copies it.
        /// </summary>
        private global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState workState_ = global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState.Any;
        /// <summary>
        ///WorkState
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState WorkState
        {
            get { return workState_; }
            set
            {
                workState_ = value;
            }
        }

        /// <summary>Field number for the "isPlanned" field.</summary>
        public const int IsPlannedFieldNumber = 8;
        private bool isPlanned_;
        /// <summary>
        ///Plan or Unplan
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IsPlanned
        {
            get { return isPlanned_; }
            set
            {
                isPlanned_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other)
        {
            // A non-Activity argument becomes null through the as cast and so compares unequal.
            return Equals(other as Activity);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(Activity other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Id != other.Id) return false;
            // object.Equals treats two null timestamps as equal and otherwise compares the
            // timestamps by value, not by reference.
            if (!object.Equals(UtcLastModified, other.UtcLastModified)) return false;
            if (IsEnabled != other.IsEnabled) return false;
            if (Name != other.Name) return false;
            if (Code != other.Code) return false;
            if (ParentId != other.ParentId) return false;
            if (WorkState != other.WorkState) return false;
            if (IsPlanned != other.IsPlanned) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode()
        {
            int hash = 1;
            // Starting from 1, each field that is not at its default is XORed in; defaulted fields
            // are skipped, matching how WriteTo omits them, so instances that are Equal always
            // produce the same hash.
            if (Id != 0L) hash ^= Id.GetHashCode();
            if (utcLastModified_ != null) hash ^= UtcLastModified.GetHashCode();
            if (IsEnabled != false) hash ^= IsEnabled.GetHashCode();
            if (Name.Length != 0) hash ^= Name.GetHashCode();
            if (Code.Length != 0) hash ^= Code.GetHashCode();
            if (ParentId != 0L) hash ^= ParentId.GetHashCode();
            if (WorkState != global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState.Any) hash ^= WorkState.GetHashCode();
            if (IsPlanned != false) hash ^= IsPlanned.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString()
        {
            // Renders the message as JSON for logs and debugging, not for the wire.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // Fields are written in field-number order. Each raw tag is (field number << 3) | wire
            // type, so Id (field 1, varint type 0) gives 8, and UtcLastModified (field 2,
            // length-delimited type 2) gives 18.
            if (Id != 0L)
            {
                output.WriteRawTag(8);
                output.WriteInt64(Id);
            }
            if (utcLastModified_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(UtcLastModified);
            }
            if (IsEnabled != false)
            {
                output.WriteRawTag(24);
                output.WriteBool(IsEnabled);
            }
            if (Name.Length != 0)
            {
                output.WriteRawTag(34);
                output.WriteString(Name);
            }
            if (Code.Length != 0)
            {
                output.WriteRawTag(42);
                output.WriteString(Code);
            }
            if (ParentId != 0L)
            {
                output.WriteRawTag(48);
                output.WriteInt64(ParentId);
            }
            // Only states other than All go out, written as the enum's int value.
            if (WorkState != global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState.Any)
            {
                output.WriteRawTag(56);
                output.WriteEnum((int)WorkState);
            }
            if (IsPlanned != false)
            {
                output.WriteRawTag(64);
                output.WriteBool(IsPlanned);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize()
        {
            // Must count exactly what WriteTo writes, since a containing message writes this
            // number as the length prefix. Every tag here fits in 1 byte because all field numbers
            // are below 16. Example: Id = 300 costs 1 + 2 = 3 bytes (varint 0xAC 0x02), and a
            // negative Id costs 1 + 10, because int64 varints sign-extend to ten bytes.
            int size = 0;
            if (Id != 0L)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
            }
            if (utcLastModified_ != null)
            {
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
            }
            if (IsEnabled != false)
            {
                // One tag byte plus one byte for the bool, which is always true when written
                // because false is skipped.
                size += 1 + 1;
            }
            if (Name.Length != 0)
            {
                // ComputeStringSize counts the length prefix and the UTF-8 bytes, so Name =
                // "Drill" costs 1 + (1 + 5) = 7 bytes.
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
            }
            if (Code.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Code);
            }
            if (ParentId != 0L)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(ParentId);
            }
            if (WorkState != global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState.Any)
            {
                size += 1 + pb::CodedOutputStream.ComputeEnumSize((int)WorkState);
            }
            if (IsPlanned != false)
            {
                size += 1 + 1;
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(Activity other)
        {
            // A null source leaves this instance unchanged rather than throwing.
            if (other == null)
            {
                return;
            }
            // Only non-default source values overwrite, so a merge can never clear a field. If
            // this.IsEnabled is true and other.IsEnabled is false, IsEnabled stays true; likewise
            // a 0 Id or an empty string leaves the current value.
            if (other.Id != 0L)
            {
                Id = other.Id;
            }
            if (other.utcLastModified_ != null)
            {
                // The source timestamp is merged into this instance's own timestamp rather than
                // assigned, so the two never share one object; a new timestamp is created first
                // when none exists.
                if (utcLastModified_ == null)
                {
                    utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                }
                UtcLastModified.MergeFrom(other.UtcLastModified);
            }
            if (other.IsEnabled != false)
            {
                IsEnabled = other.IsEnabled;
            }
            if (other.Name.Length != 0)
            {
                Name = other.Name;
            }
            if (other.Code.Length != 0)
            {
                Code = other.Code;
            }
            if (other.ParentId != 0L)
            {
                ParentId = other.ParentId;
            }
            if (other.WorkState != global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState.Any)
            {
                WorkState = other.WorkState;
            }
            if (other.IsPlanned != false)
            {
                IsPlanned = other.IsPlanned;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop. A field seen twice
            // is read twice, so the last scalar value wins and repeated timestamps are merged
            // together.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        // Unknown tags, such as fields this message does not define, are skipped
                        // instead of failing the read.
                        input.SkipLastField();
                        break;
                    case 8:
                        {
                            Id = input.ReadInt64();
                            break;
                        }
                    case 18:
                        {
                            // Reuses an existing timestamp, so parsing into a populated instance
                            // merges into its timestamp instead of replacing it.
                            if (utcLastModified_ == null)
                            {
                                utcLastModified_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                            }
                            input.ReadMessage(utcLastModified_);
                            break;
                        }
                    case 24:
                        {
                            IsEnabled = input.ReadBool();
                            break;
                        }
                    case 34:
                        {
                            Name = input.ReadString();
                            break;
                        }
                    case 42:
                        {
                            Code = input.ReadString();
                            break;
                        }
                    case 48:
                        {
                            ParentId = input.ReadInt64();
                            break;
                        }
                    case 56:
                        {
                            // Assigns the backing field with a plain cast, so an enum number with
                            // no WorkState name is kept as its raw int value instead of being
                            // rejected.
                            workState_ = (global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState) input.ReadEnum();
                            break;
                        }
                    case 64:
                        {
                            IsPlanned = input.ReadBool();
                            break;
                        }
                }
            }
        }
    }

    #endregion
}

#endregion Designer generated code
