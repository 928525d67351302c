/*
 * Declares cash coupon lookup, which maps a list of coupon codes to coupon DTOs, and a bool call
 * that uses a code.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain;

namespace PeltaLin.Domain.Services
{
    public interface ICashCouponServices : IBaseServices
    {
        List<CashCouponDto> GetCashCouponWithCashCouponCode(List<CashCouponCode> cashCouponCodes);
        bool UseCashCouponCode(UseCashCouponRequest useCashCouponRequest);
    }
}
