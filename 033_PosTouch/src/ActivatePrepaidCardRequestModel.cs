using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// 激活预付卡项请求参数
    /// </summary>
    [Serializable]
    class ActivatePrepaidCardRequestModel : BaseApiModel
    {
        public ActivatePrepaidCardRequestModel()
        {
        }

        /// <summary>
        /// Only the credentials are set. The activation fields, and the group fields for merged
        /// activation, are filled by the caller.
        /// </summary>
        public ActivatePrepaidCardRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        /// <summary>
        /// 激活人
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 购买人
        /// </summary>
        public long buyerCustomerUid { get; set; }
        /// <summary>
        /// 促销员标识
        /// </summary>
        public long? guiderUid { get; set; }
        /// <summary>
        /// 付款方式编码
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 付款方式真实编码
        /// </summary>
        public int payMethodRealCode { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 预付卡激活信息集合
        /// </summary>
        public List<ActivateCardInfo> activateCardInfos { get; set; }

        #region 合并预付卡激活

        /// <summary>
        /// 激活组ID，合并预付卡激活时必传。
        /// 同一个组的激活记录会在后台合并。
        /// 需要确保同一次合并的激活记录都传同一个激活组ID，这样小票上的激活组总金额才能对。
        /// 客户端需要生成新的GUID。外卖订单的客户端主单号即可。
        /// </summary>
        public long activeGroupUid { get; set; }

        /// <summary>
        /// 合并激活使用。超时重推时使用的外卖等订单的单号。
        /// </summary>
        public string externalOrderNo { get; set; }

        /// <summary>
        /// 合并激活使用。本地推送统一接口时使用的单号。
        /// ToString("yyMMddHHmmss") + 四位随机数 + ToString("ssHHmmMMyy");（正常网络情况下为（未上传成功时会.暂存{PosTouch}SaleHistory.xml文件OrderNo字段有对应值））
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 合并激活使用。本地消息推送统一接口时使用的本地支付历史记录（客户端需要生成，生成规则，到消息推送统一接口查看）
        /// </summary>
        public string localPayHistory { get; set; }

        /// <summary>
        /// 支付记录，同上
        /// </summary>
        public string paymentId { get; set; }
        #endregion


        /// <summary>
        /// One card in the activation batch. reciveAmount is what the buyer paid. cardAmount caps
        /// the card's spendable value and may not exceed face value; null means the face value
        /// applies. For example, a 100 card with cardAmount 80 can spend 80.
        /// </summary>
        [Serializable]
        public class ActivateCardInfo
        {
            /// <summary>
            /// 卡uid
            /// </summary>
            public long uid { get; set; }
            /// <summary>
            /// 卡模块表uid
            /// </summary>
            public long cardUid { get; set; }
            /// <summary>
            /// 用户实收金额
            /// </summary>
            public decimal reciveAmount { get; set; }

            /// <summary>
            /// 购卡时标注的卡刷卡金额（低于或等于卡面额，决定该卡有多少消费额度，无该字段表示按卡面额计算额度）
            /// </summary>
            public decimal? cardAmount { get; set; }
        }
    }
}
