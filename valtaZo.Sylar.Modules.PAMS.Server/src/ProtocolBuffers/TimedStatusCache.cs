/*
 * Bundles a list of TimedStatus records with a source identifier string and an optional query
 * start Timestamp, and converts the bundle to and from protobuf binary form. Each record travels
 * as a nested message through one shared codec, so writing, sizing and reading the list all defer
 * to TimedStatus's own WriteTo, CalculateSize and MergeFrom. Callers change the list in place
 * through the Content getter. Merging appends records instead of replacing them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  #region Messages
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class TimedStatusCache : global::Google.Protobuf.IMessage<TimedStatusCache> {
    /// <summary>Field number for the "sourceIdentificationString" field.</summary>
    public const int SourceIdentificationStringFieldNumber = 1;
    /// <summary>
    /// Starts empty and never holds null, because the setter rejects null; an empty identifier
    /// counts as absent and is not written.
    /// </summary>
    private string sourceIdentificationString_ = "";

    /// <summary>Field number for the "utcQueryStart" field.</summary>
    public const int UtcQueryStartFieldNumber = 4;
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcQueryStart_;

    /// <summary>Field number for the "content" field.</summary>
    public const int ContentFieldNumber = 5;
    /// <summary>
    /// Tag 42 is field 5 shifted left three bits plus wire type 2, because each record is written
    /// as a length-prefixed nested message.
    /// </summary>
    private static readonly pb::FieldCodec<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TimedStatus> _repeated_content_codec
        = pb::FieldCodec.ForMessage(42, global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TimedStatus.Parser);
    /// <summary>
    /// The readonly field keeps the list instance behind Content from being swapped after
    /// construction; only the copy constructor assigns it a different list.
    /// </summary>
    private readonly pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TimedStatus> content_ = new pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TimedStatus>();

    private static readonly pb::MessageParser<TimedStatusCache> _parser = new pb::MessageParser<TimedStatusCache>(() => new TimedStatusCache());
    public static pb::MessageParser<TimedStatusCache> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.MessagesReflection.Descriptor.MessageTypes[43]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public TimedStatusCache() {
    }

    public TimedStatusCache(TimedStatusCache other) : this() {
      sourceIdentificationString_ = other.sourceIdentificationString_;
      UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
      // The list is cloned together with its records, so edits to the records in either cache
      // after the copy do not reach the other.
      content_ = other.content_.Clone();
    }

    public TimedStatusCache Clone() {
      return new TimedStatusCache(this);
    }

    public string SourceIdentificationString {
      get { return sourceIdentificationString_; }
      set {
        // Passing null throws from CheckNotNull instead of storing null, which keeps the Length
        // checks in GetHashCode, WriteTo and MergeFrom from failing.
        sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcQueryStart {
      get { return utcQueryStart_; }
      set {
        utcQueryStart_ = value;
      }
    }

    public pbc::RepeatedField<global::valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.TimedStatus> Content {
      get { return content_; }
    }

    public override bool Equals(object other) {
      return Equals(other as TimedStatusCache);
    }

    public bool Equals(TimedStatusCache other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (SourceIdentificationString != other.SourceIdentificationString) return false;
      if (!object.Equals(UtcQueryStart, other.UtcQueryStart)) return false;
      // Two lists are equal only when they have the same count and equal records in the same
      // order.
      if(!content_.Equals(other.content_)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      if (SourceIdentificationString.Length != 0) hash ^= SourceIdentificationString.GetHashCode();
      if (utcQueryStart_ != null) hash ^= UtcQueryStart.GetHashCode();
      // The list always contributes to the hash, even when empty, which matches Equals always
      // comparing it.
      hash ^= content_.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (SourceIdentificationString.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(UtcQueryStart);
      }
      // Writes one tag-42 entry per record, in list order, and nothing for an empty list.
      content_.WriteTo(output, _repeated_content_codec);
    }

    public int CalculateSize() {
      int size = 0;
      if (SourceIdentificationString.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcQueryStart);
      }
      size += content_.CalculateSize(_repeated_content_codec);
      return size;
    }

    public void MergeFrom(TimedStatusCache other) {
      if (other == null) {
        return;
      }
      // A non-empty identifier from other replaces the current one; an empty one leaves it
      // unchanged.
      if (other.SourceIdentificationString.Length != 0) {
        SourceIdentificationString = other.SourceIdentificationString;
      }
      if (other.utcQueryStart_ != null) {
        if (utcQueryStart_ == null) {
          UtcQueryStart = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        // Merges the incoming query start into the existing Timestamp, creating one first if none
        // is set.
        UtcQueryStart.MergeFrom(other.UtcQueryStart);
      }
      // Records are appended, not replaced or deduplicated: merging a cache of 3 records into one
      // of 2 leaves 5, even when some are equal.
      content_.Add(other.content_);
    }

    /// <summary>
    /// Reads until ReadTag returns 0 and skips unknown tags; a repeated identifier ends with its
    /// last value.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            SourceIdentificationString = input.ReadString();
            break;
          }
          case 34: {
            if (utcQueryStart_ == null) {
              UtcQueryStart = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(UtcQueryStart);
            break;
          }
          case 42: {
            // Each tag 42 parses one more record with TimedStatus.Parser and appends it, so
            // records spread through the stream collect in order after any already present.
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
