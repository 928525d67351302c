/*
 * Extension helpers that decide whether a payment went through a union device and that total
 * amounts over ticket items. Each IsPayByUnionDevice overload first rejects null input and custom
 * payments, matched by code or name against the repository's custom payment list, then checks the
 * code against default payment switches of type UnionDevice, falling back to the new third-party
 * drive pay configs. The payment repository is fetched from ObjectsContainer on every call.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.TicketModule.Models
{
    internal static class Extensions
    {
        private const int CustomPayMethodType = 5000;

        public static bool IsPayByUnionDevice(this TicketPayment ticketPayment)
        {
            if (ticketPayment == null || IsCustomPayment(ticketPayment.PayMethodCode, ticketPayment.PayMethod))
            {
                return false;
            }

            // A ticket payment with no PayMethodCode counts as not union-device once it passes the
            // custom check.
            return ticketPayment.PayMethodCode.HasValue && ticketPayment.PayMethodCode.Value.IsPayByUnionDevice();
        }

        public static bool IsPayByUnionDevice(this PendingRefundPayment pendingRefundPayment)
        {
            if (pendingRefundPayment == null || IsCustomPayment(pendingRefundPayment.PayMethodCode, pendingRefundPayment.PaymentName))
            {
                return false;
            }

            return pendingRefundPayment.PayMethodCode.IsPayByUnionDevice();
        }

        public static bool IsPayByUnionDevice(this RefundablePayment refundablePayment)
        {
            // A PayMethodType equal to CustomPayMethodType excludes the payment before any
            // repository lookup.
            if (refundablePayment == null || refundablePayment.PayMethodType == CustomPayMethodType || IsCustomPayment(refundablePayment.PaymentCode, refundablePayment.PaymentName))
            {
                return false;
            }

            return refundablePayment.PaymentCode.IsPayByUnionDevice();
        }

        /// <summary>
        /// A match on either field is enough, e.g. code null and name "X" still counts if a custom
        /// payment is named "X"; a null list is treated as empty.
        /// </summary>
        private static bool IsCustomPayment(int? payMethodCode, string payMethod)
        {
            var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>(false);
            var customPayMethods = paymentRepository.GetCustomPayments(true) ?? new List<CustomPaymethod>();
            return customPayMethods.Any(o => (payMethodCode.HasValue && o.Code == payMethodCode.Value) ||
                                             (!string.IsNullOrEmpty(payMethod) && o.Name == payMethod));
        }

        /// <summary>
        /// True if a default switch with this code has type UnionDevice; only otherwise are the
        /// third-party configs searched for the same code.
        /// </summary>
        private static bool IsPayByUnionDevice(this int payMethodCode)
        {
            var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>(false);
            bool isUnionDevicePaymenthod = false;
            var payMethodSwitchs = paymentRepository.GetDefaultPayments(true) ?? new List<PayMethodSwitch>();
            if(payMethodSwitchs.Any(o=>o.PayMethodCode == payMethodCode && o.PayMethodType == PayMethodType.UnionDevice))
            {
                isUnionDevicePaymenthod = true;
            }
            else
            {
                var newThirdPartyDrivePayConfigs = paymentRepository.GetNewThirdPartyDrivePayConfigs() ?? new List<NewThirdPartyDrivePayConfig>();
                isUnionDevicePaymenthod = newThirdPartyDrivePayConfigs.Where(o => o.PaymethodCode == payMethodCode).Any();
            }
            return isUnionDevicePaymenthod;
        }

        /// <summary>
        /// Sums SellPrice * Quantity over items with the fixed product id, e.g. one item at 5 with
        /// quantity 3 gives 15; null or empty input gives 0.
        /// </summary>
        public static decimal GetOriginalSiteFee(this IEnumerable<TicketItem> ticketItems)
        {
            if (ticketItems == null || !ticketItems.Any())
                return 0;

            return ticketItems.Where(o=>o.ProductUId == 999912388869479999L).Sum(o => o.SellPrice * o.Quantity);
        }

        /// <summary>
        /// Same totalling as GetOriginalSiteFee, for a different fixed product id.
        /// </summary>
        public static decimal GetOriginalServiceFee(this IEnumerable<TicketItem> ticketItems)
        {
            if (ticketItems == null || !ticketItems.Any())
                return 0;

            return ticketItems.Where(o => o.ProductUId == 88881238886947888L).Sum(o => o.SellPrice * o.Quantity);
        }

        public static decimal GetTasteTotalSellAmount(this IEnumerable<TicketItem> ticketItems)
        {
            if (ticketItems == null || !ticketItems.Any())
                return 0;

            // Adds GetAttrPrice(true, true) for every item; null or empty input gives 0.
            return ticketItems.Sum(o=>o.GetAttrPrice(true,true));
        }

    }
}
