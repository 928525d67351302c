/*
 * Mirrors a native result record for a code-pay transaction, so that it can be marshaled between
 * managed and unmanaged code as a single block.
 */
using System.Runtime.InteropServices;

namespace PosTouch.UnionPay
{
    /// <summary>
    /// With no StructLayout attribute, a C# struct uses sequential layout and ANSI characters by
    /// default. The field order and every SizeConst must therefore match the native record byte for
    /// byte, or every later field is read from the wrong offset.
    /// </summary>
    public struct LKLCodePayTransResult
    {
        /// <summary>
        /// ByValTStr embeds each string as a fixed-size character array whose SizeConst counts the
        /// terminating null, so processCode carries at most 6 characters. A longer value is cut
        /// short when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string processCode;
        /// <summary>
        /// With a SizeConst of 13, amount holds up to 12 characters of text. That is also the limit
        /// for refNo and retAmt.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string amount;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string transNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string oriTransNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string batchNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string refNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 45)]
        public string orderNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 7)]
        public string transTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string transDate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string terminalId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string merchantId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string merchantName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string channel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string tradeOrderNo;
        /// <summary>
        /// qrCode is the largest buffer at 512, holding up to 511 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string qrCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string codeImage;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string expires;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string lklOrderNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)]
        public string retAmt;
    }
}
