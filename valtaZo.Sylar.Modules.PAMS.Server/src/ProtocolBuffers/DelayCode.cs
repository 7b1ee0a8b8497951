/*
 * Carries one delay code record with the same eight fields and wire layout as Activity (id,
 * last-change time, enabled flag, name, code, parent id, work state, planned flag) and converts it
 * to and from protobuf bytes. Parsing runs through the static Parser, which creates an empty
 * DelayCode and feeds it to MergeFrom(CodedInputStream). Serializing relies on CalculateSize
 * matching WriteTo byte for byte. Defaults (0, false, empty string, null timestamp, WorkState.Any)
 * are never written, hashed or merged, so an unset field and one holding its default cannot be
 * told apart. Copies made by Clone own their own timestamp.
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
    public sealed class DelayCode : pb::IMessage<DelayCode>
    {
        #region MessageParser

        /// <summary>
        /// A single static parser serves every read, and each parse starts from a new empty
        /// DelayCode built by the factory lambda.
        /// </summary>
        private static readonly pb::MessageParser<DelayCode> _parser = new pb::MessageParser<DelayCode>(() => new DelayCode());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<DelayCode> Parser { get { return _parser; } }

        #endregion

        #region Descriptor
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor
        {
            // Index 1 picks this message's descriptor from the MessagesReflection list; the number
            // is tied to the message's position there.
            get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }
        #endregion

        public DelayCode()
        {
        }

        /// <summary>
        /// Strings and value fields are copied directly; the timestamp is cloned because it is a
        /// mutable object that the copy would otherwise share.
        /// </summary>
        public DelayCode(DelayCode other) : this()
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
        public DelayCode Clone()
        {
            return new DelayCode(this);
        }

        /// <summary>Field number for the "id" field.</summary>
        public const int IdFieldNumber = 1;
        /// <summary>
        /// Field 1, an int64 varint; a value of 0 is the unset state and is left out of the bytes.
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
        /// Field 2; null is the absent state, and the setter allows assigning null.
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
        ///Is Enabled (true/false)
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
        /// Initialised to "" so the Length checks are always valid; the setter throws
        /// ArgumentNullException on null to keep it non-null.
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
        /// <summary>
        /// Field 6, int64; 0 is treated as no value and is never written or merged.
        /// </summary>
        private long parentId_;
        /// <summary>
        ///Parent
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
        /// Starts at WorkState.Any, the state that WriteTo, CalculateSize, GetHashCode and
        /// MergeFrom all treat as unset.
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
        /// <summary>
        /// Field 8, bool; false is the unset value, so only true is ever sent, as tag 64 followed
        /// by one byte.
        /// </summary>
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
            // The as cast turns any other type into null, which the typed overload reports as
            // unequal.
            return Equals(other as DelayCode);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(DelayCode other)
        {
            // Null returns false before any field is read, and the same-reference check skips the
            // field comparison.
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (Id != other.Id) return false;
            // Handles null on either side: both null counts as equal, one null as unequal, and
            // otherwise the timestamps compare by value.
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
            // Seeded with 1; each field away from its default is XORed in, so two DelayCodes that
            // are Equal always share a hash.
            int hash = 1;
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
            // Produces a JSON rendering for diagnostics rather than the binary form.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // Tags combine field number and wire type as (number << 3) | type. Code is field 5 and
            // length-delimited (type 2), giving 42; WorkState is field 7 and varint (type 0),
            // giving 56.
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
            if (WorkState != global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.WorkState.Any)
            {
                output.WriteRawTag(56);
                // The enum goes out as its underlying int.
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
            // A parent message uses this as the length prefix for the bytes WriteTo produces, so
            // the two must cover the same fields. All tags are one byte because the field numbers
            // stay below 16. Example: ParentId = 5 adds 1 + 1 = 2 bytes, ParentId = 200 adds 1 + 2
            // = 3, and ParentId = -1 adds 1 + 10.
            int size = 0;
            if (Id != 0L)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt64Size(Id);
            }
            if (utcLastModified_ != null)
            {
                // ComputeMessageSize includes the nested timestamp's own length prefix as well as
                // its body.
                size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcLastModified);
            }
            if (IsEnabled != false)
            {
                size += 1 + 1;
            }
            if (Name.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
            }
            if (Code.Length != 0)
            {
                // Code = "D12" gives 1 tag byte + 1 length byte + 3 UTF-8 bytes = 5.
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
                // One tag byte plus a single byte for true.
                size += 1 + 1;
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(DelayCode other)
        {
            // Merging from null does nothing.
            if (other == null)
            {
                return;
            }
            // Each field is copied only when the source holds a non-default value, so a merge
            // cannot reset anything: other.ParentId = 0 keeps the current ParentId, and other.Name
            // = "" keeps the current Name.
            if (other.Id != 0L)
            {
                Id = other.Id;
            }
            if (other.utcLastModified_ != null)
            {
                // A missing timestamp is created first; the source's value is then merged into
                // this instance's own object, never aliased.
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
            // The loop stops when ReadTag returns 0 at the end of the input. Every occurrence of a
            // field is processed, so for scalars the last value read is kept.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        // Tags this message does not know are skipped, so input with extra fields
                        // still parses.
                        input.SkipLastField();
                        break;
                    case 8:
                        {
                            Id = input.ReadInt64();
                            break;
                        }
                    case 18:
                        {
                            // An existing timestamp is reused, which merges the incoming value
                            // into it.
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
                            // Written straight to the field with a cast, so a number that has no
                            // WorkState member is stored as it is.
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
