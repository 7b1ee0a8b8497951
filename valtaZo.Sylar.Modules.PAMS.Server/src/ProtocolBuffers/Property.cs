/*
 * Holds one id/value pair (an int32 property id and a string value) and converts it to and from
 * protobuf bytes. The static Parser fills a new instance through MergeFrom(CodedInputStream), and
 * WriteTo emits exactly the bytes CalculateSize counts. A PropertyId of 0 and an empty Value are
 * the unset states: they are not written, not hashed and never copied by a merge. Equality
 * compares both fields by value.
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
    public sealed class Property : pb::IMessage<Property>
    {
        #region MessageParser

        private static readonly pb::MessageParser<Property> _parser = new pb::MessageParser<Property>(() => new Property());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<Property> Parser { get { return _parser; } }

        #endregion

        #region Descriptor
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor
        {
            // Position 2 in the MessagesReflection message list holds this message's descriptor.
            get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[2]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor
        {
            get { return Descriptor; }
        }
        #endregion

        public Property()
        {
        }

        /// <summary>
        /// Both fields are immutable values, so a shallow copy is already independent of the
        /// source.
        /// </summary>
        public Property(Property other) : this()
        {
            propertyId_ = other.propertyId_;
            value_ = other.value_;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Property Clone()
        {
            return new Property(this);
        }

        /// <summary>Field number for the "propertyId" field.</summary>
        public const int PropertyIdFieldNumber = 1;
        /// <summary>
        /// Field 1, an int32 varint; 0 means unset.
        /// </summary>
        private int propertyId_;
        /// <summary>
        ///PropertyId
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int PropertyId
        {
            get { return propertyId_; }
            set
            {
                propertyId_ = value;
            }
        }

        /// <summary>Field number for the "value" field.</summary>
        public const int ValueFieldNumber = 2;
        /// <summary>
        /// Kept non-null: it starts as "" and the setter throws on null, so the Length checks below
        /// always have a string to read.
        /// </summary>
        private string value_ = "";
        /// <summary>
        ///Property Value
        ///
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Value
        {
            get { return value_; }
            set
            {
                value_ = pb::Preconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other)
        {
            // Anything that is not a Property becomes null through the cast and compares unequal.
            return Equals(other as Property);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(Property other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (PropertyId != other.PropertyId) return false;
            if (Value != other.Value) return false;
            return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode()
        {
            int hash = 1;
            // Only non-default fields join the XOR, matching what Equals and WriteTo treat as
            // present.
            if (PropertyId != 0) hash ^= PropertyId.GetHashCode();
            if (Value.Length != 0) hash ^= Value.GetHashCode();
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString()
        {
            // JSON text for diagnostics, not the wire form.
            return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output)
        {
            // Tag 8 is field 1 with varint type 0; tag 18 is field 2 with length-delimited type 2.
            if (PropertyId != 0)
            {
                output.WriteRawTag(8);
                output.WriteInt32(PropertyId);
            }
            if (Value.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(Value);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize()
        {
            // Example: PropertyId = 7 and Value = "on" give (1 + 1) + (1 + 1 + 2) = 6 bytes. A
            // negative PropertyId takes 10 varint bytes, because an int32 is sign-extended to 64
            // bits on the wire.
            int size = 0;
            if (PropertyId != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeInt32Size(PropertyId);
            }
            if (Value.Length != 0)
            {
                size += 1 + pb::CodedOutputStream.ComputeStringSize(Value);
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(Property other)
        {
            if (other == null)
            {
                return;
            }
            // A merge overwrites only with non-default values, so other.Value = "" leaves the
            // current Value in place.
            if (other.PropertyId != 0)
            {
                PropertyId = other.PropertyId;
            }
            if (other.Value.Length != 0)
            {
                Value = other.Value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input)
        {
            uint tag;
            // Reads until ReadTag returns 0 at the end of the input; a repeated field keeps its
            // last value, and unknown tags are skipped.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        input.SkipLastField();
                        break;
                    case 8:
                        {
                            PropertyId = input.ReadInt32();
                            break;
                        }
                    case 18:
                        {
                            Value = input.ReadString();
                            break;
                        }
                }
            }
        }
    }

    #endregion
}

#endregion Designer generated code
