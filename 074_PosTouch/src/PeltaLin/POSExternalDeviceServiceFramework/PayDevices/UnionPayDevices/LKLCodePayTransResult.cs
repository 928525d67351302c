using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// A struct defaults to sequential layout, so fields are marshaled in declaration order and
    /// must not be reordered or resized unless the native side changes too. Each ByValTStr field is
    /// a fixed inline buffer whose SizeConst includes the terminating null, so amount (13) holds at
    /// most 12 characters and transDate (9) at most 8. The sizes add up to 1152 characters, which
    /// is 1152 bytes under the default ANSI charset.
    /// </summary>
    public struct LKLCodePayTransResult
    {
        /// <summary>
        /// 交易类型。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string processCode;
        /// <summary>
        /// 交易金额
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string amount;
        /// <summary>
        /// 交易流水
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string transNo;
        /// <summary>
        /// 撤销交易流水
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string oriTransNo;
        /// <summary>
        /// 批次号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string batchNo;
        /// <summary>
        /// 参考号。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string refNo;
        /// <summary>
        /// 订单号(不可重复送,移动支付、聚合支付专用）
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 45)]
        public string orderNo;
        /// <summary>
        /// 交易时间。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string transTime;
        /// <summary>
        /// 交易日期
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string transDate;
        /// <summary>
        /// 终端编号。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string terminalId;
        /// <summary>
        /// 商户编号。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string merchantId;
        /// <summary>
        /// 商户名称。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string merchantName;
        /// <summary>
        /// 渠道商标识
        /// ALIPAY：支付宝
        /// WECHAT：微信
        /// FAST_UPOP：小额快速
        /// UPOP：在线支付
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string channel;
        /// <summary>
        /// 渠道商订单号：支付宝、微信订单号，唯一
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string tradeOrderNo;
        /// <summary>
        /// 二维码主扫支付二维码标识
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string qrCode;
        /// <summary>
        /// 二维码BASE64编码图片
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string codeImage;
        /// <summary>
        /// 二维码过期时间
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string expires;
        /// <summary>
        /// 通联订单号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string lklOrderNo;
        /// <summary>
        /// 退款金额
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string retAmt;

    }

}
