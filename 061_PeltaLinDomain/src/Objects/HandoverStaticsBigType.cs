namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 交接班数据统计明细大类
    /// </summary>
    public enum HandoverStaticsBigType
    {
        /// <summary>
        /// 1000+ 销售数据
        /// </summary>
        DataSaleAmount = 1,

        /// <summary>
        /// 2000+ 现金销售明细
        /// </summary>
        TotalCashAmount = 2,

        /// <summary>
        /// 3000+ 挂单统计
        /// </summary>
        HangOrder = 3,

        /// <summary>
        /// 4000+ 网单统计
        /// </summary>
        WebOrderWaiMai = 4,

        /// <summary>
        /// 5000+ 异常单统计
        /// </summary>
        Abnormal = 5,

        /// <summary>
        /// 6000+ 会员充值数据
        /// </summary>
        Customer = 6,

        /// <summary>
        /// 7000+ 支付方式统计
        /// </summary>
        Payment = 7,

        /// <summary>
        /// 8000+ 促销统计
        /// </summary>
        Promotion = 8
    }
}
