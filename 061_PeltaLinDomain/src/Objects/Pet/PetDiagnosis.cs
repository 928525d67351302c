/*
 * Serializable data shapes for querying and confirming pet diagnosis orders. A query result
 * carries a count and a list of orders; each order holds customer, pet, amount, time, guider and
 * its line items. The confirm request names a single order by uid. The result and request types
 * derive from BaseApiModel, while orders and items are plain classes.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.Pet
{
    /// <summary>
    /// 待会诊订单查询结果
    /// </summary>
    [Serializable]
    public class PetDiagnosisResult : BaseApiModel
    {
        public int num { get; set; }
        public List<PetDiagnosisOrder> orders { get; set; }
    }

    /// <summary>
    /// 待会诊订单
    /// </summary>
    [Serializable]
    public class PetDiagnosisOrder{
           public long uid { get; set; }
            public long customerUid { get; set; }
            public string customerName { get; set; }
            public string petName { get; set; }
            public string name { get; set; }
        public decimal amount { get; set; }
        public DateTime time { get; set; }
        public long guiderUid { get; set; }
            public string customerTel { get; set; }
        public List<PetDiagnosisOrderItem> orderItems { get; set; }
    }

    /// <summary>
    /// 待会诊订单项
    /// </summary>
    [Serializable]
    public class PetDiagnosisOrderItem
    {
        public long uid { get; set; }
        public long productUid { get; set; }
        public decimal number { get; set; }
        /// <summary>
        /// Unlike the order-level amount, an item's amount is nullable, so an item may carry no
        /// amount at all.
        /// </summary>
        public decimal? amount { get; set; }
    }

    /// <summary>
    /// 确认待会诊订单的请求
    /// </summary>
    [Serializable]
    public class ConfirmPetDiagnosisRequest : BaseApiModel
    {
        public long uid { get; set; }
    }
}
