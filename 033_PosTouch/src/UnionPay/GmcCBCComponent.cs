/*
 * Drives one card transaction through a second native library at a fixed path and converts its
 * reply into a fixed-width record. Payment maps transType to a three-letter code and appends a
 * 12-digit amount, an 18-character original reference, a 10-character terminal id and a
 * 6-character operator. It then calls CARDPAY. Fixed offsets are read from the head of the reply,
 * the rest is split on '|', and the values are appended, re-padded, to the caller's StringBuilder.
 * IsExist caches a single file-existence check for the process.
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
    internal class GmcCBCComponent
    {
        private const string componentPath = @"C:\gmc\sPosDll.dll";

        /// <summary>
        /// Cached after the first read, so a change to the file later in the process is not seen.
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
        /// strout is filled by the native code; its capacity must cover the reply.
        /// </summary>
        [DllImport(@"C:\gmc\sPosDll.dll", EntryPoint = "CARDPAY", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CARDPAY(string strin, StringBuilder strout);

        /// <summary>
        /// Returns the native code as-is and appends to res without clearing it; posId must be
        /// non-null because PadRight is called on it directly.
        /// </summary>
        public static int Payment(string posId, string operId, string transType, string amount, string oldDate, string oldRefNo, string oldTraceNo, string lrc, StringBuilder res)
        {
            // transType == "00" -> 消费 S01 
            // transType == "04" -> 消费撤销 P02 
            // transType == "01" and (oldDate != now) -> 退货退款（非当日）R01 
            // transType == "01" and (oldDate == now) -> 退货退款（当日）V01
            // transType == "06" -> 余额查询 ST1
            if (string.IsNullOrEmpty(amount))
            {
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
            if (transType == "00")
            {
                sbin.Append("S01");
            }
            else if (transType == "01")
            {
                // A refund of another day (R01) keeps date and reference number but drops the
                // trace number; a same-day refund (V01) keeps only the trace number.
                if (oldDate != DateTime.Now.ToString("yyyyMMdd"))
                {
                    oldTraceNo = string.Empty;
                    sbin.Append("R01");
                }
                else
                {
                    sbin.Append("V01");
                    oldDate = string.Empty;
                    oldRefNo = string.Empty;
                }
            }
            else if (transType == "04")
            {
                // Clearing all three originals makes the reference field below 18 spaces.
                sbin.Append("P02");
                oldRefNo = string.Empty;
                oldTraceNo = string.Empty;
                oldDate = string.Empty;
            }
            else if (transType == "06")
            {
                sbin.Append("ST1");
            }
            sbin.Append(amount.PadLeft(12, '0'));

            // The trace number wins when present. Otherwise the reference number is joined with
            // characters 4-7 of an 8-character yyyyMMdd date, which are the month and day; a
            // 12-character reference gives 16 characters, padded to 18. Other date lengths give an
            // empty reference.
            string newtrace = string.Empty;
            if (!string.IsNullOrEmpty(oldTraceNo))
            {
                newtrace = oldTraceNo;
            }
            else if (!string.IsNullOrEmpty(oldRefNo) && !string.IsNullOrEmpty(oldDate) && oldDate.Length == 8)
            {
                newtrace = oldRefNo + oldDate.Substring(4, 4);
            }
            // Not truncated, so a reference longer than 18 characters shifts the terminal and
            // operator fields.
            sbin.Append(newtrace.PadRight(18));
            sbin.Append(posId.PadRight(10));

            // The operator is cut to 6 characters, for example "OPERATOR1" becomes "OPERAT"; a
            // null or empty operator is sent as six spaces.
            string _operId = string.Empty;
            if (!string.IsNullOrEmpty(operId))
            {
                if (operId.Length > 6) _operId = operId.Substring(0, 6);
                else _operId = operId;
            }
            sbin.Append(_operId.PadRight(6));

            int k;
            StringBuilder sbout = new StringBuilder(1024);
            k = CARDPAY(sbin.ToString(), sbout);

            string operResult = sbout.ToString();
            string errno = string.Empty;
            string DeviceId = string.Empty;  //POS机器号
            string subMerchantCode = string.Empty; //商户代码
            string CardNo = string.Empty; //卡号
            string oldrefernumber = string.Empty;//原交易参考号
            string Amount = string.Empty;//交易金额
            string Date = string.Empty; //交易日期
            string Time = string.Empty; //交易时间
            string Retcode = string.Empty; //响应码
            string Retinfo = string.Empty; //响应描述
            string TransType = string.Empty; //交易标识
            string Date1 = string.Empty;
            string Time1 = string.Empty;
            string Note = string.Empty;
            string Reserved = string.Empty;
            string token = string.Empty;


            // Each fixed field is read only if the reply reaches its end. Error code is at 0-1,
            // merchant code at 2-39, card number at 53-71 and amount at 72-83; characters 40-52
            // are not read.
            if (operResult.Length >= 2)
            {
                errno = operResult.Substring(0, 2); //返回码
            }
            if (operResult.Length >= 40)
            {
                subMerchantCode = operResult.Substring(2, 38); //商户代码 2
            }
            if (operResult.Length >= 72)
            {
                CardNo = operResult.Substring(53, 19);//卡号 19
            }
            if (operResult.Length >= 84)
            {
                Amount = operResult.Substring(72, 12); //交易金额 12
            }
            // Everything after offset 84 is split on '|'. Parts 2, 3, 10, 11, 12, 13 and 14 hold
            // the original reference, time, response code, response text, packed date-time, flag
            // and token. Missing parts leave their fields empty.
            if (operResult.Length > 84)
            {
                string[] operResults = operResult.Substring(84).Split('|');
                if (operResults.Length > 2)
                {
                    oldrefernumber = operResults[2];
                }

                if (operResults.Length > 3)
                {
                    Time = operResults[3]; //交易时间
                }

                if (operResults.Length > 10)
                {
                    Retcode = operResults[10];
                    //返回码	Part10	Retcode	响应码，成功为”00”
                }
                if (operResults.Length > 11)
                {
                    Retinfo = operResults[11];
                    //返回信息	Part11	Retinfo	响应描述，成功为”SUCCESS”
                }

                if (operResults.Length > 12)
                {
                    Date1 = operResults[12];
                    // Only a 10-character value is split, into 4 characters of date and 6 of time;
                    // any other length leaves both empty.
                    if (!string.IsNullOrEmpty(Date1) && Date1.Length == 10)
                    {
                        Date = Date1.Substring(0, 4); //日期yymm
                        Time1 = Date1.Substring(4, 6); //时间hhmmss
                    }
                }
                if (operResults.Length > 13)
                {
                    TransType = operResults[13];
                } //交易标识（成功时0 = 交易成功未用，1 = 精简签购单，2 = 精简小票，3 = 完整签购单，4 = 完整小票，5 = 不打印）

                if (operResults.Length > 14)
                {
                    token = operResults[14];
                }
            }
            // The widths are 2+4+20+6+12+38+15+8+6+4+6+12+6+4+3 = 146. Response text is the only
            // value explicitly cut, to 6 characters; longer split parts such as the token push
            // later fields right. DeviceId, Note and Reserved stay blank.
            res.Append(errno.PadRight(2)).Append(DeviceId.PadRight(4)).Append(CardNo.PadRight(20)).Append((Retinfo.Length > 6 ? Retinfo.Substring(0, 6) : Retinfo).PadRight(6))
                .Append(Amount.PadRight(12)).Append(subMerchantCode.PadRight(38)).Append(oldrefernumber.PadRight(15)).Append(Time.PadRight(8))
                .Append(Retcode.PadRight(6)).Append(Date.PadRight(4)).Append(Time1.PadRight(6)).Append(token.PadRight(12))
                .Append(TransType.PadRight(6)).Append(Note.PadRight(4)).Append(Reserved.PadRight(3));

            return k;
        }
    }
}
