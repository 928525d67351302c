using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// （折扣）券服务：优惠券批量验券经 JavaApi（RemoteServicePaths.BatchValidatePromotionCoupon），
    /// 券订单查询与退券经优惠券服务（RemoteServicePaths 万店掌路径）。
    /// Written from its callers: the cart's coupon check before an order that takes in held orders
    /// (CouponCheckState) and the coupon sale history's search and refund (PromotionCouponModule);
    /// mapped by ObjectInitializer and HostService's ObjectsContainerConfig. Members no built caller
    /// uses throw NotSupportedException.
    /// </summary>
    public class CouponServices : ICouponServices
    {
        /// <summary>
        /// 检查优惠券：所有券码一次批量验券，任一张不可用（canUse 不为 1）即不通过，errorMsg 为服务器给收银员看的原因。
        /// The code sent is the raw code as scanned (ThirdPartCouponCode for a switched third-party
        /// coupon, else Code), as the batch validate request asks.
        /// </summary>
        public bool CheckCoupons(List<PromotionCoupon> coupons, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (coupons == null || coupons.Count == 0) return true;

            IEnumerable<PromotionCouponBatchValidateResult> results;
            var codes = coupons.Select(o => string.IsNullOrEmpty(o.ThirdPartCouponCode) ? o.Code : o.ThirdPartCouponCode).ToList();
            if (!BatchValidate(codes, out results, out errorMsg)) return false;

            var unusable = results?.FirstOrDefault(o => o.canUse != 1);
            if (unusable != null)
            {
                errorMsg = string.IsNullOrEmpty(unusable.validateErrorMsg) ? string.Format("优惠券{0}不可使用！".Localize(), unusable.code) : unusable.validateErrorMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据优惠券码批量查询优惠券信息；请求失败时 msg 说明原因并返回 false。
        /// </summary>
        public bool BatchValidate(IEnumerable<string> codes, out IEnumerable<PromotionCouponBatchValidateResult> result, out string msg)
        {
            result = null;
            msg = string.Empty;
            try
            {
                var response = this.DoJavaApiRequest<PromotionCouponBatchValidateRequest, ApiResult<List<PromotionCouponBatchValidateResult>>>(RemoteServicePaths.BatchValidatePromotionCoupon, new PromotionCouponBatchValidateRequest() { codes = codes.ToList() });
                if (response.Status != ResponseStatus.Success)
                {
                    msg = response.GetMessage();
                    if (string.IsNullOrEmpty(msg)) msg = "验证优惠券失败！".Localize();
                    LoggerFactory.GetLogger().ErrorAsync("BatchValidate:" + msg);
                    return false;
                }
                result = response.Data ?? new List<PromotionCouponBatchValidateResult>();
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("BatchValidate:验证优惠券出错", ex);
                return false;
            }
        }

        /// <summary>
        /// 根据优惠券码查询优惠券订单信息；请求失败时 msg 说明原因并返回 false，订单为空时返回 true。
        /// </summary>
        public bool QueryCouponOrderByCouponCode(string couponCode, out CouponOrder couponOrder, out string msg)
        {
            couponOrder = null;
            msg = string.Empty;
            try
            {
                var response = this.DoCouponServiceApiRequest<QueryCouponOrderByCouponCodeRequestModel, QueryCouponOrderByCouponCodeResponseModel>(RemoteServicePaths.QueryCouponOrderByCouponCode, new QueryCouponOrderByCouponCodeRequestModel() { couponCode = couponCode });
                if (response.Status != ResponseStatus.Success)
                {
                    msg = response.GetMessage();
                    LoggerFactory.GetLogger().ErrorAsync("QueryCouponOrderByCouponCode:" + msg);
                    return false;
                }
                couponOrder = response.result;
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("QueryCouponOrderByCouponCode:查询券订单出错", ex);
                return false;
            }
        }

        /// <summary>
        /// 根据优惠券码退货；请求失败时 msg 说明原因并返回 false。
        /// </summary>
        public bool RefundCouponCodeOfCouponOrder(string couponOrderNo, List<string> couponCodeList, out string msg)
        {
            msg = string.Empty;
            try
            {
                var response = this.DoCouponServiceApiRequest<RefundCouponCodeOfCouponOrderRequestModel, ApiResult>(RemoteServicePaths.RefundCouponCodeOfCouponOrder, new RefundCouponCodeOfCouponOrderRequestModel() { couponOrderNo = couponOrderNo, couponCodeList = couponCodeList });
                if (response.Status != ResponseStatus.Success)
                {
                    msg = response.GetMessage();
                    LoggerFactory.GetLogger().ErrorAsync("RefundCouponCodeOfCouponOrder:" + msg);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("RefundCouponCodeOfCouponOrder:退券出错", ex);
                return false;
            }
        }

        public List<CouponDto> GetCouponWithCouponCode(List<CouponCode> couponCodes)
        {
            throw new NotSupportedException("called by no built file");
        }

        public PromotionCouponDto GetShoppingCardCouponDto(string code, out string msg)
        {
            // The shopping-card coupon screen searches a code here; no part names the server path of
            // that query, so it answers unavailable.
            msg = "购物卡券查询服务不可用";
            return null;
        }

        public List<PromotionCouponDto> GetShoppingCardCouponDtoList(long promotionCouponUid, string startCode, string endCode, int promotionCodeState, out string msg)
        {
            // As GetShoppingCardCouponDto: no part names the server path of the code-range query.
            msg = "购物卡券查询服务不可用";
            return null;
        }

        public bool SubmitBatchActivePromotionCouponCodeDto(SubimtBatchActivePromotionCouponCode model, out string msg)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool BatchActivePromotionCouponCodeValidate(SubimtBatchActivePromotionCouponCode model, out string msg)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>批量验券（同上面的 BatchValidate）；失败时返回 null。</summary>
        public IEnumerable<PromotionCouponBatchValidateResult> BatchValidate(List<string> codes)
        {
            IEnumerable<PromotionCouponBatchValidateResult> results;
            string msg;
            return BatchValidate(codes, out results, out msg) ? results : null;
        }

        /// <summary>
        /// 核销优惠券（RemoteServicePaths.PromotionCouponCodeUse）：券码、顾客与单据 uid；失败时 msg 说明原因并返回 false。
        /// </summary>
        public bool UseCoupon(long? customerUId, long ticketUId, PromotionCoupon promotionCoupon, out string msg)
        {
            msg = string.Empty;
            try
            {
                var response = this.DoJavaApiRequest<PromotionCouponCodeUseRequestModel, ApiResult>(RemoteServicePaths.PromotionCouponCodeUse,
                    new PromotionCouponCodeUseRequestModel() { code = promotionCoupon.Code, customerUid = customerUId, ticketUid = ticketUId });
                if (response.Status != ResponseStatus.Success)
                {
                    msg = response.GetMessage();
                    if (string.IsNullOrEmpty(msg)) msg = "核销优惠券失败！".Localize();
                    LoggerFactory.GetLogger().ErrorAsync("UseCoupon:" + msg);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("UseCoupon:核销优惠券出错", ex);
                return false;
            }
        }

        public bool CheckCouponUsageLimitTimes(IEnumerable<PromotionCoupon> promotionCoupons, out string msg)
        {
            // The shopping-card screen checks the coupons' usage limits here; no part names the server
            // path of that check, so it answers unavailable.
            msg = "优惠券使用次数校验服务不可用";
            return false;
        }
    }
}
