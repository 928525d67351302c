/*
 * Request to clear one or more tables for a cashier; each ClearTableItem names a table and carries
 * its own uid, plus an optional hang order uid and an optional ticket uid.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ClearTableRequestModel : BaseApiModel
    {
        public long cashierUid { get; set; }
        
        public IEnumerable<ClearTableItem> clearTableItems { get; set; }
    }

    [Serializable]
    public class ClearTableItem
    {
        /// <summary>
        /// 清台操作保证每次清台Id唯一
        /// </summary>
        public long uid { get; set; }
        
        /// <summary>
        /// Nullable, as is ticketUid, so an item can be sent without a hang order.
        /// </summary>
        public long? hangOrderUid { get; set; }
        
        /// <summary>
        /// 哪张Table需要清空，用户操作存储过账之前的hangOrderUid
        /// </summary>
        public long tableUid { get; set; }
        
        /// <summary>
        /// 若在清空次Table时推送小票这次携带推送的小票data
        /// </summary>
        public long? ticketUid { get; set; }
    }
}
