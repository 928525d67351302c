/*
 * Holds the integer error codes the domain uses and the envelope types that carry API results.
 * ErrorCode is a flat set of constants grouped by numeric range. ApiResult stores a status, one
 * message reachable under three property names and one code reachable under two. Its Error_Code
 * setter sets both the numeric code and the status. ApiResult<TResult> adds a payload reachable
 * under two names, plus factory methods that fill in status and message. ApiReultForH5 and
 * JavaPager are standalone shapes that share nothing with ApiResult.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 错误码
    /// </summary>
    public class ErrorCode
    {
        #region 状态码
        /// <summary>
        /// These are const fields, so callers compile the values into their own code, and changing
        /// a number means rebuilding every project that uses it. Codes are grouped by range: 1000s
        /// account and login, 2000s customer, 3000s coupon, 4000s shop, 5000s product, 9000s
        /// request handling. REQUEST_AUTH_FAIL (1032) and REQUEST_TIMEOUT (-999) are declared at
        /// the end, outside those regions.
        /// </summary>
        public const int SG_UNKNOW_ERROR = 0;

        // 1000-1999 账户身份相关错误码
        /// <summary>
        /// 账户不存在
        /// </summary>
        public const int CASHIER_NOT_EXISTS = 1001;

        /// <summary>
        /// 账户密码错误
        /// </summary>
        public const int CASHIER_PASSWORD_ERROR = 1002;

        /// <summary>
        /// 账户不允许登录
        /// </summary>
        public const int CASHIER_FORBIDDEN_ERROR = 1003;

        /// <summary>
        /// 账户快速登录未开启
        /// </summary>
        public const int DISABLE_CASHIER_QUICK_LOGIN = 1004;

        /// <summary>
        /// 账户或密码错误
        /// </summary>
        public const int USER_ACCOUNT_PASSOWRD_ERROR = 1011;

        /// <summary>
        /// 账户或密码为空
        /// </summary>
        public const int USER_ACCOUNT_OR_PASSOWRD_EMPTY = 1012;

        /// <summary>
        /// 用户不存在
        /// </summary>
        public const int MSG_USER_USER_NOT_EXISTED = 1013;
        /// <summary>
        /// 手机号已被注册过
        /// </summary>
        public const int MSG_USER_ACCOUNT_EXISTED = 1014;
        /// <summary>
        /// 手机号为空
        /// </summary>
        public const int MSG_USER_ACCOUNT_NULL = 1015;
        /// <summary>
        /// 手机号长度过短
        /// </summary>
        public const int MSG_USER_ACCOUNT_TOO_SHORT = 1016;
        /// <summary>
        /// 手机号长度过长
        /// </summary>
        public const int MSG_USER_ACCOUNT_TOO_LONG = 1017;
        /// <summary>
        /// 手机号含有非法字符
        /// </summary>
        public const int MSG_USER_ACCOUNT_ILLEGAL_CHARACTER = 1018;

        /// <summary>
        /// 密码错误
        /// </summary>
        public const int MSG_USER_PASSWORD_WRONG = 1021;
        /// <summary>
        /// 密码为空
        /// </summary>
        public const int MSG_USER_PASSWORD_NULL = 1022;
        /// <summary>
        /// 密码过短
        /// </summary>
        public const int MSG_USER_PASSWORD_TOO_SHORT = 1023;
        /// <summary>
        /// 密码过长
        /// </summary>
        public const int MSG_USER_PASSWORD_TOO_LONG = 1024;
        /// <summary>
        /// 密码含有非法字符
        /// </summary>
        public const int MSG_USER_PASSWORD_ILLEGAL_CHARACTER = 1025;

        /// <summary>
        /// 刷新令牌无效
        /// </summary>
        public const int USER_LOGIN_REFRESH_TOKEN_EXPIRED = 1027;

        /// <summary>
        /// 授权令牌无效
        /// </summary>
        public const int USER_LOGIN_ACCESS_TOKEN_EXPIRED = 1028;
        
        //硬件ID
        public const int USER_LOGIN_DEVICENUMBER_EMPTY = 1029;
        //时间戳
        public const int USER_LOGIN_TIMESTAMP_EMPTY = 1030;
        //签名
        public const int USER_LOGIN_SIGNATURE_EMPTY = 1031;

        //签名验证失败
        public const int USER_LOGIN_SIGNATURE_CHECK_ERROR = 1033;
        //应用普通ID不存在
        public const int USER_APP_ID_NOT_EXISTS = 1034;
        

        /// <summary>
        /// 用户邮箱为空
        /// </summary>
        public const int MSG_USER_EMAIL_NULL = 1091;
        /// <summary>
        /// 邮箱格式错误
        /// </summary>
        public const int MSG_USER_EMAIL_FORMAT_WRONG = 1092;
        /// <summary>
        /// 邮箱已被注册过
        /// </summary>
        public const int MSG_USER_EMAIL_EXISTED = 1093;

        /// <summary>
        /// 手机号为空
        /// </summary>
        public const int MSG_USER_TEL_NULL = 1094;
        /// <summary>
        /// 公司名称/店铺名称为空
        /// </summary>
        public const int MSG_USER_COMPANY_NULL = 1095;
        /// <summary>
        /// 地址为空
        /// </summary>
        public const int MSG_USER_ADDRESS_NULL = 1096;
        /// <summary>
        /// 行业不存在
        /// </summary>
        public const int MSG_USER_ADDRESS_FORMAT_WRONG = 1097;
        /// <summary>
        /// 注册失败
        /// </summary>
        public const int MSG_USER_SING_UP_ERROR = 1098;
        #endregion

        #region 会员相关
        /// <summary>
        /// 次数不足，不能进行会员通次操作
        /// </summary>
        public const int CUSTOMER_PASS_PRODUCT_TIMES_NOT_ENOUGH = 2001;
        /// <summary>
        /// 通次商品不存在
        /// </summary>
        public const int CUSTOMER_PASS_PRODUCT_NOT_EXISTS = 2002;
        /// <summary>
        /// 通次商品不存在
        /// </summary>
        public const int CUSTOMER_PASS_PRODUCT_ERROR = 2003;
        /// <summary>
        /// 会员添加失败
        /// </summary>
        public const int CUSTOMER_ADD_ERROR = 2011;
        /// <summary>
        /// 手机号已经存在，不允许重复添加会员
        /// </summary>
        public const int CUSTOMER_ADD_ALREADY_EXISTS_ERROR = 2012;
        /// <summary>
        /// 会员更新失败
        /// </summary>
        public const int CUSTOMER_UPDATE_ERROR = 2013;
        /// <summary>
        /// 身份证卡号已存在
        /// </summary>
        public const int IC_CARD_ID_NUMBER_EXISTS = 2014;
        /// <summary>
        /// 会员不存在
        /// </summary>
        public const int CUSTOMER_NOT_EXISTS = 2015;
        /// <summary>
        /// 没有权限更新会员
        /// </summary>
        public const int NOT_PERMISSION_UPDATE_CUSTOMER = 2016;
        /// <summary>
        /// 会员添加失败，手机号重复
        /// </summary>
        public const int CUSTOMER_ADD_ALREADY_EXISTS_PHONE_ERROR = 2017;
        /// <summary>
        /// 会员赠送卡错误
        /// </summary>
        public const int CUSTOMER_ADD_REWARD_ERROR = 2018;
        /// <summary>
        /// 会员类型不存在
        /// </summary>
        public const int CUSTOMER_CATEGORY_NOT_EXISTS = 2019;
        /// <summary>
        /// 会员类型不是支持付费升级的类型
        /// </summary>
        public const int CUSTOMER_CATEGORY_NOT_OPEN_PAY_UPGRADE = 2020;
        /// <summary>
        /// 会员类型付费升级失败
        /// </summary>
        public const int CUSTOMER_CATEGORY_PAY_UPGRADE_FAIL = 2021;

        /// <summary>
        /// 赠飞卡销售记录不存在
        /// </summary>
        public const int GIFT_PACKAGE_SELL_INFO_NOT_EXISTS = 2101;
        /// <summary>
        /// 赠飞卡销售记录已退单
        /// </summary>
        public const int GIFT_PACKAGE_SELL_INFO_HAS_REFUNDED = 2102;
        /// <summary>
        /// 积分兑换服规则已失效
        /// </summary>
        public const int CUSTOMER_POINT_EXCHANGE_RULE_LOSE_EFFICACY = 2201;
        #endregion

        #region 优惠
        /// <summary>
        /// 优惠券不存在
        /// </summary>
        public const int PROMOTION_COUPON_NOT_EXISTS = 3001;
        /// <summary>
        /// 优惠券
        /// </summary>
        public const int PROMOTION_COUPON_NOT_ENABLE = 3002;
        /// <summary>
        /// 优惠券已领取完
        /// </summary>
        public const int PROMOTION_COUPON_CODE_NOT_ENOUGH = 3003;
        /// <summary>
        /// 优惠券串码已经被领取过
        /// </summary>
        public const int PROMOTION_COUPON_CODE_ALREADY_EXISTS = 3004;
        /// <summary>
        /// 优惠券过期
        /// </summary>
        public const int PROMOTION_COUPON_EXPIRED = 3005;
        /// <summary>
        /// 优惠券还没到开始时间
        /// </summary>
        public const int PROMOTION_COUPON_NOT_START = 3006;
        #endregion

        #region 店铺相关的
        /// <summary>
        /// 店铺没有激活
        /// </summary>
        public const int MYSHOP_NEED_TO_ACTIVE = 4001;
        /// <summary>
        /// 店铺需要续费
        /// </summary>
        public const int MYSHOP_NEED_TO_RENEW = 4002;


        #endregion

        #region 商品相关
        /// <summary>
        /// 商品不存在
        /// </summary>
        public const int PRODUCT_NOT_EXISTS = 5001;
        /// <summary>
        /// 商品库存不足
        /// </summary>
        public const int PRODUCT_STOCK_NOT_ENOUGH = 5002;
        /// <summary>
        /// 商品已下架
        /// </summary>
        public const int PRODUCT_DISABLE = 5003;
        /// <summary>
        /// 商品已存在
        /// </summary>
        public const int PRODUCT_EXISTS = 5004;

        /**********************拆箱相关 start*****************************/
        /// <summary>
        /// 整箱商品不存在
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_NOT_EXISTS = 5011;
        /// <summary>
        /// 单品商品不存在
        /// </summary>
        public const int PRODUCT_UNPACK_CASEITEMPRODUCT_NOT_EXISTS = 5012;
        /// <summary>
        /// 整箱商品库存不足
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_STOCK_NOT_ENOUGH = 5013;
        /// <summary>
        /// 拆箱规则不存在
        /// </summary>
        public const int PRODUCT_UNPACK_RULE_NOT_EXISTS = 5014;
        /// <summary>
        /// 整箱商品已下架
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_DISABLE = 5015;
        /// <summary>
        /// 单品商品已下架
        /// </summary>
        public const int PRODUCT_UNPACK_CASEITEMPRODUCT_DISABLE = 5016;

        /**********************拆箱相关 end *****************************/

        /// <summary>
        /// 商品类型不存在
        /// </summary>
        public const int PRODUCT_CATEGORY_NOT_EXISTS = 5017;
        #endregion

        #region HTTP请求的时候常用的状态码


        /// <summary>
        /// 客户端版本太旧，需要更新版本
        /// </summary>
        public const int CLIENT_VERSIONZ_OUT_OF_DATE = 9004;
        /// <summary>
        /// 客户端必须绑定硬件后，才能第一次使用系统
        /// </summary>
        public const int CLIENT_NEED_DO_BIND_DEVICE = 9005;
        /// <summary>
        /// 硬件认证失败，不能使用系统
        /// </summary>
        public const int CLIENT_MECHINE_ERROR = 9006;

        /// <summary>
        /// APPKEY不OK
        /// </summary>
        public const int MSG_REQUEST_APIKEY_ERROR = 9007;

        /// <summary>
        /// 重复提交了
        /// </summary>
        public const int MSG_REPEAT_SUBMIT = 9009;



        /// <summary>
        /// 请求正在执行了
        /// </summary>
        public const int REQUEST_PROCESSING = 9010;
        #endregion


        /// <summary>
        /// HTTP 认证失败
        /// </summary>
        public const int REQUEST_AUTH_FAIL = 1032;
        /// <summary>
        /// 请求超时，代表暂无网络或者网络连接不稳定
        /// </summary>
        public const int REQUEST_TIMEOUT = -999;
    }

    /// <summary>
    /// Binary serialization stores fields rather than properties, so what is saved is the single
    /// errorMsg, aiErrorCode and the auto-property backing fields, not each alias.
    /// </summary>
    [Serializable]
    public class ApiResult
    {
        /// <summary>
        /// The one store behind Msg, Message and ErrorMsg: writing any of the three changes what
        /// all of them return.
        /// </summary>
        private string errorMsg;
        /// <summary>
        /// Can be set directly, or set as a side effect whenever Error_Code receives a non-null
        /// value.
        /// </summary>
        public ResponseStatus Status { get; set; }


        /// <summary>
        /// An alias of errorMsg, equal to Message and ErrorMsg.
        /// </summary>
        public string Msg
        {
            get
            {
                return errorMsg;
            }

            set
            {
                errorMsg = value;
            }
        }


        public string Message
        {
            get
            {
                return errorMsg;
            }

            set
            {
                errorMsg = value;
            }
        }

        /// <summary>
        /// A third alias of the same errorMsg field.
        /// </summary>
        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }

            set
            {
                errorMsg = value;
            }
        }

        /// <summary>
        /// Extra message lines that GetMessage appends after Message, separated by semicolons.
        /// </summary>
        public string[] Messages { get; set; }


        /// <summary>
        /// 为了兼容旧代码的写法
        /// </summary>
        public int? ErrorCode { get; set; }

        /// <summary>
        /// 请求被取消了 
        /// </summary>
        public bool RequestCanceled { get; set; }


        // 下面为了兼容 服务器以前的写法的命名
        public int? Code
        {
            // Code has no storage of its own and reads and writes ErrorCode.
            get
            {
                return ErrorCode;
            }

            set
            {
                ErrorCode = value;
            }
        }

        /// <summary>
        /// Written only by the Error_Code setter. Setting Code or ErrorCode directly does not
        /// update it, so Error_Code can then disagree with them.
        /// </summary>
        private AIErrorCode? aiErrorCode;
        public AIErrorCode? Error_Code
        {
            get
            {
                return aiErrorCode;
            }

            set
            {
                // Assigning null is ignored, so the previous ErrorCode, aiErrorCode and Status
                // stay as they were.
                if (value.HasValue)
                {
                    // The enum is stored in ErrorCode as its underlying int, so Code reads the
                    // same number.
                    ErrorCode = (int)value.Value;
                    aiErrorCode = value;
                    // Status is derived here: only AIErrorCode.Success gives
                    // ResponseStatus.Success, and every other non-null value gives
                    // ResponseStatus.Error.
                    Status = value == AIErrorCode.Success ? ResponseStatus.Success : ResponseStatus.Error;
                }
            }
        }

        // 服务端通过request请求头返回当前系统时间
        public DateTime? serverTime { get; set; }

        /// <summary>
        /// HTTP返回的状态码
        /// </summary>
        public System.Net.WebExceptionStatus? WebExceptionStatus { get; set; }
        /// <summary>
        /// Builds one text from Message and Messages. For example, Message "a" with Messages
        /// ["b","c"] gives "a;b;c", and Message "a" with Messages null gives "a;", which is trimmed
        /// to "a". If both are empty the result is "".
        /// </summary>
        public string GetMessage()
        {
            var sb = new StringBuilder();
            // Empty and null messages are skipped, so no leading separator appears.
            if (!string.IsNullOrEmpty(Message))
            {
                sb.Append(Message);
                // The separator is always added after Message. The TrimEnd below removes it when
                // nothing follows.
                sb.Append(";");
            }
            if (Messages != null && Messages.Length > 0)
            {
                // Entries are joined as they are. Null or empty entries still produce adjacent
                // semicolons in the middle.
                sb.Append(string.Join(";", Messages));
            }
            // TrimEnd removes every trailing semicolon, including any that the message text itself
            // ended with.
            return sb.ToString().TrimEnd(';');
        }

    }

    /// <summary>
    /// Adds a typed payload. The status, message and code behavior all come from the base class.
    /// </summary>
    [Serializable]
    public class ApiResult<TResult> : ApiResult
    {
        /// <summary>
        /// The one store behind Result and Data, so either name reads and writes the same payload.
        /// </summary>
        private TResult data;
        public TResult Result
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }
        public TResult Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
            }
        }

        /// <summary>
        /// ErrorCode is left null, and msg defaults to null, so GetMessage returns "" unless a
        /// message is passed in.
        /// </summary>
        public static ApiResult<TResult> Success(TResult result, string msg = null)
        {
            return new ApiResult<TResult>
            {
                Message = msg,
                Status = ResponseStatus.Success,
                Data = result
            };
        }
        /// <summary>
        /// Data stays at default(TResult), for example null for reference types, and ErrorCode
        /// stays null.
        /// </summary>
        public static ApiResult<TResult> Error(string msg)
        {
            return new ApiResult<TResult>
            {
                Message = msg,
                Status = ResponseStatus.Error
            };
        }
        /// <summary>
        /// Sets only status and message. The payload stays at its default, whichever status is
        /// passed in.
        /// </summary>
        public static ApiResult<TResult> CreateApiResult(ResponseStatus status, string msg)
        {
            return new ApiResult<TResult>
            {
                Message = msg,
                Status = status
            };
        }
    }

    /// <summary>
    /// 使用H5时候的返回格式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ApiReultForH5<T>
    {
        /// <summary>
        /// Does not derive from ApiResult, so it has none of the message or code aliases and no
        /// GetMessage.
        /// </summary>
        public ResponseStatus Status { get; set; }
        public string Message { get; set; }
        public T Result { get; set; }
    }

    /// <summary>
    /// A page of results. Its lowercase property names are used exactly as declared.
    /// </summary>
    public class JavaPager<TResultItem>
    {
        /// <summary>
        /// Nothing in this class checks the page number or page size against the items in result.
        /// </summary>
        public int currPage { get; set; }
        public int pageSize { get; set; }
        public IEnumerable<TResultItem> result { get; set; }
        /// <summary>
        /// Set independently of result. Nothing here ties it to the number of items in the current
        /// page.
        /// </summary>
        public int totalSize { get; set; }
    }
}
