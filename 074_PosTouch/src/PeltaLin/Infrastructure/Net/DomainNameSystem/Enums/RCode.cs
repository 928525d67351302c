using System;
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Enums
{
    /// <summary>
    /// RCode flags.
    /// </summary>
    [Flags]
    public enum RCode : ushort
    {
        /// <summary>
        /// 0-没有错误
        /// </summary>
        NoError = 0,
        /// <summary>
        /// 1-回复格式错误
        /// </summary>
        FormatError = 1,
        /// <summary>
        /// 2-服务器失败
        /// </summary>
        ServerFailure = 2,
        /// <summary>
        /// 3-没有名称（如查询的主机不存在）
        /// </summary>
        NameError = 3,
        /// <summary>
        /// 4-没实现
        /// </summary>
        NotImplemented = 4,
        /// <summary>
        /// 5-拒绝
        /// </summary>
        Refused = 5,
        /// <summary>
        /// 6-名字不应该存在
        /// </summary>
        YXDomain = 6,
        /// <summary>
        /// 7-RR不应该存在
        /// </summary>
        YXRRSet = 7,
        /// <summary>
        /// 8-RR不存在
        /// </summary>
        NXRRSet = 8,
        /// <summary>
        /// Values 9 and 10 still fit within RCodeMask 0x000F.
        /// </summary>
        NotAuth = 9,
        NotZone = 10,
        /// <summary>
        /// Values of 16 and above exceed the 4-bit RCodeMask, so the header flags word alone cannot
        /// carry them. The value 16 stands for both names joined here.
        /// </summary>
        BADVERS_BADSIG = 16,
        BADKEY = 17,
        BADTIME = 18,
        BADMODE = 19,
        BADNAME = 20,
        BADALG = 21
    }
}
