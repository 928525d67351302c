namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// 设备支付状态
    /// </summary>
    public enum DevicePayStatus : byte
    {
        /// <summary>
        /// 无效状态
        /// </summary>
        None = 0,

        /// <summary>
        /// 等待反馈
        /// </summary>
        Waiting = 1,

        /// <summary>
        /// 取消
        /// </summary>
        PAY_CANCEL = 5,
        /// <summary>
        /// 系统时间错误
        /// </summary>
        SYS_TIME_ERROR = 106,

        /// <summary>
        /// 错误的二维码
        /// </summary>
        ERROR_QR_CODE = 107,

        /// <summary>
        /// NFC付款方式不支持
        /// </summary>
        PAY_NFC_NOT_SUPPORT = 108,

        /// <summary>
        /// 其他扫码付款方式不支持
        /// </summary>
        PAY_SCAN_CODE_NOT_SUPPORT = 109,

        /// <summary>
        /// NFC未知银行卡
        /// </summary>
        PAY_NFC_CARD_UNKNOWN = 110,

        /// <summary>
        /// 付款方式没有开启
        /// </summary>
        PAY_FUNCTION_OFF = 111,

        /// <summary>
        /// 不支持离线支付
        /// </summary>
        NOT_SUPPORT_OFFLINE_PAY = 112,

        /// <summary>
        /// 二维码解码错误
        /// </summary>
        DECODE_ERROR = 113,

        /// <summary>
        /// 错误未签约
        /// </summary>
        NOT_SIGNED = 114,

        /// <summary>
        /// 不支持NFC卡片类型
        /// </summary>
        NOT_SUPPORT_NFC_CARD = 115,

        /// <summary>
        /// 账户欠费
        /// </summary>
        ARREARS = 116,

        /// <summary>
        /// 非支付时段
        /// </summary>
        NOT_IN_PAY_TIME = 117,

        /// <summary>
        /// NFC卡片未通过风控检测
        /// </summary>
        NOT_PASS_RISK_CHECK = 118,

        /// <summary>
        /// 单笔金额超过离线上限
        /// </summary>
        OVER_MAX_OFFLINE_AMOUNT = 119,

        /// <summary>
        /// NFC离线支付报错
        /// </summary>
        OFFLINE_PAY_ERROR = 120,

        /// <summary>
        /// NFC扫码付款超时
        /// </summary>
        PAY_TIMEOUT = 121,

        /// <summary>
        /// 不支持支付宝支付
        /// </summary>
        NOT_SUPPORT_ALI_PAY = 122,

        /// <summary>
        /// 不支持微信支付
        /// </summary>
        NOT_SUPPORT_WECHAT_PAY = 123,

        /// <summary>
        /// 超过单笔支付最大金额
        /// </summary>
        OVER_ORDER_MAX_AMOUNT = 124,

        /// <summary>
        /// 在线支付错误
        /// </summary>
        ONLINE_PAY_ERROR = 125,

        /// <summary>
        /// 无委托书离线非直连错误
        /// </summary>
        OFF_ONLINE_PAY_NO_ENTRUSTS_ERROR = 126,

        /// <summary>
        /// NFC卡状态异常
        /// </summary>
        NFC_CHECK_STATUS_ERROR = 127,

        /// <summary>
        /// 超NFC日最大支付金额
        /// </summary>
        NFC_PAY_OVER_MAX_DAILY_AMOUNT = 128,

        /// <summary>
        /// 超NFC个人最大支付金额
        /// </summary>
        NFC_PAY_OVER_PERSONAL_MAX_AMOUNT = 129,

        /// <summary>
        /// 超NFC个人最大支付根数
        /// </summary>
        NFC_PAY_OVER_PERSONAL_MAX_NUM = 130,

        /// <summary>
        /// NFC卡异常
        /// </summary>
        NFC_PAY_CARD_ERROR = 131,

        /// <summary>
        /// NFC扫码超时
        /// </summary>
        SCAN_TIMEOUT = 132,

        /// <summary>
        /// NFC扫码错误
        /// </summary>
        SCAN_ERROR = 133,

        /// <summary>
        /// 刷脸未获取授权信息
        /// </summary>
        FACE_PAY_AUTH_INFO_ERROR = 134,

        /// <summary>
        /// 刷脸设备不支持
        /// </summary>
        PAY_FACE_NOT_SUPPORT = 135,

        /// <summary>
        /// 刷脸功能未开启
        /// </summary>
        PAY_FACE_NOT_OPEN = 136,

        /// <summary>
        /// 三方卡校验失败
        /// </summary>
        CARD_VALID_FAIL = 137,
        /// <summary>
        /// 卡不支持早餐到账
        /// </summary>
        CARD_NO_SUPPORT_BREAKFAST = 138,
        /// <summary>
        /// 付款中,设备正在执行付款交易
        /// </summary>
        PAYING = 141,

        /// <summary>
        /// 支付成功
        /// </summary>
        Paid = 142,
    }
}
