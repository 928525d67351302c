using PeltaLin.Core;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Records that an appointment was picked up at a store, by a cashier there, at a given time.
    /// </summary>
    public class AcrossStorePickupInfo
    {        
        /// <summary>
        /// 预约表UID
        /// </summary>
        public long uid { get; set; }       
        /// <summary>
        /// 提货门店收银员Uid
        /// </summary>
        public long pickupStoreCashierUid { get; set; }     
        /// <summary>
        /// 提货门店Uid
        /// </summary>
        public int appointmentUserId { get; set; }
        /// <summary>
        /// 预约id
        /// </summary>
        public long appointmentUid { get; set; }        
        /// <summary>
        /// 提货日期时间
        /// </summary>
        public DateTime pickupDatetime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

    }
}
