/*
 * Request models for RFID tag and product binding calls. Every class except the two item classes
 * derives from BaseApiModel. The plain models pair a productUid with an rfidCardId, or list the
 * product uids whose bindings are cleared. The UHF models identify tags by EPC with an optional
 * product and status. The change request nests its items, cashier and remark under changeDto, and
 * the last model queries by a list of EPCs.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// RFID解绑卡及商品请求参数
    /// </summary>
    public class RFIDProductBindingRequestModel : BaseApiModel
    {
        /// <summary>
        /// 绑定RFID标签数据列表
        /// </summary>
        public List<rfidProducts> rfidProducts { get; set;}
    }
    /// <summary>
    /// RFID解绑卡及商品明细
    /// </summary>
    public class rfidProducts
    {
        public long productUid { get; set; }

        public string rfidCardId { get; set;}
}
    /// <summary>
    /// 清空商品RFID绑定请求参数
    /// </summary>
    public class RFIDProductClearBindingRequestModel : BaseApiModel
    {
        /// <summary>
        /// 解除绑定的商品列表（存储商品uid）
        /// </summary>
        public List<long> productUids { get; set; }
    }

    /// <summary>
    /// UHF RFID解绑卡及商品的请求参数
    /// </summary>
    public class RFIDUhfProductBindingRequestModel : BaseApiModel
    {
        /// <summary>
        /// RFID标签商品列表
        /// </summary>
        public List<rfidUhfProducts> rfidProducts { get; set; }

        public long cashierUid { get; set; }
    }



    /// <summary>
    /// UHF RFID解绑卡及商品的请求商品数据
    /// </summary>
    public class rfidUhfProducts
    {
        /// <summary>
        /// Nullable, as is rfidCardStatus, so an item can name a tag EPC without giving a product
        /// or a status.
        /// </summary>
        public long? productUid { get; set; }

        /// <summary>
        /// rfid卡号
        /// </summary>
        public string rfidCardEpc { get; set; }

        /// <summary>
        /// rfid卡状态
        /// </summary>
        public int? rfidCardStatus { get; set; }
    }

    /// <summary>
    /// UHF RFID解绑卡及商品的转移的请求参数
    /// </summary>
    public class RFIDUhfProductChangeRequestModel: BaseApiModel
    {
        /// <summary>
        /// The nested change model also derives from BaseApiModel, so base fields exist both on the
        /// outer request and inside changeDto.
        /// </summary>
        public RFIDUhfProductChangeRequestChangeModel changeDto { get; set; }
    }


    public class RFIDUhfProductChangeRequestChangeModel: BaseApiModel
    {
        public long uid { get; set; }
        public long cashierUid { get; set; }
        public List<rfidUhfProducts> items { get; set; }

        public string remark { get; set; }
    }



    public class QueryUhfProductBindingRequestModel : BaseApiModel
    {
        public List<string> rfidCardEpcs { get; set; }

    }

}
