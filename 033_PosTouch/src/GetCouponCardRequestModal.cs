/*
 * Request and response shapes for the coupon code, coupon-by-code, recharge log and refund check
 * calls, plus a holder for pending web orders. Request models are filled from an Owner's
 * credentials and turned into text through JsonHelper.ToJson. Each response model extends
 * NewJsonResult and adds a typed data member for its payload, which is a list in some and a single
 * object in others. None of the classes hold logic beyond property storage and the ToString
 * overrides.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch
{
    /// <summary>
    /// 获取消费码请求接口(SDK消费码服务)
    /// </summary>
    [System.Serializable]
    internal class QueryCustomerCouponCodeRequestModel : BaseApiModel
    {

        /// <summary>
        /// 空构造方法
        /// </summary>
        public QueryCustomerCouponCodeRequestModel()
        {

        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public QueryCustomerCouponCodeRequestModel(Owner user)
        {
            // account and password are not declared in this class, so they are BaseApiModel
            // members; a null Owner makes this line throw.
            account = user.Account;
            password = user.Password;
        }
        /// <summary>
        /// Customer whose coupon codes are requested; it stays 0 until set, because the Owner
        /// constructor does not assign it.
        /// </summary>
        public long customerUid { set; get; }

        public override string ToString()
        {
            // The text form comes from JsonHelper.ToJson given this instance and a null second
            // argument, so the inherited credentials sit on the same object that the helper
            // receives.
            return JsonHelper.ToJson(this, null);
        }
    }

    [System.Serializable]
    internal class QueryCustomerCouponCodeResponeModel : NewJsonResult
    {
        /// <summary>
        /// 返回消费码列表
        /// </summary>
        public System.Collections.Generic.List<CouponCode> data
        {
            set;
            get;
        }
    }

    /// <summary>
    /// 根据消费码查询卡券信息请求接口(SDK 卡券服务)
    /// </summary>
    [System.Serializable]
    internal class QueryCustomerCouponByCodeRequestModel
    {
        /// <summary>
        /// 空构造方法
        /// </summary>
        public QueryCustomerCouponByCodeRequestModel()
        {

        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public QueryCustomerCouponByCodeRequestModel(Owner user)
        {
            // Unlike the coupon code request, this model does not derive from BaseApiModel and
            // copies only the account; code stays null until assigned.
            account = user.Account;
        }

        /// <summary>
        /// 门店Account
        /// </summary>
        public string account { set; get; }
        /// <summary>
        /// 卡券号
        /// </summary>
        public string code { set; get; }

        public override string ToString()
        {
            return JsonHelper.ToJson(this, null);
        }
    }

    [System.Serializable]
    internal class QueryCustomerCouponByCodeResponeModel : NewJsonResult
    {
        /// <summary>
        /// 返回卡券信息列表
        /// </summary>
        public QueryCustomerCouponByCodeData data
        {
            set;
            get;
        }
    }

    /// <summary>
    /// Payload of the coupon-by-code response, a single record rather than a list as in the coupon
    /// code response above.
    /// </summary>
    [System.Serializable]
    internal class QueryCustomerCouponByCodeData
    {
        public long id { get; set; }
        public long createdByCustomerUid { get; set; }
        public string code { get; set; }
        /// <summary>
        /// state is kept as the raw integer received; no mapping to meaning is done here.
        /// </summary>
        public int state { get; set; }
    }


    /// <summary>
    /// 根据会员Uid查询充值记录请求接口
    /// </summary>
    [System.Serializable]
    internal class QueryCustomerRechargeLogResponeModel : NewJsonResult
    {
        /// <summary>
        /// 返回充值记录列表
        /// </summary>
        public System.Collections.Generic.List<RechargeLog> data
        {
            set;
            get;
        }
    }

    /// <summary>
    /// 根据会员Uid查询充值记录详情请求接口
    /// </summary>
    [System.Serializable]
    internal class QueryRechargeLogDetailsResponeModel : NewJsonResult
    {
        /// <summary>
        /// 返回充值记录列表
        /// </summary>
        public RechargeDetailsData data
        {
            // A single details object, whereas QueryCustomerRechargeLogDetailsResponeModel below
            // carries a list of RechargeDetails.
            set;
            get;
        }
    }

    /// <summary>
    /// 根据会员Uid查询充值记录详情请求接口
    /// </summary>
    [System.Serializable]
    internal class QueryCustomerRechargeLogDetailsResponeModel : NewJsonResult
    {
        /// <summary>
        /// 返回充值记录列表
        /// </summary>
        public System.Collections.Generic.List<RechargeDetails> data
        {
            set;
            get;
        }
    }

    /// <summary>
    /// 根据交易uid查询交易信息详情
    /// </summary>
    [System.Serializable]
    internal class QueryRechargeResultDetailDtoResponeModel : NewJsonResult
    {
        /// <summary>
        /// 返回交易信息详情明细列表
        /// </summary>
        public RechargeDetails data
        {
            // Holds one RechargeDetails, the same element type the log details response returns as
            // a list.
            set;
            get;
        }
    }


    /// <summary>
    /// 充值记录退款校验
    /// TransactionResultRefundNotifyVo
    /// </summary>
    [System.Serializable]
    internal class RechargeRefundValidateResponeModel : NewJsonResult
    {
        /// <summary>
        /// 返回充值记录列表
        /// </summary>
        public RechargeRefundValidateResponeData data
        {
            // When canBeRefund is false, the reasons arrive as an array of messages rather than
            // one string.
            set;
            get;
        }
    }


    /// <summary>
    /// 充值记录退款校验
    /// TransactionResultRefundNotifyVo
    /// </summary>
    [System.Serializable]
    internal class RechargeRefundValidateResponeData
    {
        /// <summary>
        /// 能否退款
        /// </summary>
        public bool canBeRefund { set; get; }
        /// <summary>
        /// 不能退款的错误原因
        /// </summary>
        public string[] validateErrorMsgs { set; get; }
    }


    /// <summary>
    /// 待处理外卖信息
    /// </summary>
    [System.Serializable]
    internal class NewPendingWebOrder
    {
        /// <summary>
        /// The backing field has no initializer, so reading orders before any assignment yields
        /// null.
        /// </summary>
        private System.Collections.Generic.List<SocketOrder> _orders;
        public System.Collections.Generic.List<SocketOrder> orders
        {
            get
            {
                return _orders;
            }
            set
            {
                _orders = value;
            }
        }
    }
}
