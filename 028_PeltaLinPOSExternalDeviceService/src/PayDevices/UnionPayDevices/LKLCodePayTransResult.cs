using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// Layout of a native result record marshalled by value. Each ByValTStr field is a fixed inline
    /// char buffer whose SizeConst includes the terminating null, so a 6-digit processCode needs 7.
    /// Field order and sizes must match the native side exactly, or every later field is read from
    /// the wrong offset. Strings longer than SizeConst minus one are truncated on marshalling.
    /// </summary>
    public struct LKLCodePayTransResult
    {
        /// <summary>
        /// 该域是固定为6个字节的数字表示处理代码
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string processCode; 
        /// <summary>
        /// 交易金额
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string amount; 
        /// <summary>
        ///  交易流水号 第三方流水号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string transNo; 
        /// <summary>
        /// 原交易流水号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string oriTransNo;
        /// <summary>
        /// 交易批次号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string batchNo;
        /// <summary>
        /// 交易参考号 推送给第三方系统的第三方流水号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string refNo;
        /// <summary>
        /// 拉卡拉的订单号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 45)]
        public string orderNo; 
        /// <summary>
        /// 交易时间
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string transTime; 
        /// <summary>
        /// 交易日期
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string transDate; 
        /// <summary>
        /// 终端号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string terminalId; 
        /// <summary>
        /// 商户编号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string merchantId;
        /// <summary>
        /// 商户名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string merchantName; 
        /// <summary>
        /// 支付类型 见字典表
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string channel; 
        /// <summary>
        /// 支付方订单交易号推送给第三方系统的支付方交易订单号
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string tradeOrderNo;
        /// <summary>
        /// 收银台生成的二维码
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string qrCode; 
        /// <summary>
        /// 收银台可直接生成展示的base64形式的二维码图片
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string codeImage; 
        /// <summary>
        /// 订单失效时间
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string expires; 
        /// <summary>
        /// 拉卡拉收银台订单号 供第三方自行保存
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
