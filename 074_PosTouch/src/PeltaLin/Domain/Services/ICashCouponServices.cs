/*
 * Declares looking up cash coupon DTOs for a list of codes, and using a code through a request
 * object.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface ICashCouponServices : IBaseServices
    {
        List<CashCouponDto> GetCashCouponWithCashCouponCode(List<CashCouponCode> cashCouponCodes);

        bool UseCashCouponCode(UseCashCouponRequest useCashCouponRequest);
    }
}
