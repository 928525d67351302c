namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Result codes the back office returns to this client, as int constants grouped by leading
    /// digit: 1xxx login and authorisation, 2xxx member and redemption, 3xxx promotion coupons,
    /// 5xxx case unpacking, 9xxx client, device and request state. Values are compared as received,
    /// so changing one breaks matching against the server. Being const, each value is copied into
    /// any assembly that uses it at build time, so a changed value only takes effect there after
    /// that assembly is rebuilt. REQUEST_AUTH_FAIL sits in the 1xxx range although it is declared
    /// last, and codes within a range are not contiguous, so check the full list before adding a
    /// new value to avoid a duplicate.
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// 商户不存在
        /// </summary>
        public const int CASHIER_NOT_EXISTS = 1001;

        /// <summary>
        /// 商户密码错误
        /// </summary>
        public const int CASHIER_PASSWORD_ERROR = 1002;

        /// <summary>
        /// 会员密码错误
        /// </summary>
        public const int MSG_USER_PASSWORD_WRONG = 1021;

        /// <summary>
        /// 顾客兑换次数不足
        /// </summary>
        public const int CUSTOMER_PASS_PRODUCT_TIMES_NOT_ENOUGH = 2001;

        /// <summary>
        /// 顾客兑换次数不存在
        /// </summary>
        public const int CUSTOMER_PASS_PRODUCT_NOT_EXISTS = 2002;

        /// <summary>
        /// 会员手机号已存在
        /// </summary>
        public const int CUSTOMER_ADD_ALREADY_EXISTS_PHONE_ERROR = 2017;

        /// <summary>
        /// 促销码不存在
        /// </summary>
        public const int PROMOTION_COUPON_NOT_EXISTS = 3001;

        /// <summary>
        /// 促销码停用
        /// </summary>
        public const int PROMOTION_COUPON_NOT_ENABLE = 3002;

        /// <summary>
        /// 促销码库存不足
        /// </summary>
        public const int PROMOTION_COUPON_CODE_NOT_ENOUGH = 3003;

        /// <summary>
        /// 促销码已存在
        /// </summary>
        public const int PROMOTION_COUPON_CODE_ALREADY_EXISTS = 3004;

        /// <summary>
        /// 当前版本过期
        /// </summary>
        public const int CLIENT_VERSIONZ_OUT_OF_DATE = 9004;

        /// <summary>
        /// 设备ID无效
        /// </summary>
        public const int CLIENT_NEED_DO_BIND_DEVICE = 9005;

        /// <summary>
        /// 没有找到对应机器
        /// </summary>
        public const int CLIENT_MECHINE_ERROR = 9006;

        /// <summary>
        /// 箱套装对应商品不存在
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_NOT_EXISTS = 5011;

        /// <summary>
        /// 拆箱套装子类商品不存在
        /// </summary>
        public const int PRODUCT_UNPACK_CASEITEMPRODUCT_NOT_EXISTS = 5012;

        /// <summary>
        /// 箱套装商品库存不足
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_STOCK_NOT_ENOUGH = 5013;

        /// <summary>
        /// 没有拆箱规则
        /// </summary>
        public const int PRODUCT_UNPACK_RULE_NOT_EXISTS = 5014;

        /// <summary>
        /// 箱套装商品无效
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_DISABLE = 5015;

        /// <summary>
        /// 箱套装子类商品无效
        /// </summary>
        public const int PRODUCT_UNPACK_CASEITEMPRODUCT_DISABLE = 5016;

        /// <summary>
        /// 重复提交
        /// </summary>
        public const int MSG_REPEAT_SUBMIT = 9009;

        /// <summary>
        /// 请求正在处理中
        /// </summary>
        public const int REQUEST_PROCESSING = 9010;

        /// <summary>
        /// 请求授权失败
        /// </summary>
        public const int REQUEST_AUTH_FAIL = 1032;
    }
}
