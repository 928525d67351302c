/*
 * Prepares and tracks coupon data held in a recovery detail around a coupon consumption.
 * BuildPromotionCouponsBeforeConsume and SetThirdPartyBusinessBeforeConsume turn coupons into
 * order-side rows before consuming; ResolveThirdPartyCouponCodes picks the codes that
 * ApplyCouponCodes then writes into the detail and into matching ticket items.
 * GetPendingPromotionExternalCouponCodes and MarkPromotionExternalCouponsCancelled work as a pair
 * over the detail's cancelled-code list, so repeated cancel attempts act only on codes not yet
 * recorded. Codes are compared trimmed and case-insensitively throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    public static class CouponRecoveryDetailPolicy
    {
        public static List<PendingOrderCouponCost> BuildPromotionCouponsBeforeConsume(
            IEnumerable<PromotionCoupon> promotionCoupons,
            long consumeBatchUid,
            long tableUid,
            long cashierUid,
            DateTime consumeDate)
        {
            // A null sequence or null entries are dropped; ToList fixes one list so the coupons
            // stamped below are the same ones serialized.
            var coupons = (promotionCoupons ?? Enumerable.Empty<PromotionCoupon>()).Where(o => o != null).ToList();
            var usedInfo = new PeltaLinCouponUsedInfo
            {
                CashierUid = cashierUid,
                ConsumeDate = consumeDate,
                ConsumeBatchId = consumeBatchUid
            };
            // Every coupon gets the same PeltaLinCouponUsedInfo instance; it is set before
            // serialization so the JSON carries it.
            foreach (var coupon in coupons) coupon.UsedInfo = usedInfo;

            // Without a signed-in account the user id falls back to 0.
            int userId = SecurityContext.Account == null ? 0 : SecurityContext.Account.UserIdInt;
            // One row per coupon, each with a new uid; created and updated times both equal the
            // consume date.
            return coupons.Select(coupon => new PendingOrderCouponCost
            {
                Uid = UIdGenerator.CreateNew(),
                UserId = userId,
                PromotionCouponStr = JsonConvert.SerializeObject(coupon),
                TableUid = tableUid,
                CashierUid = cashierUid,
                ConsumeDate = consumeDate,
                ConsumeBatchId = consumeBatchUid,
                SourceType = 0,
                CreatedDateTime = consumeDate,
                UpdatedDateTime = consumeDate
            }).ToList();
        }

        public static void SetThirdPartyBusinessBeforeConsume(CouponConsumeRecoveryDetail detail, ThirdCouponInfo thirdCouponInfo, long consumeIdentity)
        {
            if (detail == null) throw new ArgumentNullException("detail");
            if (thirdCouponInfo == null) throw new ArgumentNullException("thirdCouponInfo");

            // A non-positive identity is stored as an empty string.
            detail.ConsumeIdentity = consumeIdentity > 0 ? consumeIdentity.ToString() : string.Empty;
            if (thirdCouponInfo.CommonCouponItem != null &&
                string.IsNullOrWhiteSpace(thirdCouponInfo.CommonCouponItem.LocalOrderNo) &&
                consumeIdentity > 0)
            {
                // LocalOrderNo is filled only when blank, so an existing value is kept; this
                // changes the caller's coupon item before it is serialized below.
                thirdCouponInfo.CommonCouponItem.LocalOrderNo = "v2_" + consumeIdentity;
            }

            // Replaces any existing ThirdCoupons list with a single entry built from
            // thirdCouponInfo.
            detail.ThirdCoupons = new List<OrderThirdCouponInfo>
            {
                new OrderThirdCouponInfo
                {
                    Uid = UIdGenerator.CreateNew(),
                    UserId = SecurityContext.Account == null ? 0 : SecurityContext.Account.UserIdInt,
                    Caption = thirdCouponInfo.Caption,
                    Code = thirdCouponInfo.Code,
                    MaxConsume = thirdCouponInfo.MaxConsume,
                    MinConsume = thirdCouponInfo.MinConsume,
                    PaymethodCode = thirdCouponInfo.PaymethodCode,
                    PromotionGroupUid = thirdCouponInfo.PromotionComboGroupUid,
                    CashierUid = thirdCouponInfo.CashierUid,
                    ConsumeDate = thirdCouponInfo.ConsumeDate,
                    CommonCouponItem = JsonConvert.SerializeObject(thirdCouponInfo.CommonCouponItem),
                    UseScanAndConsumeMode = 1
                }
            };
        }

        public static List<string> ResolveThirdPartyCouponCodes(ThirdCouponInfo thirdCouponInfo, string inputCode)
        {
            // First choice is the per-detail coupon codes, trimmed, blanks dropped and
            // deduplicated ignoring case; a null anywhere on the chain yields an empty list.
            var detailCodes = thirdCouponInfo?.CommonCouponItem?.couponDetailList?
                .Select(o => o?.couponCode)
                .Where(o => !string.IsNullOrWhiteSpace(o))
                .Select(o => o.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList() ?? new List<string>();
            if (detailCodes.Count > 0) return detailCodes;

            // Fallback order is the top-level coupon code, then thirdCouponInfo.Code, then
            // inputCode; for example all blank except inputCode " A1 " gives ["A1"].
            var topCode = thirdCouponInfo?.CommonCouponItem?.couponCode;
            if (string.IsNullOrWhiteSpace(topCode)) topCode = thirdCouponInfo?.Code;
            if (string.IsNullOrWhiteSpace(topCode)) topCode = inputCode;
            return string.IsNullOrWhiteSpace(topCode) ? new List<string>() : new List<string> { topCode.Trim() };
        }

        public static void ApplyCouponCodes(
            CouponConsumeRecoveryDetail detail,
            IEnumerable<V_TicketItem> currentItems,
            long consumeBatchUid,
            IEnumerable<string> couponCodes)
        {
            if (detail == null) throw new ArgumentNullException("detail");
            var codes = (couponCodes ?? Enumerable.Empty<string>())
                .Where(o => !string.IsNullOrWhiteSpace(o))
                .Select(o => o.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            // The normalized codes replace the detail's codes and the resolved flag is set even
            // when the list is empty.
            detail.CouponCodes = codes;
            detail.CouponCodesResolved = true;

            // Items from the live ticket and items saved in the detail both receive the codes when
            // their batch uid matches, each getting its own new list.
            foreach (var item in (currentItems ?? Enumerable.Empty<V_TicketItem>())
                .Concat(detail.CouponItems ?? new List<V_TicketItem>()))
            {
                var useCouponInfo = item?.AdditionalInfo?.UseCouponInfo;
                if (useCouponInfo != null && useCouponInfo.CouponBatchUid == consumeBatchUid)
                    useCouponInfo.CouponCodes = codes.ToList();
            }
        }

        public static List<string> GetPendingPromotionExternalCouponCodes(
            CouponConsumeRecoveryDetail detail,
            IEnumerable<string> allCouponCodes)
        {
            if (detail == null) throw new ArgumentNullException("detail");
            var cancelledCodes = new HashSet<string>(
                detail.CancelledPromotionExternalCouponCodes ?? new List<string>(),
                StringComparer.OrdinalIgnoreCase);
            // For example, all codes [A, b] with "B" already cancelled returns [A].
            return NormalizeCodes(allCouponCodes)
                .Where(o => !cancelledCodes.Contains(o))
                .ToList();
        }

        public static void MarkPromotionExternalCouponsCancelled(
            CouponConsumeRecoveryDetail detail,
            IEnumerable<string> succeededCouponCodes,
            IEnumerable<string> allCouponCodes)
        {
            if (detail == null) throw new ArgumentNullException("detail");

            var cancelledCodes = new HashSet<string>(
                detail.CancelledPromotionExternalCouponCodes ?? new List<string>(),
                StringComparer.OrdinalIgnoreCase);
            // Cancelled codes accumulate across calls; duplicates differing only in case collapse
            // in the set.
            foreach (var code in NormalizeCodes(succeededCouponCodes)) cancelledCodes.Add(code);
            detail.CancelledPromotionExternalCouponCodes = cancelledCodes.ToList();

            var allCodes = NormalizeCodes(allCouponCodes);
            // True only when every code in allCouponCodes is cancelled; an empty all-codes list
            // leaves it false.
            detail.PromotionExternalCouponsCancelled = allCodes.Count > 0 && allCodes.All(cancelledCodes.Contains);
        }

        private static List<string> NormalizeCodes(IEnumerable<string> couponCodes)
        {
            return (couponCodes ?? Enumerable.Empty<string>())
                .Where(o => !string.IsNullOrWhiteSpace(o))
                .Select(o => o.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }
}
