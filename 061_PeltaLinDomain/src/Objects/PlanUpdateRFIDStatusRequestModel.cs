/*
 * Carries a batch update of RFID card states for production plan items. The request holds a list
 * of rfidPlanProduct entries, and each entry ties a product and a plan item, given by id and uid,
 * to one card EPC, its integer status and a weighed quantity.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PlanUpdateRFIDStatusRequestModel : BaseApiModel
    {
        public List<rfidPlanProduct> infoList { get; set; }
    }

    [Serializable]
    public class rfidPlanProduct
    {
        /// <summary>
        /// 商品Uid
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 定时计划订单明细Id
        /// </summary>
        public int productionPlanItemId { get; set; }
        /// <summary>
        /// 定时计划订单明细Uid
        /// </summary>
        public long productionPlanItemUid { get; set; }
        /// <summary>
        /// RFID卡EPC
        /// </summary>
        public string rfidCardEpc { get; set; }
        /// <summary>
        /// RFID卡状态
        /// </summary>
        public int rfidCardStatus { get; set; }
        /// <summary>
        /// 称重数量
        /// </summary>
        public decimal weightCount { get; set; }
    }
}
