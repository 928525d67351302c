/*
 * Decides whether a coupon consumption batch recorded for recovery already appears in a target
 * pending order or ticket. The pending-order check first looks for the batch uid on items or
 * promotion coupon rows; otherwise both checks gather every coupon code they can find, including
 * codes inside stored JSON, into one case-insensitive set and require all of the detail's codes to
 * be present. Malformed JSON is treated as absent rather than failing the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public static class CouponRecoveryOrderCompletionPolicy
    {
        public static bool ContainsBatch(
            PendingOrderExtend order,
            CouponConsumeRecovery record,
            CouponConsumeRecoveryDetail detail)
        {
            // Any missing input means the batch cannot be confirmed, so the result is false.
            if (order == null || order.Order == null || record == null || detail == null) return false;

            long batchUid = record.ConsumeBatchUid;
            // A non-positive batch uid skips the direct match and relies on codes alone.
            if (batchUid > 0)
            {
                if ((order.Items ?? Enumerable.Empty<PendingOrderItem>()).Any(o =>
                    o != null &&
                    o.AdditionalInfo != null &&
                    o.AdditionalInfo.UseCouponInfo != null &&
                    o.AdditionalInfo.UseCouponInfo.CouponBatchUid == batchUid))
                {
                    return true;
                }

                if ((order.PromotionCoupons ?? Enumerable.Empty<PendingOrderCouponCost>()).Any(o =>
                    o != null && o.ConsumeBatchId == batchUid))
                {
                    return true;
                }
            }

            // Code fallback collects codes from item coupon info, from third-party coupons and
            // their deserialized coupon item, and from serialized promotion coupons.
            var recoveryCodes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in order.Items ?? Enumerable.Empty<PendingOrderItem>())
            {
                AddCodes(recoveryCodes, item?.AdditionalInfo?.UseCouponInfo?.CouponCodes);
            }

            foreach (var thirdCoupon in order.ThirdCoupons ?? Enumerable.Empty<OrderThirdCouponInfo>())
            {
                if (thirdCoupon == null) continue;
                AddCode(recoveryCodes, thirdCoupon.Code);
                var commonCouponItem = DeserializeOrDefault<CommonCouponItem>(thirdCoupon.CommonCouponItem);
                AddCode(recoveryCodes, commonCouponItem?.couponCode);
                AddCodes(recoveryCodes, commonCouponItem?.couponDetailList?.Select(o => o?.couponCode));
            }

            foreach (var costCoupon in order.PromotionCoupons ?? Enumerable.Empty<PendingOrderCouponCost>())
            {
                var coupon = DeserializeOrDefault<PromotionCoupon>(costCoupon?.PromotionCouponStr);
                AddPromotionCouponCodes(recoveryCodes, coupon, null);
            }

            return ContainsAllDetailCodes(detail, recoveryCodes);
        }

        public static bool ContainsBatch(
            Ticket ticket,
            CouponConsumeRecovery record,
            CouponConsumeRecoveryDetail detail)
        {
            // A ticket without a positive UId is treated as not containing the batch.
            if (ticket == null || ticket.UId <= 0 || record == null || detail == null) return false;

            var codes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var coupon in ticket.UsedCoupons ?? new List<PromotionCoupon>())
            {
                AddPromotionCouponCodes(codes, coupon, null);
            }

            // Third-party and platform coupon codes come from the ticket's context JSON; an
            // unreadable context contributes no codes.
            var context = DeserializeOrDefault<TicketDiscountContext>(ticket.contextJsonStr);
            foreach (var thirdCoupon in context?.OrderThirdCoupons ?? new List<OrderThirdCoupon>())
            {
                AddCode(codes, thirdCoupon?.CouponCode);
            }

            foreach (var coupon in context?.PeltaLinCoupons ?? new List<PeltaLinOrderCoupon>())
            {
                AddPromotionCouponCodes(codes, coupon?.PromotionCoupon, coupon?.ScanCode);
            }

            return ContainsAllDetailCodes(detail, codes);
        }

        private static bool ContainsAllDetailCodes(
            CouponConsumeRecoveryDetail detail,
            ISet<string> targetCodes)
        {
            var detailCodes = (detail.CouponCodes ?? new List<string>())
                .Where(o => !string.IsNullOrWhiteSpace(o))
                .Select(o => o.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            // A detail with no codes never matches; for example detail [A, B] against the set {a,
            // b, c} is true, against {a} false.
            return detailCodes.Count > 0 && detailCodes.All(targetCodes.Contains);
        }

        private static void AddPromotionCouponCodes(ISet<string> codes, PromotionCoupon coupon, string scanCode)
        {
            // The scan code is added even when coupon is null.
            AddCode(codes, scanCode);
            if (coupon == null) return;
            AddCode(codes, coupon.Code);
            AddCode(codes, coupon.ThirdPartCouponCode);
            AddCode(codes, coupon.promotionCouponCode);
        }

        private static void AddCodes(ISet<string> codes, IEnumerable<string> values)
        {
            foreach (var value in values ?? Enumerable.Empty<string>()) AddCode(codes, value);
        }

        private static void AddCode(ISet<string> codes, string value)
        {
            if (!string.IsNullOrWhiteSpace(value)) codes.Add(value.Trim());
        }

        private static T DeserializeOrDefault<T>(string value) where T : class
        {
            // Blank input and any deserialization exception both yield null.
            if (string.IsNullOrWhiteSpace(value)) return null;
            try
            {
                return JsonConvert.DeserializeObject<T>(value);
            }
            catch
            {
                return null;
            }
        }
    }
}
