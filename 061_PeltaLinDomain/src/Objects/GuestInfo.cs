using System;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Json;
using Newtonsoft.Json;
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 跨境会员信息
    /// </summary>
    public class GuestInfo
    {
        /// <summary>
        /// 购物者id PeltaLin.Sys.SerialNo+海关客户UID
        /// 注：只有transportType=11 时；才是PosPal.Sys.SerialNo+海关客户UID的规则
        /// </summary>
        public string BuyerId { get; set; }

        /// <summary>
        /// 会员
        /// </summary>
        public Customer Customer { get; set; }

        /// <summary>
        /// 跨境消费
        /// </summary>
        public bool IsTravel { get; set; }

        /// <summary>
        /// 离境退数量(跨境消费时需要) 非跨境消费固定值=0
        /// </summary>
        public int RefundQuantity { get; set; }

        /// <summary>
        /// 商品总金额(跨境消费时需要)
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 商品总数量(跨境消费时需要)
        /// </summary>
        public int TotalQuantity { get; set; }

        /// <summary>
        /// 首次消费时间
        /// </summary>
        public System.DateTime FirstConsumptionTime { get; set; }

        /// <summary>
        /// 会员推荐信息
        /// </summary> 
        public string RegisterQRCodeURL { get; set; }

        /// <summary>
        /// 会员推荐信息 增加邀请人信息 传二维码内容
        /// </summary> 
        public string InviteInfo { get; set; }

    }
}
