/*
 * HangOrderDetail gathers groups of held orders. Each HangOrderInfo carries its hang order uids, a
 * mark number and an optional opening time, and the detail also holds a joined string and table
 * uids for linked tables.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class HangOrderDetail
    {
        public List<HangOrderInfo> HangOrderInfos { get; set; }

        /// <summary>
        /// 连台桌无饮品拼接串
        /// </summary>
        public string LineUP_LorroDor { get; set; }

        /// <summary>
        /// 连台桌无饮品的TableUids
        /// </summary>
        public List<long> LinTaiTableUids { get; set; }
    }
    
    [Serializable]
    public class HangOrderInfo
    {
        public IEnumerable<long> HangOrderUids { get; set; }
        public string MarkNo { get; set; }
        /// <summary>
        /// Nullable, so a group can have no opening time.
        /// </summary>
        public DateTime? OpeningTime { get; set; }
    }
}
