/*
 * Response data giving a coupon's mode, payment method code and display name, with no logic.
 */
using System.Web;

namespace PeltaLin.Domain.Objects
{
    public class CouponOriginTypeRespDTO
    {
        //券模式：0-普通网络券，1-第三方（如抖音/三顾券），2-通用券（统一模式的三方券）
        public CouponModeEnum couponMode { get; set; }
        //支付方式编码
        public int couponPayMethodCode { get; set; }
        //券名称
        public string couponPayName { get; set; }
    }
}
