/*
 * Sends one card transaction to a native payment library at a fixed path and turns its reply into
 * a fixed-width record for the caller. Payment builds an ANSI request from terminal, operator, a
 * one-letter transaction code, a 12-digit amount and a reserved blank block. It calls
 * CreditTransABC, cuts the reply at fixed offsets and appends the pieces, re-padded, to the
 * caller's StringBuilder. IsExist checks for the library file once per process; the runtime fails
 * to load the extern if the file is absent.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;


namespace PosTouch.UnionPay
{
    [Serializable]
    internal class GmcABCSoftPosComponent
    {
        private const string componentPath = @"C:\gmc\softpos.dll";

        /// <summary>
        /// Null until the first IsExist read, so the disk check runs once; later reads return the
        /// cached answer even if the file appears or disappears afterwards.
        /// </summary>
        private static bool? isExist;
        public static bool IsExist
        {
            get
            {
                if (!isExist.HasValue)
                {
                    isExist = File.Exists(componentPath);
                }
                return isExist.Value;
            }
        }

        /// <summary>
        /// The native side writes its reply into strout, so the StringBuilder must have enough
        /// capacity before the call.
        /// </summary>
        [DllImport(@"C:\gmc\softpos.dll", EntryPoint = "CreditTransABC", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CreditTransABC(string strin, StringBuilder strout);

        /// <summary>
        /// Returns the native return code unchanged; res is appended to and not cleared. posId and
        /// operId must be non-null, because PadRight is called on them directly.
        /// </summary>
        public static int Payment(string posId, string operId, string transType, string amount, string oldDate, string oldRefNo, string oldTraceNo, string lrc, StringBuilder res)
        {
            //TransType  transType == "00" -> 消费 C
            //              transType == "01" and (oldDate == now) -> 撤销 D
            //              transType == "01" and (oldDate != now) -> 退货  R
            //              transType == "04" / "06" -> 0
            if (string.IsNullOrEmpty(amount))
            {
                // Replaces null with empty so the later PadLeft on amount cannot throw.
                amount = string.Empty;
            }
            if (string.IsNullOrEmpty(oldDate))
            {
                oldDate = string.Empty;
            }
            if (string.IsNullOrEmpty(oldRefNo))
            {
                oldRefNo = string.Empty;
            }
            if (string.IsNullOrEmpty(oldTraceNo))
            {
                oldTraceNo = string.Empty;
            }
            if (string.IsNullOrEmpty(lrc))
            {
                lrc = string.Empty;
            }

            StringBuilder sbin = new StringBuilder();
            // PadRight pads but never truncates: "12345" becomes "12345" plus five spaces, while
            // an 11-character id would shift every later field right by one.
            sbin.Append(posId.PadRight(10, ' ')); //终端号
            sbin.Append(operId.PadRight(10, ' ')); //操作员
            switch (transType)
            {
                case "00": //消费
                    sbin.Append("C");
                    break;
                case "01":
                    // Any oldDate other than today's yyyyMMdd, including an empty one, is sent as
                    // refund "R"; a same-day original is sent as void "D".
                    if (oldDate != DateTime.Now.ToString("yyyyMMdd")) //排除当日
                    {
                        oldTraceNo = string.Empty;
                        sbin.Append("R"); //退货
                    }
                    else
                    {
                        oldDate = string.Empty;
                        oldRefNo = string.Empty;
                        sbin.Append("D");
                    }
                    break;
                case "04":
                case "06":
                    sbin.Append("0");
                    break;
            }
            // The amount is zero-filled to 12 characters, for example "1500" becomes
            // "000000001500"; longer values are not cut.
            sbin.Append(amount.PadLeft(12, '0'));
            // Produces 67 spaces for the reserved area at the end of the request.
            sbin.Append(" ".PadRight(67, ' ')); //保留域
            int k;
            StringBuilder sbout = new StringBuilder(1024);
            k = CreditTransABC(sbin.ToString(), sbout);

            string operResult = sbout.ToString();
            string errno = string.Empty;
            string elecOrder = string.Empty; //电子联流水
            string DeviceId = string.Empty; //POS机器号
            string subMerchantCode = string.Empty; //商户验证码
            string BatchNo = string.Empty; //批次号
            string CardNo = string.Empty; //卡号
            string Amount = string.Empty; //交易金额
            string Date = string.Empty; //交易日期
            string Time = string.Empty; //交易时间
            string Retcode = string.Empty; //响应码
            string Retinfo = string.Empty; //响应描述
            string TransType = string.Empty; //交易状态
            string authCode = string.Empty;
            string Note3 = string.Empty;
            string Note4 = string.Empty;

            // A reply shorter than 95 characters leaves every field empty, so res still receives a
            // full-width blank record and errno is two spaces.
            if (operResult.Length >= 95)
            {
                errno = operResult.Substring(0, 2);
                elecOrder = operResult.Substring(40, 4);
                CardNo = operResult.Substring(2, 19);
                subMerchantCode = operResult.Substring(34, 6);
                BatchNo = operResult.Substring(22, 12);
                Amount = operResult.Substring(69, 15);

                Date = operResult.Substring(61, 8);
                Time = operResult.Substring(84, 4);
                Retcode = operResult.Substring(88, 6);
                Retinfo = operResult.Substring(43, 12);
                authCode = operResult.Substring(55, 6);
            }
            // The record is 2+4+20+6+12+40+15+8+6+4+6+12+6+4+3 = 148 characters. DeviceId,
            // TransType, Note3 and Note4 are always blank here, but their slots keep later fields
            // at fixed positions.
            res.Append(errno.PadRight(2)).Append(elecOrder.PadRight(4)).Append(CardNo.PadRight(20)).Append(subMerchantCode.PadRight(6))
                .Append(BatchNo.PadRight(12)).Append(DeviceId.PadRight(40)).Append(Amount.PadRight(15)).Append(Date.PadRight(8))
                .Append(TransType.PadRight(6)).Append(Time.PadRight(4)).Append(Retcode.PadRight(6)).Append(Retinfo.PadRight(12))
                .Append(authCode.PadRight(6)).Append(Note3.PadRight(4)).Append(Note4.PadRight(3));

            return k;
        }
    }
}
