using PeltaLin.Infrastructure.Data;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查券、用券、撤券请求参数基类
    /// </summary>
    [Serializable]
    public class ThirdCouponRequestModel : BaseApiModel
    {
        /// <summary>
        /// 券码
        /// </summary>
        public string code { get; set; }
    }

    /// <summary>
    /// 券类型查询响应
    /// </summary>
    public class ThirdCouponTypeResponse
    {
        /// <summary>
        /// 券源类型 : 1 抖音券 3 美团券
        /// </summary>
        public int? sourceType { get; set; }

        /// <summary>
        /// 是否支持批量模式 ： true 支持 false 不支持
        /// </summary>
        public bool isMulti { get; set; }
    }

    /// <summary>
    /// 第三方优惠券查询请求参数
    /// </summary>
    [Serializable]
    public class ThirdCouponFindRequestModel:ThirdCouponRequestModel
    {
        /// <summary>
        /// 券作为 type：0:团购(代金券) 1:代金券，原sourceType  团购（用券）(1 相当于原type:0,  ，2相当于原type：1)
        /// </summary>
        public int? type { get; set; }

        /// <summary>
        /// 券类型:1代金券 2团购
        /// </summary>
        public int? sourceType { get; set; }
    }

    /// <summary>
    /// 第三方优惠券查询响应
    /// </summary>
    [Serializable]
    public class ThirdCouponFindResponseModel : ApiResult
    {
        /// <summary>
        /// 兼容旧的响应结构
        /// </summary>
        public List<string> result { get; set; }

        /// <summary>
        /// 券码
        /// </summary>
        public List<ThirdCouponDetail> couponDetails { get; set; }

        /// <summary>
        /// 券码明细
        /// </summary>
        public class ThirdCouponDetail
        {
            /// <summary>
            /// 券码
            /// </summary>
            public string code { get; set; }

            /// <summary>
            /// 团购实付金额
            /// </summary>
            public decimal? payAmount { get; set; }

            /// <summary>
            /// 平台券优惠金额
            /// </summary>
            public decimal? platformAmount { get; set; }
        }
    }

    /// <summary>
    /// 第三方优惠券使用请求参数
    /// </summary>
    [Serializable]
    public class ThirdCouponUseRequestModel : ThirdCouponRequestModel
    {
        /// <summary>
        /// 券码集合
        /// </summary>
        public List<string> codes { get; set; }

        /// <summary>
        /// 券作为 type：0:团购(代金券) 1:代金券，原sourceType  团购（用券）(1 相当于原type:0,  ，2相当于原type：1)
        /// </summary>
        public int? type { get; set; }

        /// <summary>
        /// 券类型:1代金券 2团购
        /// </summary>
        public int? sourceType { get; set; }

        /// <summary>
        /// 核销核销数
        /// </summary>
        public int consumeNum { get; set; }

        /// <summary>
        /// 请求标识（重试时不变，服务端据此去重）
        /// </summary>
        public string RequestId { get; set; }
    }

    /// <summary>
    /// 第三方优惠券使用响应
    /// </summary>
    [Serializable]
    public class ThirdCouponUseResponseModel : ApiResult
    {
        /// <summary>
        /// 兼容旧的响应结构
        /// </summary>
        public List<string> data { get; set; }

        /// <summary>
        /// 第三方券明细
        /// </summary>
        public List<ThirdCouponInfo> thirdCouponInfoList { get; set; }

        /// <summary>
        /// 抖音券信息
        /// </summary>
        public class ThirdCouponInfo
        {
            /// <summary>
            /// 原始抖音核销码
            /// </summary>
            public string originalCouponNo { get; set; }

            /// <summary>
            /// 核销原始码
            /// </summary>
            public string code { get; set; }
        }
    }

    /// <summary>
    /// 第三方优惠券撤销请求参数
    /// </summary>
    [Serializable]
    public class ThirdCouponCancelRequestModel : ThirdCouponRequestModel
    {
        /// <summary>
        /// 券作为 type：0:团购(代金券) 1:代金券，原sourceType  团购（用券）(1 相当于原type:0,  ，2相当于原type：1)
        /// </summary>
        public int? type { get; set; }

        /// <summary>
        /// 核销核销数
        /// </summary>
        public int consumeNum { get; set; }

        /// <summary>
        /// 抖音券源类型 (抖音券源类型：团购（用券）, 1 相当于原type:0,  ，2相当于原type：1
        /// </summary>
        public int? sourceType { get; set; }
    }


    /// <summary>
    /// 第三方券
    /// </summary>
    [Serializable]
    public class ThirdPartCoupon
    {
        /// <summary>
        /// The coupon code, how many are used and the coupon type. They are plain values with no
        /// checks here.
        /// </summary>
        public string Code { get; set; }

        public int Quantity { get; set; }

        public int CouponType { get; set; }
    }

    /// <summary>
    /// 通用使用第三方券请求
    /// </summary>
    [Serializable]
    public class CommonUseCouponRequestModel : BaseApiModel
    {
        /// <summary>
        /// 订单交易标识
        /// </summary>
        public long useUid { get; set; }

        /// <summary>
        /// 券源码集合
        /// </summary>
        public List<string> codeSet { get; set; }
    }

    /// <summary>
    /// 通用使用第三方券响应
    /// </summary>
    [Serializable]
    public class CommonUseCouponResponseModel
    {
        /// <summary>
        /// 使用的结果集
        /// </summary>
        public List<CommonUseCouponDetail> useResultList { get; set; }
    }

    /// <summary>
    /// 通用使用第三方券响应结果
    /// </summary>
    [Serializable]
    public class CommonUseCouponDetail
    {
        /// <summary>
        /// 券原始码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 三方渠道券码
        /// </summary>
        public string thirdCouponCode { get; set; }

        /// <summary>
        /// 三方渠道类型：0未定义，1抖音团购，2代金券，3美团团购
        /// </summary>
        public byte channel { get; set; }

        /// <summary>
        /// 分账结算金额，供对账（三方侧腾讯、抖音得返回）
        /// </summary>
        public decimal realIncome { get; set; }
    }

    /// <summary>
    /// 三方券取消使用请求
    /// </summary>
    [Serializable]
    public class CommonCancelCouponRequestModel : BaseApiModel
    {
        /// <summary>
        /// 取消的交易标识
        /// </summary>
        public long cancelUid { get; set; }

        /// <summary>
        /// 券源码集合
        /// </summary>
        public List<string> codeSet { get; set; }

        /// <summary>
        /// 原通用券使用订单使用订单流水,多次使用时供参考
        /// </summary>
        public long? useUid { get; set; }
    }

    /// <summary>
    /// 三方券取消使用响应
    /// </summary>
    [Serializable]
    public class CommonCancelCouponResponseModel
    {
        /// <summary>
        /// 取消使用的结果集
        /// </summary>
        public List<CancelCouponResult> cancelResultList { get; set; }
    }

    /// <summary>
    /// 三方券取消使用的结果模型
    /// </summary>
    [Serializable]
    public class CancelCouponResult
    {
        /// <summary>
        /// 原始唯一key
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 三方卷code
        /// </summary>
        public string obbeVanCode { get; set; }

        /// <summary>
        /// 取消结果（true 成功 false 失败）
        /// </summary>
        public bool cancelSuccess { get; set; }

        /// <summary>
        /// 返回值描述
        /// </summary>
        public string desc { get; set; }
    }
}
