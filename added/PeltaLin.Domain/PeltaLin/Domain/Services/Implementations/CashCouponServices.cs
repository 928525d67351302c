using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 现金券: using a coupon code on a ticket goes to the store server
    /// (RemoteServicePaths.UseCashCouponCode); true only on the server's success. The lookup of
    /// several codes is called by no built file.
    /// </summary>
    public class CashCouponServices : ICashCouponServices
    {
        public bool UseCashCouponCode(UseCashCouponRequest useCashCouponRequest)
        {
            try
            {
                var result = this.DoJavaApiRequest<UseCashCouponRequest, ApiResult>(RemoteServicePaths.UseCashCouponCode, useCashCouponRequest);
                return result != null && result.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("使用现金券失败", ex);
                return false;
            }
        }

        public List<CashCouponDto> GetCashCouponWithCashCouponCode(List<CashCouponCode> cashCouponCodes)
        {
            throw new NotSupportedException("called by no built file");
        }
    }
}
