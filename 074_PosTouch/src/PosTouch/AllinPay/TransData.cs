/*
 * Lays out a transaction record for native calls: eleven fixed-length char arrays marshalled
 * inline, in declaration order, with no padding between them.
 */
using System.Runtime.InteropServices;

namespace PosTouch.AllinPay
{
    /// <summary>
    /// Pack = 1 and the default Ansi charset give one byte per char, so the record is
    /// 3+3+16+16+13+21+21+7+13+5+7 = 125 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TransData
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] chnNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public char[] transType;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] counterNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] operatorNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public char[] amt;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
        public char[] seqNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
        public char[] originalNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public char[] voucherNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public char[] originalAmt;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public char[] originalDate;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public char[] preNo;
    }
}
