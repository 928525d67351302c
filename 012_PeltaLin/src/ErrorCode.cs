namespace PeltaLin
{
    /// <summary>
    /// Api接口返回的错误码
    /// </summary>
    internal class ErrorCode
    {
        /// <summary>
        /// 收银员不存在
        /// </summary>
        public const int CASHIER_NOT_EXISTS = 1001;
        /// <summary>
        /// 收银员密码不正确
        /// </summary>
        public const int CASHIER_PASSWORD_ERROR = 1002;

        /// <summary>
        /// 商户密码不正确
        /// </summary>
        public const int MSG_USER_PASSWORD_WRONG = 1021;
        /// <summary>
        ///   服务项次不足
        /// </summary>
        public const int CUSTOMER_PASS_PRODUCT_TIMES_NOT_ENOUGH = 2001;
        /// <summary>
        ///   服务项目不存在
        /// </summary>
        public const int CUSTOMER_PASS_PRODUCT_NOT_EXISTS = 2002;
        /// <summary>
        ///  新增的会员手机号数据库中已经存在
        /// </summary>
        public const int CUSTOMER_ADD_ALREADY_EXISTS_PHONE_ERROR = 2017;
        /// <summary>
        /// 券码不存在！
        /// </summary>
        public const int PROMOTION_COUPON_NOT_EXISTS = 3001;
        /// <summary>
        /// 优惠券不可使用！
        /// </summary>
        public const int PROMOTION_COUPON_NOT_ENABLE = 3002;
        /// <summary>
        ///  还剩余0个可用券码。
        /// </summary>
        public const int PROMOTION_COUPON_CODE_NOT_ENOUGH = 3003;
        /// <summary>
        /// 券码已经存在。
        /// </summary>
        public const int PROMOTION_COUPON_CODE_ALREADY_EXISTS = 3004;
        /// <summary>
        /// 您的客户端版本过低，请升级至最新版本使用！
        /// </summary> 
        public const int CLIENT_VERSIONZ_OUT_OF_DATE = 9004;
        /// <summary>
        /// 保存成功，需要执行绑定机器操作。
        /// </summary>
        public const int CLIENT_NEED_DO_BIND_DEVICE = 9005;
        /// <summary>
        ///保存成功，但是绑定机器的操作失败。
        /// </summary>
        public const int CLIENT_MECHINE_ERROR = 9006;
        /// <summary>
        /// 拆零-商品拆零功能无效（拆零商品不存在）
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_NOT_EXISTS = 5011;
        /// <summary>
        /// 拆零-商品拆零功能无效（拆零后商品不存在）
        /// </summary>
        public const int PRODUCT_UNPACK_CASEITEMPRODUCT_NOT_EXISTS = 5012;
        /// <summary>
        /// 拆零-商品拆零功能无效（拆零商品库存不足）
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_STOCK_NOT_ENOUGH = 5013;
        /// <summary>
        /// 拆零-商品拆零功能无效（收银台设置的拆零比例不存在）
        /// </summary>
        public const int PRODUCT_UNPACK_RULE_NOT_EXISTS = 5014;
        /// <summary>
        ///拆零-商品拆零功能无效（拆零商品已停用）
        /// </summary>
        public const int PRODUCT_UNPACK_CASEPRODUCT_DISABLE = 5015;
        /// <summary>
        /// 拆零-商品拆零功能无效（拆零后商品已停用）
        /// </summary>
        public const int PRODUCT_UNPACK_CASEITEMPRODUCT_DISABLE = 5016;
        /// <summary>
        /// 该请求已经提交，请不要重复提交。
        /// </summary>
        public const int MSG_REPEAT_SUBMIT = 9009;
        /// <summary>
        /// 请求正在处理中，请不要重复提交。
        /// </summary>
        public const int REQUEST_PROCESSING = 9010;

        /// <summary>
        /// 请求认证失败
        /// </summary>
        public const int REQUEST_AUTH_FAIL = 1032;
    }
}
