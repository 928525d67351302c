/*
 * Builds the fixed-width request string for the payment control and splits its fixed-width reply
 * into a PayDeviceResult. Format and Analyze are static and share no state, so each call stands
 * alone. Format appends fields in a set order and width, so changing one field shifts every later
 * offset the device reads. Analyze walks the reply with a consuming cursor. Print reads a receipt
 * file, empties one fixed receipt file, and can delete the file afterwards.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// 国民通银联控件请求格式化与返回解析
    /// </summary>
    internal class GmcCommon
    {
        /// <summary>
        /// Folder named PayDevice under the application's base directory, computed once when the
        /// class is first used.
        /// </summary>
        internal static readonly string DeviceSdkPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PayDevice");

        #region 付款

        /// <summary>
        /// With every value at its expected width the string is 111 characters: medium 2, POS id 8,
        /// operator 8, type 2, amount 12, original date 8, original reference 12, original trace 6,
        /// random echo 3, QR data 50. PadRight only pads, so a longer value is kept whole and
        /// pushes every later field along.
        /// </summary>
        public static string Format(PayDeviceRequest request)
        {
            StringBuilder dataStr = new StringBuilder();

            // Entry types without a case add nothing here, which leaves the string two characters
            // shorter.
            switch (request.Entry)
            {
                case PayDeviceEntryType.PrepaidCard:
                    //卡介质种类 0-会员卡
                    dataStr.Append("00");
                    break;
                case PayDeviceEntryType.ControllingCompanyPrepaidCard:
                case PayDeviceEntryType.UnionPay:
                    //卡介质种类 1-信用卡
                    dataStr.Append("01");
                    break;
            }

            //POS 机号
            dataStr.Append(request.PosId.PadRight(8, ' '));
            //操作员 (8 byte) 数字
            dataStr.Append(request.OperId.PadRight(8, ' '));
            //交易类型 00-消费 01-撤销 02-退货
            switch (request.TransactionType)
            {
                case TransactionType.Consumption:
                    dataStr.Append("00");
                    break;
                case TransactionType.Cancel:
                    dataStr.Append("01");
                    break;
                case TransactionType.Refund:
                    dataStr.Append("02");
                    break;
                case TransactionType.CheckBalance:
                    dataStr.Append("03");
                    break;
                case TransactionType.RePrint:
                    dataStr.Append("04");
                    break;
                case TransactionType.SignIn:
                    dataStr.Append("05");
                    break;
                case TransactionType.Settlement:
                    dataStr.Append("06");
                    break;
                case TransactionType.RePrintStatements:
                    dataStr.Append("07");
                    break;
            }
            //交易金额 (12 byte),以分为单位，右对齐，左补 0
            decimal bacthNoDecimal = request.Amount * 100;
            // Multiplying by 100 turns the amount into cents (分): 12.34 gives 1234, which is
            // padded to 000000001234.
            dataStr.Append(bacthNoDecimal.ToString("0").PadLeft(12, '0'));

            // For refunds, OldDate must have at least 8 characters or Substring throws. OldRefNo
            // is appended unpadded, so it needs 12 characters to keep the layout. Other
            // transaction types fill both fields with 20 spaces.
            if (request.TransactionType == TransactionType.Refund)
            {
                //原交易日期
                dataStr.Append(request.OldDate.Substring(0, 8));
                //原交易参考号
                dataStr.Append(request.OldRefNo);
            }
            else
            {
                //原交易日期
                dataStr.Append("".PadLeft(8, ' '));
                //原交易参考号
                dataStr.Append("".PadLeft(12, ' '));
            }

            // Only cancellations carry the original trace number, appended as given. Every other
            // type sends 6 spaces.
            if (request.TransactionType == TransactionType.Cancel)
            {
                //原交易流水号  数字
                dataStr.Append(request.OldTraceNo);
            }
            else
            {
                dataStr.Append("".PadLeft(6, ' '));
            }

            //回写值
            Random intRandom = new Random();
            // The upper bound of Next is exclusive, so the echo value is a three-digit number from
            // 100 to 998.
            string tDateTime = intRandom.Next(100, 999).ToString();
            dataStr.Append(tDateTime);

            //二维码信息
            dataStr.Append(request.QRCCode.PadRight(50, ' '));

            return dataStr.ToString();

        }

        #endregion
        #region 解析返回

        /// <summary>
        /// 解析返回结果数据
        /// </summary>
        /// <param name="response">返回内容</param>
        /// <returns>返回解析后的返回结果数据</returns>
        public static PayDeviceResult Analyze(string response)
        {
            // Null or empty input returns this default result unchanged, with CreateDate left at
            // its default.
            var result = new PayDeviceResult();
            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    string responseMsg = response;
                    // Works as a consuming cursor. Each call takes len characters from the front
                    // of responseMsg and drops them only when more text remains. When fewer than
                    // len characters are left, the whole remainder is returned. The calls below
                    // must stay in reply order; their widths total 148 characters.
                    Func<int, string> GetString = len =>
                    {
                        string getData = "";
                        if (len <= responseMsg.Length)
                            getData = responseMsg.Substring(0, len);
                        else
                            getData = responseMsg;

                        if (len < responseMsg.Length)
                            responseMsg = responseMsg.Substring(len);

                        return getData;
                    };
                    //交易结果码 00 成功 非 00 失败
                    result.RetCode = GetString(2);
                    //银行代码
                    result.BankNO = GetString(4);
                    //银行卡号
                    result.BankCard = GetString(20);
                    //授权号
                    result.CertificateNumber = GetString(6);
                    //交易金额
                    result.Amount = GetString(12);
                    //交易信息
                    result.Message = GetString(40);
                    //商户号
                    result.MerchantNumber = GetString(15);
                    //终端号
                    result.TerminalNumber = GetString(8);
                    //批次号
                    result.BatchNumber = GetString(6);
                    //交易日期
                    result.TradingDate = GetString(4);
                    //交易时间
                    result.TradingTime = GetString(6);
                    //交易参考号
                    result.TradingRefNumber = GetString(12);
                    //授权号
                    result.AuthorizationNumber =GetString(6);
                    //结算日期
                    result.SettlementDate = GetString(4);
                    //LRC 校验
                    result.Lrc = GetString(3);
                    // CreateDate records the local parse time and is set only when every field
                    // read completes.
                    result.CreateDate = DateTime.Now;
                }
                catch (Exception ex)
                {
                    // Errors are logged together with the raw reply and then swallowed. The caller
                    // gets back whatever fields were filled before the failure.
                    LoggerFactory.GetLogger().ErrorAsync("银联付款后返回数据记录错误：" + ex.Message + "\r\n数据：" + response);
                }

            }
            return result;

        }

        #endregion

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="receiptFilePath">交易打印文件地址</param>
        /// <param name="autoDeleteTempFile">成功后自动删除交易小票文件</param>
        public void Print(string receiptFilePath, bool autoDeleteTempFile = false)
        {
            // A missing file is only logged. An existing file whose text is blank is left
            // untouched, even when autoDeleteTempFile is set.
            if (File.Exists(receiptFilePath))
            {
                var message = File.ReadAllText(receiptFilePath, Encoding.Default);
                if (!string.IsNullOrEmpty(message.Trim()))
                {
                    // Only the fixed receipt path is split on CUT (case-insensitive). It is then
                    // emptied in place with FileMode.Truncate, so the file remains but holds no
                    // text.
                    if (receiptFilePath == "C:\\gmc\\toprint.txt")
                    {
                        string[] GmcMassages = Regex.Split(message, "CUT", RegexOptions.IgnoreCase);

                        int SplitCount = 0;

                        foreach (string OnePayMassage in GmcMassages)
                        {
                            if (!string.IsNullOrEmpty(OnePayMassage.Trim()))
                            {
                                if (SplitCount < 2)
                                {
                                    SplitCount++;
                                }
                            }
                        }
                        //清空小票文件
                        FileStream fs = new FileStream(receiptFilePath, FileMode.Truncate, FileAccess.ReadWrite);
                        // Closing the stream releases the handle before the optional delete below.
                        fs.Close();
                        fs = null;
                    }

                    // Deletion runs after truncation, so for the fixed path the emptied file is
                    // removed as well.
                    if (autoDeleteTempFile)
                        File.Delete(receiptFilePath);
                }
            }
            else
            {
                LoggerFactory.GetLogger().ErrorAsync("没有找到银联交易小票，无法打印：" + receiptFilePath);
            }
        }
    }
}
