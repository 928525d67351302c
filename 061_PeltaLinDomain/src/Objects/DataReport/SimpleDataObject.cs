/*
 * Protobuf shapes for data reports: each SimpleDataObject carries a report key, user, time, a
 * count, typed values and a CommonHeader, and SimpleDataList sends them in one batch.
 */
using System;
using ProtoBuf;

namespace PeltaLin.Domain.Objects.DataReport
{
    [ProtoContract]
    public class SimpleDataObject
    {
        [ProtoMember(1)]
        public int reportKey;
        [ProtoMember(2)]
        public int userid;
        [ProtoMember(3)]
        public DateTime produceTime;
        [ProtoMember(10)]
        public int count;
        [ProtoMember(11)]
        public string stringValue;
        [ProtoMember(12)]
        public long longValue;
        /// <summary>
        /// decimalValue is a string, so decimal amounts travel as text.
        /// </summary>
        [ProtoMember(13)]
        public string decimalValue;
        [ProtoMember(20)]
        public CommonHeader header;
    }

    [ProtoContract]
    public class SimpleDataList
    {
        [ProtoMember(1)]
        public SimpleDataObject[] data;
    }
}
