using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The amounts are all decimal. Their meanings depend on each other and on the server, so none
    /// of them should be derived from the others locally.
    /// </summary>
    public class ThirdPartyCouponV2ConsumeResponseInfo
    {
        /// <summary>
        /// 三方券核销码的真实码值(第三方券销的码值是加密的情况下，传给平台的明文码值)
        /// </summary>
        public string actualConsumeCode { get; set; }

        /// <summary>
        /// 券ID
        /// </summary>
        public string certificateId { get; set; }

        /// <summary>
        /// 券面额
        /// </summary>
        public decimal couponSellPrice { get; set; }

        /// <summary>
        /// 券实际可用面额
        /// </summary>
        public decimal couponCanUseAmount { get; set; }

        /// <summary>
        /// 券超额付款金额
        /// </summary>
        public decimal couponUseAmount { get; set; }

        /// <summary>
        /// 券金额中已经超支的金额
        /// </summary>
        public decimal overflowAmount { get; set; }

        /// <summary>
        /// 券核销成功后需要锁定的金额
        /// </summary>
        public decimal bookAmount { get; set; }
        
    }
}
