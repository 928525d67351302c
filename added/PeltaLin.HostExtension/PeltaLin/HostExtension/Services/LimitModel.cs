using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Services
{
    /// <summary>What a call limit counts calls by.</summary>
    public enum LimitType
    {
        /// <summary>Calls of one device (its user and device id).</summary>
        Device = 0
    }

    /// <summary>One call to a limited method: who made it and when (Ticks).</summary>
    public class LimitStat
    {
        public string ClassMethod { get; set; }
        public int UserId { get; set; }
        public string DeviceId { get; set; }
        public string Ip { get; set; }
        public long Ticks { get; set; }
    }

    /// <summary>
    /// A call limit of the host (LimitService): at most VisitCount calls of ClassMethod within Period
    /// milliseconds for each caller, the caller told apart by the stat fields named in Keys
    /// ("UserId", "DeviceId", "Ip"); Desc is the message of a refused call. StatDict keeps the
    /// recent calls per caller key.
    /// </summary>
    public class LimitModel
    {
        public long Uid { get; set; }
        public LimitType Type { get; set; }
        public int Period { get; set; }
        public int VisitCount { get; set; }
        public string ClassMethod { get; set; }
        public List<string> Keys { get; set; } = new List<string>();
        public string Desc { get; set; }
        public Dictionary<string, List<LimitStat>> StatDict { get; } = new Dictionary<string, List<LimitStat>>();

        /// <summary>The caller key of a call: its values of the Keys fields joined by "|".</summary>
        public string GetKey(LimitStat stat)
        {
            return string.Join("|", (Keys ?? new List<string>()).Select(key =>
            {
                switch (key)
                {
                    case "UserId":
                        return stat.UserId.ToString();
                    case "DeviceId":
                        return stat.DeviceId ?? string.Empty;
                    case "Ip":
                        return stat.Ip ?? string.Empty;
                    case "ClassMethod":
                        return stat.ClassMethod ?? string.Empty;
                    default:
                        throw new ArgumentException("unknown limit key " + key);
                }
            }));
        }
    }
}
