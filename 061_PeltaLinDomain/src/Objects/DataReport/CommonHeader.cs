/*
 * Protobuf header that describes the reporting device; tags start at 2, and changing a tag breaks
 * decoding of data already sent.
 */
using ProtoBuf;

namespace PeltaLin.Domain.Objects.DataReport
{
    [ProtoContract]
    public class CommonHeader
    {
        [ProtoMember(2)]
        public string deviceUid;
        [ProtoMember(3)]
        public int deviceType;
        [ProtoMember(4)]
        public string version;
        [ProtoMember(5)]
        public string channel;
    }
}
