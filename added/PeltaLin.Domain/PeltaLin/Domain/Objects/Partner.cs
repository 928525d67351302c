using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 合作方 (held in no part; only the members the label readers use).
    /// </summary>
    [Serializable]
    public class Partner
    {
        public long uid { get; set; }
        public string name { get; set; }
    }
}
