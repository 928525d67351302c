using System;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Customer extended with cross-border shopping data. Constructing it runs the Customer
    /// constructor, including the repository lookup.
    /// </summary>
    [Serializable]
    public class GuestDTO: Customer
    {
        /// <summary>
        /// 是否测试跨境会员
        /// </summary>
        public bool isTravel { get; set; }

        /// <summary>
        /// 购物者id PeltaLin.Sys.SerialNo+海关客户UID
        /// 注：只有transportType=11 时；才是PosPal.Sys.SerialNo+海关客户UID的规则
        /// 为空时 不判断值
        /// </summary>
        public string buyerId { get; set; }

        /// <summary>
        /// 子账户对应的父账户id
        /// </summary>
        public long parentUserId { get; set; }

        /// <summary>
        /// 离境退数量(跨境消费时需要) 非跨境消费固定值=0
        /// </summary>
        public int refundQuantity { get; set; }

        /// <summary>
        /// 商品总金额(跨境消费时需要)
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 商品总数量(跨境消费时需要)
        /// </summary>
        public int totalQuantity { get; set; }

        /// <summary>
        /// 创建跨境消费时间
        /// </summary>
        public DateTime travelCreateDatetime { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        public long userId { get; set; }
    }
}
