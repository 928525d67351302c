/*
 * Request and result shapes for generating RFID card EPC codes. The request names a store user, a
 * product and one production plan item by both id and uid, with that item's quantity.
 * ProductPlanRFIDCardEpc pairs a product with one EPC string and an integer status.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class GeneratorRFIDCardEpcRequestModel : BaseApiModel
    {
        public int userId { get; set; }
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
        /// 定时计划订单明细商品数量
        /// </summary>
        public decimal quantity { get; set; }
    }

    public class ProductPlanRFIDCardEpc
    {
        public long productUid { get; set; }
        public string rfidCardEpc { get; set; }
        public int rfidCardStatus { get; set; }
    }

}
