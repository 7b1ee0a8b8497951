/*
 * Holds a labelled batch of GnssPosition messages, together with the UTC time the batch starts
 * from, and converts it to and from the protobuf binary format. Reading goes through Parser, which
 * creates an empty cache and fills it through MergeFrom(CodedInputStream). Writing calls
 * CalculateSize to size the buffer and then WriteTo. Fields at their defaults (empty label, null
 * start time, empty list) are never written, so after a round trip they come back as defaults. The
 * fields use numbers 1, 4 and 5, and the tags in WriteTo and in the read switch are derived from
 * those numbers.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  /// <summary>
  /// A collection of GNSS positions.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class GnssPositionCache : pb::IMessage<GnssPositionCache> 
  {
    /// <summary>
    /// The factory hands the parser a fresh empty cache for each message, and
    /// MergeFrom(CodedInputStream) then fills it.
    /// </summary>
    private static readonly pb::MessageParser<GnssPositionCache> _parser = new pb::MessageParser<GnssPositionCache>(() => new GnssPositionCache());
    public static pb::MessageParser<GnssPositionCache> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 39 in the shared descriptor's type list is this class's schema entry, which
      // reflection and the JSON output of ToString rely on.
      get { return MessagesReflection.Descriptor.MessageTypes[39]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public GnssPositionCache() {
    }

    /// <summary>
    /// The timestamp is cloned rather than shared, and content_ gets its own cloned list, so adding
    /// to or removing from one cache's Content leaves the other unchanged.
    /// </summary>
    public GnssPositionCache(GnssPositionCache other) : this() {
      sourceIdentificationString_ = other.sourceIdentificationString_;
      UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
      content_ = other.content_.Clone();
    }

    public GnssPositionCache Clone() {
      return new GnssPositionCache(this);
    }

    /// <summary>Field number for the "source_identification_string" field.</summary>
    public const int SourceIdentificationStringFieldNumber = 1;
    private string sourceIdentificationString_ = "";

    public string SourceIdentificationString {
      get { return sourceIdentificationString_; }
      set {
        // A null value throws, and the empty string serves as "unset".
        sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "utc_query_start" field.</summary>
    public const int UtcQueryStartFieldNumber = 4;
    /// <summary>
    /// Null means absent; unlike the label, the setter accepts null.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp utcQueryStart_;
    /// <summary>
    /// Date/time the collection contents start from.
    /// </summary>
    public global::Google.Protobuf.WellKnownTypes.Timestamp UtcQueryStart {
      get { return utcQueryStart_; }
      set {
        utcQueryStart_ = value;
      }
    }

    /// <summary>Field number for the "content" field.</summary>
    public const int ContentFieldNumber = 5;
    /// <summary>
    /// 42 is field 5 with the length-delimited wire type: 5 × 8 + 2. Each position travels as its
    /// own tagged nested message.
    /// </summary>
    private static readonly pb::FieldCodec<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition> _repeated_content_codec
        = pb::FieldCodec.ForMessage(42, valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition.Parser);
    private readonly pbc::RepeatedField<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition> content_ = new pbc::RepeatedField<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition>();
    public pbc::RepeatedField<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.GnssPosition> Content {
      get { return content_; }
    }

    public override bool Equals(object other) {
      return Equals(other as GnssPositionCache);
    }

    public bool Equals(GnssPositionCache other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The label comparison is ordinal. object.Equals treats two null timestamps as equal, and
      // content_ compares element by element in order.
      if (SourceIdentificationString != other.SourceIdentificationString) return false;
      if (!object.Equals(UtcQueryStart, other.UtcQueryStart)) return false;
      if(!content_.Equals(other.content_)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // Default fields contribute nothing to the XOR, so an empty label hashes the same as a label
      // that was never set, in line with Equals.
      if (SourceIdentificationString.Length != 0) hash ^= SourceIdentificationString.GetHashCode();
      if (utcQueryStart_ != null) hash ^= UtcQueryStart.GetHashCode();
      hash ^= content_.GetHashCode();
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      if (SourceIdentificationString.Length != 0) {
        // 10 is field 1 × 8 + 2. The timestamp's 34 is field 4 × 8 + 2.
        output.WriteRawTag(10);
        output.WriteString(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(UtcQueryStart);
      }
      content_.WriteTo(output, _repeated_content_codec);
    }

    public int CalculateSize() {
      int size = 0;
      if (SourceIdentificationString.Length != 0) {
        // The tag takes one byte because field numbers up to 15 fit in a single byte. The string's
        // size includes its length prefix.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcQueryStart);
      }
      size += content_.CalculateSize(_repeated_content_codec);
      return size;
    }

    public void MergeFrom(GnssPositionCache other) {
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge can never clear the label.
      if (other.SourceIdentificationString.Length != 0) {
        SourceIdentificationString = other.SourceIdentificationString;
      }
      if (other.utcQueryStart_ != null) {
        if (utcQueryStart_ == null) {
          utcQueryStart_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcQueryStart.MergeFrom(other.UtcQueryStart);
      }
      // Positions are appended: merging a cache of 3 into a cache of 2 leaves 5.
      content_.Add(other.content_);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the enclosing message, which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown or mistyped fields are skipped and are not kept for a later WriteTo.
            input.SkipLastField();
            break;
          case 10: {
            SourceIdentificationString = input.ReadString();
            break;
          }
          case 34: {
            // A repeated timestamp field merges into the same object instead of replacing it.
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

}

#endregion Designer generated code
