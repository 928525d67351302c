/*
 * Serializable log entry holding an id, an operation name, source text and a creation time.
 */
using System;

namespace PosTouch
{
    [Serializable]
    public class SdkLogInfo
    {
        public long id { get; set; }
        public string operatename { get; set; }
        public string source { get; set; }
        public DateTime createtime { get; set; }
    }
}
