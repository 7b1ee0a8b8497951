/*
 * Holds a labelled batch of ServiceMeterReading messages, together with the UTC time the batch
 * starts from, and converts it to and from the protobuf binary format. It follows the same pattern
 * as GnssPositionCache, but its fields are numbered 1, 2 and 3, so the wire tags are 10, 18 and
 * 26. Parser creates an empty cache that MergeFrom(CodedInputStream) fills, and CalculateSize
 * followed by WriteTo serialises it. An empty label, a null start time and an empty list are left
 * out of the output.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers {

  /// <summary>
  /// A collection of service meter readings.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class ServiceMeterReadingCache : pb::IMessage<ServiceMeterReadingCache> 
  {
    /// <summary>
    /// Every parse begins from a new empty cache, which MergeFrom(CodedInputStream) then populates.
    /// </summary>
    private static readonly pb::MessageParser<ServiceMeterReadingCache> _parser = new pb::MessageParser<ServiceMeterReadingCache>(() => new ServiceMeterReadingCache());
    public static pb::MessageParser<ServiceMeterReadingCache> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 41 in the shared descriptor's type list is this class's schema entry, used by
      // reflection and by ToString.
      get { return MessagesReflection.Descriptor.MessageTypes[41]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ServiceMeterReadingCache() {
    }

    /// <summary>
    /// The start time is cloned, and content_ gets a separate cloned list, so changing one cache's
    /// Content does not change the other's.
    /// </summary>
    public ServiceMeterReadingCache(ServiceMeterReadingCache other) : this() {
      sourceIdentificationString_ = other.sourceIdentificationString_;
      UtcQueryStart = other.utcQueryStart_ != null ? other.UtcQueryStart.Clone() : null;
      content_ = other.content_.Clone();
    }

    public ServiceMeterReadingCache Clone() {
      return new ServiceMeterReadingCache(this);
    }

    /// <summary>Field number for the "source_identification_string" field.</summary>
    public const int SourceIdentificationStringFieldNumber = 1;
    private string sourceIdentificationString_ = "";

    public string SourceIdentificationString {
      get { return sourceIdentificationString_; }
      set {
        // Null is refused with an exception; the empty string means "no label" and is not written.
        sourceIdentificationString_ = pb::Preconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "utc_query_start" field.</summary>
    public const int UtcQueryStartFieldNumber = 2;
    /// <summary>
    /// Null means no start time. The setter allows null, and WriteTo, the hash and the merge treat
    /// it as absent.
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
    public const int ContentFieldNumber = 3;
    /// <summary>
    /// 26 is field 3 × 8 + 2. Each reading is written under this tag as its own length-prefixed
    /// nested message.
    /// </summary>
    private static readonly pb::FieldCodec<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.ServiceMeterReading> _repeated_content_codec
        = pb::FieldCodec.ForMessage(26, valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.ServiceMeterReading.Parser);
    private readonly pbc::RepeatedField<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.ServiceMeterReading> content_ = new pbc::RepeatedField<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.ServiceMeterReading>();
    public pbc::RepeatedField<valtaZo.Sylar.Modules.PAMS.Server.ProtocolBuffers.ServiceMeterReading> Content {
      get { return content_; }
    }

    public override bool Equals(object other) {
      return Equals(other as ServiceMeterReadingCache);
    }

    public bool Equals(ServiceMeterReadingCache other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Ordinal string comparison; object.Equals treats two null start times as equal, and the
      // reading lists must match element by element in order.
      if (SourceIdentificationString != other.SourceIdentificationString) return false;
      if (!object.Equals(UtcQueryStart, other.UtcQueryStart)) return false;
      if(!content_.Equals(other.content_)) return false;
      return true;
    }

    public override int GetHashCode() {
      int hash = 1;
      // Only non-default fields are XORed into a starting value of 1, so an empty cache hashes to
      // 1 XOR the empty list's hash.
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
        output.WriteRawTag(10);
        output.WriteString(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        // 18 is field 2 × 8 + 2, the length-delimited start time.
        output.WriteRawTag(18);
        output.WriteMessage(UtcQueryStart);
      }
      content_.WriteTo(output, _repeated_content_codec);
    }

    public int CalculateSize() {
      int size = 0;
      if (SourceIdentificationString.Length != 0) {
        // One tag byte, since field numbers up to 15 encode in a single byte, plus the string's
        // length prefix and bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentificationString);
      }
      if (utcQueryStart_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UtcQueryStart);
      }
      // Each element's size includes its own tag byte and length prefix; an empty list adds 0.
      size += content_.CalculateSize(_repeated_content_codec);
      return size;
    }

    public void MergeFrom(ServiceMeterReadingCache other) {
      if (other == null) {
        return;
      }
      // An empty label in the other cache does not overwrite this one's label.
      if (other.SourceIdentificationString.Length != 0) {
        SourceIdentificationString = other.SourceIdentificationString;
      }
      if (other.utcQueryStart_ != null) {
        if (utcQueryStart_ == null) {
          utcQueryStart_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        UtcQueryStart.MergeFrom(other.UtcQueryStart);
      }
      // Readings are appended, never replaced: merging 4 readings into a cache that has 1 leaves
      // 5, with the original first.
      content_.Add(other.content_);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 when the input or the enclosing message ends, which stops the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are skipped, and their data is not kept.
            input.SkipLastField();
            break;
          case 10: {
            SourceIdentificationString = input.ReadString();
            break;
          }
          case 18: {
            if (utcQueryStart_ == null) {
              utcQueryStart_ = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(utcQueryStart_);
            break;
          }
          case 26: {
            // Each tag-26 entry parses one ServiceMeterReading and adds it to the end of the list,
            // keeping wire order.
            content_.AddEntriesFrom(input, _repeated_content_codec);
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
