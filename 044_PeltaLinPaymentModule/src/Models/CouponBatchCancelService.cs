/*
 * Cancels a whole batch of consumed coupons from one recovery detail. Platform promotion coupons
 * are cancelled first, then third-party coupons, and the first result that is not Success is
 * returned. For promotion coupons, any externally issued codes among them are cancelled through
 * the third-party coupon service. After each success the detail is marked and passed to an
 * optional persist callback, and then the batch's hang-order temp record is deleted and checked.
 * Third-party coupons are cancelled once per distinct local order number and pay method. Policy
 * classes classify each step as Success, DefiniteFailure or Unknown.
 */
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// 整批撤销券的领域服务。
    /// </summary>
    public class CouponBatchCancelService : ICouponBatchCancelService
    {
        /// <summary>
        /// Both fields take the detail plus the optional progress callback, so CancelBatch can call
        /// either path the same way.
        /// </summary>
        private readonly Func<CouponConsumeRecoveryDetail, Func<CouponConsumeRecoveryDetail, bool>, CouponBatchCancelResult> promotionCouponCancel;
        /// <summary>
        /// Neither constructor passes the progress callback through to this path, so third-party
        /// cancellation never persists progress.
        /// </summary>
        private readonly Func<CouponConsumeRecoveryDetail, Func<CouponConsumeRecoveryDetail, bool>, CouponBatchCancelResult> thirdPartyCouponCancel;

        public CouponBatchCancelService()
        {
            // The default wiring points at the static implementations below; only the promotion
            // path receives the callback.
            promotionCouponCancel = CancelPromotionCouponBatch;
            thirdPartyCouponCancel = (CouponConsumeRecoveryDetail detail, Func<CouponConsumeRecoveryDetail, bool> persistProgress) => CancelThirdPartyCouponBatch(detail);
        }

        /// <summary>
        /// Injected delegates take only the detail, and the wrappers at the end drop the callback,
        /// so injected implementations never see persistProgress.
        /// </summary>
        public CouponBatchCancelService(
            Func<CouponConsumeRecoveryDetail, CouponBatchCancelResult> promotionCouponCancel,
            Func<CouponConsumeRecoveryDetail, CouponBatchCancelResult> thirdPartyCouponCancel)
        {
            if (promotionCouponCancel == null)
            {
                throw new ArgumentNullException("promotionCouponCancel");
            }
            if (thirdPartyCouponCancel == null)
            {
                throw new ArgumentNullException("thirdPartyCouponCancel");
            }

            this.promotionCouponCancel = (CouponConsumeRecoveryDetail detail, Func<CouponConsumeRecoveryDetail, bool> persistProgress) => promotionCouponCancel(detail);
            this.thirdPartyCouponCancel = (CouponConsumeRecoveryDetail detail, Func<CouponConsumeRecoveryDetail, bool> persistProgress) => thirdPartyCouponCancel(detail);
        }

        /// <summary>
        /// Returns a result instead of throwing for bad input. A null or empty detail yields
        /// Failed, and a null delegate result yields Unknown.
        /// </summary>
        public CouponBatchCancelResult CancelBatch(
            CouponConsumeRecoveryDetail detail,
            Func<CouponConsumeRecoveryDetail, bool> persistProgress = null)
        {
            if (detail == null)
            {
                return CouponBatchCancelResult.Failed("券恢复明细不能为空");
            }

            // A null list and an empty list both count as absent; the batch fails only when both
            // kinds are absent.
            bool hasPromotionCoupons = detail.PromotionCoupons != null && detail.PromotionCoupons.Any();
            bool hasThirdPartyCoupons = detail.ThirdCoupons != null && detail.ThirdCoupons.Any();
            if (!hasPromotionCoupons && !hasThirdPartyCoupons)
            {
                return CouponBatchCancelResult.Failed("券恢复明细缺少券业务数据");
            }

            if (hasPromotionCoupons)
            {
                // A null from the delegate becomes Unknown rather than success. A non-success here
                // returns at once, so for example an Unknown promotion result means third-party
                // coupons are never attempted.
                var promotionResult = promotionCouponCancel(detail, persistProgress) ?? CouponBatchCancelResult.Unknown("平台券撤销未返回结果");
                if (promotionResult.Outcome != CouponBatchCancelOutcome.Success)
                {
                    return promotionResult;
                }
            }

            if (hasThirdPartyCoupons)
            {
                var thirdPartyResult = thirdPartyCouponCancel(detail, persistProgress) ?? CouponBatchCancelResult.Unknown("第三方券撤销未返回结果");
                if (thirdPartyResult.Outcome != CouponBatchCancelOutcome.Success)
                {
                    return thirdPartyResult;
                }
            }

            // Reached only when every kind that was present reported Success.
            return CouponBatchCancelResult.Succeeded();
        }

        private static CouponBatchCancelResult CancelPromotionCouponBatch(
            CouponConsumeRecoveryDetail detail,
            Func<CouponConsumeRecoveryDetail, bool> persistProgress)
        {
            List<PromotionCoupon> promotionCoupons;
            try
            {
                // A parse exception fails the whole batch. Entries that parse to null are dropped,
                // and if nothing remains the batch fails below.
                promotionCoupons = detail.PromotionCoupons
                    .Select(o => o.PromotionCouponStr.ToObject<PromotionCoupon>())
                    .Where(o => o != null)
                    .ToList();
            }
            catch (Exception ex)
            {
                return CouponBatchCancelResult.Failed("平台券明细无法读取：" + ex.Message);
            }

            if (!promotionCoupons.Any())
            {
                return CouponBatchCancelResult.Failed("平台券明细为空");
            }

            // The batch uid and table come from the first raw entry only, not from the first
            // parsed coupon; a uid of zero or less fails the batch.
            var firstCoupon = detail.PromotionCoupons.First();
            long consumeBatchUid = firstCoupon.ConsumeBatchId;
            if (consumeBatchUid <= 0)
            {
                return CouponBatchCancelResult.Failed("平台券核销批次无效");
            }

            var thirdPartyCoupons = promotionCoupons.Where(o => o.IsThridCoupon()).ToList();
            if (thirdPartyCoupons.Any())
            {
                var allExternalCodes = thirdPartyCoupons.Select(o => o.Code).ToList();
                // Pending codes are matched case-insensitively, the same way as the request code
                // set below.
                var pendingExternalCodeSet = new HashSet<string>(
                    CouponRecoveryDetailPolicy.GetPendingPromotionExternalCouponCodes(detail, allExternalCodes),
                    StringComparer.OrdinalIgnoreCase);
                // True only when every external code has the v2_ prefix; a null Code counts as not
                // v2.
                bool externalCodesUseV2 = thirdPartyCoupons.All(o => o.Code?.StartsWith("v2_", StringComparison.OrdinalIgnoreCase) ?? false);
                // When the detail already records external coupons as cancelled, no external
                // request is sent and control goes straight to the hang-order cleanup.
                var requestCodes = detail.PromotionExternalCouponsCancelled
                    ? new List<string>()
                    : CouponBatchCancelResultPolicy.SelectPromotionExternalRequestCodes(
                        externalCodesUseV2,
                        allExternalCodes,
                        pendingExternalCodeSet);
                var requestCodeSet = new HashSet<string>(requestCodes, StringComparer.OrdinalIgnoreCase);
                // Only coupons whose code the policy selected are sent; the rest of the external
                // coupons are skipped in this pass.
                var couponsForExternalCancel = thirdPartyCoupons
                    .Where(o => requestCodeSet.Contains(o.Code))
                    .ToList();
                if (couponsForExternalCancel.Any())
                {
                    var externalResult = CancelPromotionExternalCoupons(
                        couponsForExternalCancel,
                        allExternalCodes,
                        consumeBatchUid,
                        detail,
                        persistProgress);
                    if (externalResult.Outcome != CouponBatchCancelOutcome.Success)
                    {
                        return externalResult;
                    }
                }
            }

            // Deletes the temp hang order keyed by the consume batch uid, using delete mode 1.
            var request = new DelHangOrderTempByUidRequestModel
            {
                hangOrderUid = consumeBatchUid,
                tableNo = firstCoupon.TableUid.ToString(),
                delMode = 1
            };
            var hangOrderService = InstanceFactory.Current.GetInstance<IHangOrderService>();
            string deleteMessage;
            bool cleanupbackendSuccess = hangOrderService.DelHangOrderTempByUid(request, out deleteMessage);
            HangOrderTemp hangOrder = null;
            // Because of short-circuiting, the query runs only when the delete reports failure.
            // The record counts as still existing only if the delete failed and the query returned
            // it.
            bool cleanupVerified = cleanupbackendSuccess
                || hangOrderService.TryQueryHangOrderTempByUid(consumeBatchUid, ref hangOrder);
            bool cleanupHangOrderExists = !cleanupbackendSuccess && hangOrder != null;

            if (CouponBatchCancelResultPolicy.EvaluatePromotionBatchCleanup(
                cleanupbackendSuccess,
                cleanupVerified,
                cleanupHangOrderExists) != CouponBatchCancelOutcome.Success)
            {
                // Any non-success cleanup verdict is reported as Unknown, using the delete message
                // when it has text.
                return CouponBatchCancelResult.Unknown(string.IsNullOrWhiteSpace(deleteMessage) ? "平台券撤销结果未知" : deleteMessage);
            }

            return CouponBatchCancelResult.Succeeded();
        }

        /// <summary>
        /// Cancels the selected external codes and records progress through
        /// PersistPromotionExternalCancelProgress after each confirmed success.
        /// </summary>
        private static CouponBatchCancelResult CancelPromotionExternalCoupons(
            List<PromotionCoupon> coupons,
            List<string> allExternalCodes,
            long batchUid,
            CouponConsumeRecoveryDetail detail,
            Func<CouponConsumeRecoveryDetail, bool> persistProgress)
        {
            var thirdPartyCouponService = InstanceFactory.Current.GetInstance<IThirdCouponServices>();
            var v2Coupons = coupons.Where(o => o.Code?.StartsWith("v2_", StringComparison.OrdinalIgnoreCase) ?? false).ToList();
            // The batch v2 call is used only when every coupon in this request has the v2_ prefix.
            // Otherwise all coupons, v2 ones included, go through the one-by-one path below.
            if (v2Coupons.Count == coupons.Count)
            {
                string msg;
                List<CancelCouponResult> cancelCouponResultv2;
                var couponCodes = v2Coupons.Select(o => o.Code).ToList();
                bool v2Success = thirdPartyCouponService.CommonCancelCoupon(couponCodes, batchUid, out cancelCouponResultv2, out msg, batchUid);
                // A null result list is treated as empty so the filtering below cannot throw on
                // it.
                cancelCouponResultv2 = cancelCouponResultv2 ?? new List<CancelCouponResult>();
                var successfulCodes = cancelCouponResultv2
                    .Where(o => o != null && o.cancelSuccess)
                    .Select(o => o.code)
                    .Where(o => !string.IsNullOrWhiteSpace(o))
                    .ToList();
                // Progress is saved before the outcome is judged, so codes that did cancel are
                // recorded even when the batch is then reported as failed or unknown. A failed
                // save turns the result into Unknown.
                if (successfulCodes.Any() && !PersistPromotionExternalCancelProgress(detail, successfulCodes, allExternalCodes, persistProgress))
                {
                    return CouponBatchCancelResult.Unknown("外部券已撤销，但保存逐券撤销进度失败");
                }

                var failedCancelResults = cancelCouponResultv2.Where(o => !o.cancelSuccess).ToList();
                // The verdict uses the call's flag, how many codes were requested and the per-code
                // results.
                var v2Outcome = CouponBatchCancelResultPolicy.EvaluatePromotionV2(v2Success, couponCodes.Count, cancelCouponResultv2);
                if (v2Outcome == CouponBatchCancelOutcome.DefiniteFailure)
                {
                    return CouponBatchCancelResult.Failed(string.Join("；", failedCancelResults.Select(o => string.Format("券号{0}撤销失败：{1}", o.code, o.desc))));
                }
                if (v2Outcome == CouponBatchCancelOutcome.Unknown)
                {
                    string failedDesc = string.Join("；", failedCancelResults.Select(o => string.Format("券号{0}撤销失败：{1}", o.code, o.desc)));
                    // The Unknown message prefers per-code failure descriptions, then the service
                    // message, then a default text.
                    return CouponBatchCancelResult.Unknown(!string.IsNullOrWhiteSpace(failedDesc) ? failedDesc : (string.IsNullOrWhiteSpace(msg) ? "第三方平台券撤销结果未知" : msg));
                }

                return CouponBatchCancelResult.Succeeded(msg);
            }

            // Stops at the first coupon that is not confirmed. For example, with three coupons
            // where the second fails, only the first is marked and persisted and the third is
            // never attempted.
            foreach (var item in coupons)
            {
                string errormsg;
                bool flag = thirdPartyCouponService.CancelCoupon(item.Code, item.ThirdPartCouponSourceType, 1, out errormsg);
                if (!flag)
                {
                    // A false return is reported as Unknown, never as DefiniteFailure.
                    return CouponBatchCancelResult.Unknown(string.IsNullOrWhiteSpace(errormsg) ? string.Format("券号{0}撤销结果未知", item.Code) : errormsg);
                }
                if (!PersistPromotionExternalCancelProgress(detail, new[] { item.Code }, allExternalCodes, persistProgress))
                {
                    return CouponBatchCancelResult.Unknown(string.Format("券号{0}已撤销，但保存逐券撤销进度失败", item.Code));
                }
            }

            return CouponBatchCancelResult.Succeeded();
        }

        /// <summary>
        /// Mutates the detail in place before calling the callback. A missing callback counts as a
        /// successful save.
        /// </summary>
        private static bool PersistPromotionExternalCancelProgress(
            CouponConsumeRecoveryDetail detail,
            IEnumerable<string> succeededCodes,
            IEnumerable<string> allExternalCodes,
            Func<CouponConsumeRecoveryDetail, bool> persistProgress)
        {
            CouponRecoveryDetailPolicy.MarkPromotionExternalCouponsCancelled(detail, succeededCodes, allExternalCodes);
            return persistProgress == null || persistProgress(detail);
        }

        /// <summary>
        /// Builds every request first, so one entry without a local order number fails the batch
        /// before any cancel call is made.
        /// </summary>
        private static CouponBatchCancelResult CancelThirdPartyCouponBatch(CouponConsumeRecoveryDetail detail)
        {
            var thirdPartyCouponServices = InstanceFactory.Current.GetInstance<IThirdPartyCouponServices>();
            var requests = new List<ThirdPartyCouponCancelV2RequestModel>();

            try
            {
                foreach (var model in detail.ThirdCoupons)
                {
                    var commonCouponItem = model.CommonCouponItem.ToObject<CommonCouponItem>();
                    if (commonCouponItem == null || string.IsNullOrWhiteSpace(commonCouponItem.LocalOrderNo))
                    {
                        return CouponBatchCancelResult.Failed("第三方券缺少核销订单号");
                    }

                    requests.Add(new ThirdPartyCouponCancelV2RequestModel
                    {
                        localOrderNo = commonCouponItem.LocalOrderNo,
                        payMethodCode = model.PaymethodCode.ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                return CouponBatchCancelResult.Failed("第三方券明细无法读取：" + ex.Message);
            }

            bool hasSuccessfulCancel = false;
            // Coupons sharing an order number and pay method are sent once. For example, two
            // coupons on order A with pay method 3 share the key "A|3" and produce one request.
            foreach (var request in requests.GroupBy(o => o.localOrderNo + "|" + o.payMethodCode).Select(o => o.First()))
            {
                string errMessage;
                ThirdPartyCouponCancelV2ResponseModel response;
                bool success = thirdPartyCouponServices.Cancel(request, out response, out errMessage);
                var cancelInfoList = response?.CancelCouponInfoList ?? new List<ThirdPartyCouponCancelInfo>();
                // hasSuccessfulCancel tells the policy whether an earlier group in this loop has
                // already been cancelled.
                var outcome = CouponBatchCancelResultPolicy.EvaluateThirdParty(
                    success,
                    hasSuccessfulCancel,
                    detail.CouponCodes,
                    cancelInfoList);
                if (outcome == CouponBatchCancelOutcome.Success)
                {
                    hasSuccessfulCancel = true;
                    continue;
                }

                // Matches the state string "FAILED" exactly and case-sensitively.
                var failedInfos = cancelInfoList
                    .Where(o => o.CancelCouponState == "FAILED")
                    .ToList();
                if (outcome == CouponBatchCancelOutcome.DefiniteFailure)
                {
                    return CouponBatchCancelResult.Failed(string.Join("；", failedInfos.Select(o => string.Format("券号{0}撤销失败：{1}", o.CouponCode, o.Desc))));
                }

                string failedDesc = string.Join("；", failedInfos.Select(o => string.Format("券号{0}撤销失败：{1}", o.CouponCode, o.Desc)));
                // Any remaining outcome is Unknown, with failure descriptions, then the error
                // message, then a default as its text.
                return CouponBatchCancelResult.Unknown(!string.IsNullOrWhiteSpace(failedDesc) ? failedDesc : (string.IsNullOrWhiteSpace(errMessage) ? "第三方券撤销结果未知" : errMessage));
            }

            // Logged only after every group succeeded; a null code list is logged as empty.
            LoggerFactory.GetLogger().InfoFormat("整批撤销第三方券成功，券码：{0}", string.Join(",", detail.CouponCodes ?? new List<string>()));
            return CouponBatchCancelResult.Succeeded();
        }
    }
}
