namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 合力彩查询余额接口
    /// </summary>
    public class VelteRixCardCost
    {
        /// <summary>
        ///扫码支付的设备唯一条码 对应合力彩客户端文档中的 ACCNO 
        /// </summary>
        public string CardNO { get; set; }
        /// <summary>
        /// 对应合力彩客户端文档中的 CardTypeCode 
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 对应合力彩客户端文档中的 CardType 購物金類別:1=普通,2=活動幸福金,3=活動專案,9=不知道 , 对应 卡片类型
        /// </summary>
        public int CardType { get; set; }

        /// <summary>
        /// 对应合力彩客户端文档中的 AvailableBDQty
        /// </summary>
        public decimal Balance { get; set; }
        /// <summary>
        /// 对应合力彩客户端文档中的 AvailableAmount  客户端要将这个值返回到Balance
        /// </summary>
        public decimal CanUseAmount { get; set; }

        /// <summary>
        /// 应通过 客户端接口 PayAction 直接支付的金额总和
        /// </summary>
        public decimal UseAmount { get; set; }
    }
}
