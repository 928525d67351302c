/*
 * Fetches merchant-alliance coupons from the Java API and pairs each coupon with a batch of newly
 * generated coupon codes, either for all coupons or area by area. The four request methods and the
 * distributed-info query share one pattern: post a request with a 30-second timeout, log any
 * message the response carries, and catch exceptions into the log so the method returns null.
 * GetAlliancePromotionCoupons and GetAlliancePromotionCouponsByAreaId run a coupon query followed
 * by one code-generation call per coupon. HasCommisionDistributedInfo and GetCommisionAreaList
 * both read the distributed-info query. Each public call issues its own requests, and nothing is
 * cached between them.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class AlliancePromotionCouponServices : IAlliancePromotionCouponServices, IBaseServices
    {
        /// <summary>
        /// 获取商户联盟优惠券
        /// </summary>
        public AlliancePromotionCouponResponseModel QueryAlliancePromotionCoupons()
        {
            // Stays null when the request throws, so callers must treat null as failure. A
            // non-null response is returned even when it carries an error message.
            AlliancePromotionCouponResponseModel responseModel = null;
            try
            {
                BaseApiModel model = new BaseApiModel();
                // Posts an empty base model because the coupon list takes no parameters. The last
                // argument is the timeout in milliseconds: 30 * 1000 = 30 seconds.
                responseModel = this.DoJavaApiRequest<BaseApiModel, AlliancePromotionCouponResponseModel>("peltalin-api2/pos/v1/promotionCouponAlliance/queryAlliancePromotionCoupons", model, 30 * 1000);
                if (responseModel != null)
                {
                    // A non-empty message only gets logged. The response still goes back to the
                    // caller, and its data may then be null.
                    string errMsg = responseModel.GetMessage();
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取商户联盟优惠券(ex):" + ex.ToString());
            }

            return responseModel;
        }

        /// <summary>
        /// 通过地区获取商户联盟优惠券
        /// </summary>
        public AlliancePromotionCouponResponseModel QueryAlliancePromotionCouponsByAreaId(int areaId)
        {
            AlliancePromotionCouponResponseModel responseModel = null;
            try
            {
                // Only areaId is set, so the endpoint is asked for the coupons of that one area.
                QueryAlliancePromotionCouponsByAreaIdRequestModel model = new QueryAlliancePromotionCouponsByAreaIdRequestModel() { areaId = areaId };
                responseModel = this.DoJavaApiRequest<QueryAlliancePromotionCouponsByAreaIdRequestModel, AlliancePromotionCouponResponseModel>("peltalin-api2/pos/v1/promotionCouponAlliance/queryAlliancePromotionCouponsByAreaId", model, 30 * 1000);
                if (responseModel != null)
                {
                    string errMsg = responseModel.GetMessage();
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通过AreaId获取商户联盟优惠券(ex):" + ex.ToString());
            }

            return responseModel;
        }

        /// <summary>
        /// 商户联盟优惠券生成大量指定数量的优惠券SN码
        /// </summary>
        public GenerateAllianceCodeResponseModel GenerateCouponCode(GenerateAllianceCodeRequestModel requestModel)
        {
            GenerateAllianceCodeResponseModel responseModel = null;
            try
            {
                // The caller's request model is passed through unchanged, so commissionUid and
                // codeNum come entirely from the caller.
                responseModel = this.DoJavaApiRequest<GenerateAllianceCodeRequestModel, GenerateAllianceCodeResponseModel>("peltalin-api2/pos/v1/promotionCouponAlliance/generateCouponCode", requestModel, 30 * 1000);
                if (responseModel != null)
                {
                    string errMsg = responseModel.GetMessage();
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("生成商户联盟优惠券(ex):" + ex.ToString());
            }

            return responseModel;
        }

        /// <summary>
        /// 商户联盟优惠券按地区生成优惠券SN码
        /// </summary>
        public GenerateAllianceCodeResponseModel GenerateCouponCodeByAreaId(GenerateAllianceCodeByAreaIdRequestModel requestModel)
        {
            GenerateAllianceCodeResponseModel responseModel = null;
            try
            {
                // Works like GenerateCouponCode, except that the request also carries areaId and
                // goes to the by-area endpoint.
                responseModel = this.DoJavaApiRequest<GenerateAllianceCodeByAreaIdRequestModel, GenerateAllianceCodeResponseModel>("peltalin-api2/pos/v1/promotionCouponAlliance/generateCouponCodeByAreaId", requestModel, 30 * 1000);
                if (responseModel != null)
                {
                    string errMsg = responseModel.GetMessage();
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("生成商户联盟优惠券(ex):" + ex.ToString());
            }

            return responseModel;
        }

        /// <summary>
        /// 获取商户联盟已领取的任务返回-出参
        /// </summary>
        public CommisionDistributedInfoResponseModel QueryCommisionDistributedInfo()
        {
            CommisionDistributedInfoResponseModel result = null;

            try
            {
                BaseApiModel model = new BaseApiModel();
                // The endpoint answers with a list, but only its first element is kept below. An
                // empty or null list leaves the result null.
                var res = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<CommisionDistributedInfoResponseModel>>>("peltalin-api2/pos/v1/promotionCouponAlliance/queryCommisionDistributedInfo", model, 30 * 1000);
                if (res != null)
                {
                    string errMsg = res.GetMessage();
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(errMsg);
                    }

                    // Any elements after index 0 are ignored.
                    if (res.Data != null && res.Data.Count > 0)
                        result = res.Data[0];
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取商户已领取的商户联盟任务(ex):" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 获取最终返回的商户联盟优惠券集合
        /// </summary>
        public List<AlliancePromotionCouponDto> GetAlliancePromotionCoupons()
        {
            // Starts empty and is returned as is when the query fails, so this method never
            // returns null.
            var result = new List<AlliancePromotionCouponDto>();
            // 查询商户联盟优惠券
            AlliancePromotionCouponResponseModel alliancePromotionCoupons = QueryAlliancePromotionCoupons();
            if (alliancePromotionCoupons != null && alliancePromotionCoupons.data != null)
            {
                foreach (var alliancePromotionCoupon in alliancePromotionCoupons.data)
                {
                    // 商户联盟优惠券SN生成
                    GenerateAllianceCodeResponseModel generateAllianceCoupon = GenerateCouponCode(new GenerateAllianceCodeRequestModel { commissionUid = alliancePromotionCoupon.commissionUid, codeNum = 10 });
                    // A coupon whose code generation failed or returned no data is left out of the
                    // result rather than returned without codes.
                    if (generateAllianceCoupon != null && generateAllianceCoupon.data != null)
                    {
                        result.Add(new AlliancePromotionCouponDto
                        {
                            AlliancePromotionCoupon = alliancePromotionCoupon,
                            GenerateAllianceCode = generateAllianceCoupon.data
                        });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 按地区，获取最终返回的商户联盟优惠券集合
        /// </summary>
        public List<AlliancePromotionCouponDto> GetAlliancePromotionCouponsByAreaId(List<int> areas)
        {
            // A null area list and an empty one both yield an empty list, and no request is sent.
            if (areas == null || areas.Count == 0) return new List<AlliancePromotionCouponDto>();

            var result = new List<AlliancePromotionCouponDto>();
            // Areas are processed in order and are not deduplicated, so a repeated area id is
            // queried again and its coupons are added twice. Two areas with 3 coupons each cost 2
            // queries plus 6 generation calls.
            foreach (var areaId in areas)
            {
                // 查询商户联盟优惠券
                AlliancePromotionCouponResponseModel alliancePromotionCoupons = QueryAlliancePromotionCouponsByAreaId(areaId);
                if (alliancePromotionCoupons != null && alliancePromotionCoupons.data != null)
                {
                    foreach (var alliancePromotionCoupon in alliancePromotionCoupons.data)
                    {
                        // This changes the coupon object held in the response, so the returned DTO
                        // carries the area it was fetched for.
                        alliancePromotionCoupon.areaId = areaId; //记录地区
                        // 商户联盟优惠券SN生成
                        GenerateAllianceCodeResponseModel generateAllianceCoupon = GenerateCouponCodeByAreaId(new GenerateAllianceCodeByAreaIdRequestModel
                        {
                            areaId = areaId,
                            commissionUid = alliancePromotionCoupon.commissionUid,
                            codeNum = 10
                        });
                        // As in the non-area variant, coupons without generated codes are left
                        // out.
                        if (generateAllianceCoupon != null && generateAllianceCoupon.data != null)
                        {
                            result.Add(new AlliancePromotionCouponDto
                            {
                                AlliancePromotionCoupon = alliancePromotionCoupon,
                                GenerateAllianceCode = generateAllianceCoupon.data,
                            });
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 是否存在已领取的商户联盟任务
        /// </summary>
        public bool HasCommisionDistributedInfo()
        {
            // Sends its own distributed-info request on every call.
            var commisionDistributedInfo = QueryCommisionDistributedInfo();
            // True only when the first distributed-info entry has a non-empty loadCouponDetailUrl
            // and at least one commission. A failed request gives false.
            return commisionDistributedInfo != null
                && !string.IsNullOrEmpty(commisionDistributedInfo.loadCouponDetailUrl)
                && commisionDistributedInfo.commissions != null
                && commisionDistributedInfo.commissions.Count > 0;
        }

        /// <summary>
        /// 获取商户联盟已领取商户联盟的地区列表
        /// </summary>
        public List<int> GetCommisionAreaList()
        {
            // Stays empty when the query fails or returns no commissions.
            var areaList = new List<int>();

            var commisionDistributedInfo = QueryCommisionDistributedInfo();
            if (commisionDistributedInfo != null && commisionDistributedInfo.commissions != null && commisionDistributedInfo.commissions.Count > 0)
            {
                foreach (var commision in commisionDistributedInfo.commissions)
                {
                    // Keeps each area once, in first-seen order: commissions in areas 3, 5, 3 give
                    // [3, 5].
                    if (!areaList.Contains(commision.areaId))
                    {
                        areaList.Add(commision.areaId);   // 地区
                    }
                }
            }

            return areaList;
        }
    }
}
