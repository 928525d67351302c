/*
 * Declares the read and write contract for payment method settings: third-party, custom, default,
 * coupon, customer-point and cashier-assignment listings, single lookups by pay method string or
 * code, and a remove-all and add-or-update pair for new third-party drive pay configs. Most
 * listing methods take optional bool flags that default to false, so a call without arguments
 * passes false for every flag.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPaymentRepository
    {
        IEnumerable<PayMethodSwitch> GetThirdPayments(bool includeWebPay = false, bool includeDisabled = false, bool includePosDevicePay = false);
        IEnumerable<CustomPaymethod> GetCustomPayments(bool includeDisable = false);
        IEnumerable<PayMethodSwitch> GetDefaultPayments(bool includeDisable = false);
        IEnumerable<UserFixedPaymethod> GetAllUserFixedPaymethod();
        PayMethodSwitch GetPayMethodSwitch(string payMethod);
        IEnumerable<PayMethodSwitch> GetAllPayments(bool includeWebPay = false, bool includeDisabled = false, bool includePosDevicePay = false);
        /// <summary>
        /// The three channel codes are ordinary parameters with defaults of 13, 11 and 86, so
        /// callers can override any of them by name.
        /// </summary>
        PaymethodMergeSetting GetThirdPaymentMergeSetting(int wechatChannel = 13,
            int alipayChannel = 11,
            int unpayChannel = 86);

        IEnumerable<CouponPaySwitch> GetAllCommonCouponPay(bool includeDisable = false);
        IEnumerable<PayMethodSwitch> GetAllCommonCouponPayMethodSwitch(bool includeDisable = false);
        PaymethodMergeSetting GetAbcPaymentMergeSetting();
        IEnumerable<CustomPayMethodAssignedToCashierInfo> GetCustomPayMethodAssignedToCashierInfos();
        IEnumerable<CustomerPointPaySwitch> GetCustomerPointPayments();
        CustomerPointPaySwitch GetCustomerPointPaySwitch(int payMethodCode);
        IEnumerable<PromotionAssignCashierInfo> GetPromotionAssignCashierInfos();
        IEnumerable<NewThirdPartyDrivePayConfig> GetNewThirdPartyDrivePayConfigs();
        /// <summary>
        /// This and the next method each report their outcome as a bool, so a caller replacing the
        /// whole set should check both results.
        /// </summary>
        bool RemoveAllNewThirdPartyDrivePayConfigs();
        bool AddOrUpdateNewThirdPartyDrivePayConfigs(IEnumerable<NewThirdPartyDrivePayConfig> configs);
    }
}
