/*
 * Runs card and mobile payments through a native terminal library loaded from a fixed path.
 * CallDevice turns a PayDeviceRequest into one fixed-width text command and passes it to the
 * native CreditTrans function with a 1024-character reply buffer. It then cuts the reply into a
 * PayDeviceResult by fixed column widths. CallOldDevice adapts a flat list of string parameters to
 * the same path and returns the result as JSON, and the device counts as enabled when the library
 * file exists.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// 联迪A8智能POS。
    /// </summary>
    public class LianDiA8PayDevice : IPayDevice
    {
        /// <summary>
        /// ANSI marshalling converts the request string and the reply StringBuilder to and from the
        /// system ANSI code page; the native side writes its reply into the buffer the caller
        /// supplies.
        /// </summary>
        [DllImport("C:\\LianDiA8\\bankpos.dll", CharSet = CharSet.Ansi)]
        public static extern int CreditTrans(string req, StringBuilder res);

        /// <summary>
        /// Must match the DllImport path above, since Enable checks this file while calls load that
        /// one.
        /// </summary>
        private const string componentPath = "C:\\LianDiA8\\bankpos.dll";

        public bool Enable
        {
            get
            {
                // Only checks that the file exists; the library is not loaded here.
                return File.Exists(componentPath);
            }
        }

        /// <summary>
        /// Same check as Enable, usable without an instance.
        /// </summary>
        public static bool IsExist
        {
            get
            {
                return File.Exists(componentPath);
            }
        }

        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            try
            {
                // The capacity is the space the native function gets for its reply.
                StringBuilder feedback = new StringBuilder(1024);

                string requestMsg = BuildRequestCommand(request);
                // The reply text, not the returned int, decides the outcome below.
                CreditTrans(requestMsg, feedback);

                result = Analyze(feedback.ToString());
                // Success is a return code of "00" or "OK"; an empty reply leaves RetCode unset,
                // which gives false.
                return (result.RetCode == "00" || result.RetCode == "OK");
                
            }
            catch (Exception ex)
            {
                // Any exception is logged, including an unsupported type or pay code from
                // BuildRequestCommand, a library that cannot be loaded, or a parse error, and the
                // call returns false with a null result.
                LoggerFactory.GetLogger().ErrorAsync("联迪A8智能POS交易出错：" + ex.Message);
            }

            result = null;
            return false;
        }

        /// <summary>
        /// 老的联迪A8接口。
        /// </summary>
        public StringBuilder CallOldDevice(string posId, string operId, 
            string transType, string amount, string oldDate, string oldRefNo, string traceNo, 
            string batchNumber,long ticketUid,string payCode, string invoiceNumber, 
            string authorizationNumber, string qrCode, string merchantTradeNumber)
        {
            //转换接口。
            PayDeviceRequest request = new PayDeviceRequest();
            // Nulls are replaced with empty strings because BuildRequestCommand calls PadRight on
            // every field.
            request.PosId = posId ?? string.Empty;
            request.OperId = operId ?? string.Empty;

            // Any code not listed leaves TransactionType as it was when the request was
            // constructed.
            switch (transType)
            {
                case "00":
                    request.TransactionType = TransactionType.Consumption;
                    break;
                case "01":
                    request.TransactionType = TransactionType.Refund;
                    break;
                case "02":
                    request.TransactionType = TransactionType.Cancel;
                    break;
                case "04":
                    request.TransactionType = TransactionType.RePrint;
                    break;
            }

            // Parsed with the current culture and outside any try, so a null or non-numeric amount
            // throws to the caller.
            request.Amount = decimal.Parse(amount);
            request.PayCode = payCode ?? string.Empty;
            request.InvoiceNumber = invoiceNumber ?? string.Empty;
            request.AuthorizationNumber = authorizationNumber ?? string.Empty;
            request.OldTraceNo = traceNo ?? string.Empty;
            request.BatchNumber = batchNumber ?? string.Empty;
            request.OldDate = oldDate ?? string.Empty;
            request.OldRefNo = oldRefNo ?? string.Empty;
            request.QRCCode = qrCode ?? string.Empty;
            request.MerchantTradeNumber = merchantTradeNumber ?? string.Empty;

            PayDeviceResult result;
            // The returned flag is not used; on failure result is null, and that null is what gets
            // serialised.
            CallDevice(request, out result);

            return new StringBuilder(JsonHelper.ToJson(result));
        }

        /// <summary>
        /// 构造命令请求。
        /// </summary>
        private string BuildRequestCommand(PayDeviceRequest request)
        {
            // Each field is padded to its fixed width, and the command is 278 characters when
            // every value fits. PadRight never truncates, so a longer value shifts every later
            // field.
            StringBuilder cmdBuilder = new StringBuilder();
            try
            {
                //36位POS终端id（终端号）10位
                cmdBuilder.Append(request.PosId.PadRight(10));
                //36位操作员id 10位
                cmdBuilder.Append(request.OperId.PadRight(10));

                // One letter encodes the transaction type; any other type throws, and the catch
                // below logs and rethrows it.
                switch (request.TransactionType)
                {
                    case TransactionType.Consumption:   //消费 1位
                        //36位消费（固定：C）1位
                        cmdBuilder.Append('C');
                        break;
                    case TransactionType.Cancel:        //撤消
                        cmdBuilder.Append('D');
                        break;
                    case TransactionType.Refund:        //退货
                        cmdBuilder.Append('R');
                        break;
                    case TransactionType.CheckBalance:        //查询
                        cmdBuilder.Append('I');
                        break;
                    case TransactionType.SignIn:        //签到
                        cmdBuilder.Append('N');
                        break;
                    case TransactionType.Settlement:        //结算
                        cmdBuilder.Append('S');
                        break;
                    case TransactionType.RePrint:        //打印上一笔
                        cmdBuilder.Append('P');
                        break;
                    default:
                        // An unsupported type is logged below and rethrown, so no command is
                        // returned.
                        throw new NotSupportedException();
                }

                //12位金额 取金额的分   12
                decimal amount = Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero);
                // The amount is sent as cents with midpoint values rounded away from zero: 12.345
                // becomes 1234.5, then 1235, then "000000001235".
                cmdBuilder.Append(amount.ToString().PadLeft(12, '0'));

                // 1328——银联IC卡
                // 1329——移动支付
                // 1327——支付宝
                // 1326——微信
                // 1325——翼支付
                //6位代码
                if (!string.IsNullOrEmpty(request.PayCode))
                {
                    // Pay codes are matched with a leading minus sign; for example "-1326" gives
                    // "007" followed by three spaces.
                    if (request.PayCode == "-1328")
                    {
                        cmdBuilder.Append("001".PadRight(6));
                    }
                    else if (request.PayCode == "-1329")
                    {
                        cmdBuilder.Append("004".PadRight(6));
                    }
                    else if (request.PayCode == "-1327")
                    {
                        cmdBuilder.Append("005".PadRight(6));
                    }
                    else if (request.PayCode == "-1326")
                    {
                        cmdBuilder.Append("007".PadRight(6));
                    }
                    else if (request.PayCode == "-1325")
                    {
                        cmdBuilder.Append("008".PadRight(6));
                    }
                    else
                    {
                        // An unknown pay code is also logged and rethrown by the catch
                        // below.
                        throw new NotSupportedException();
                    }
                }
                else
                {
                    // No pay code gives six spaces.
                    cmdBuilder.Append("".PadRight(6));
                }

                //6位原交易凭证号
                cmdBuilder.Append(request.InvoiceNumber.PadRight(6));
                //6位原参考号
                cmdBuilder.Append(request.AuthorizationNumber.PadRight(6));
                //6位原终端流水号
                cmdBuilder.Append(request.OldTraceNo.PadRight(6));
                //6位原批次号
                cmdBuilder.Append(request.BatchNumber.PadRight(6));
                //14位原交易日期与时间
                cmdBuilder.Append(request.OldDate.PadRight(14));
                //12位原系统全局流水号
                cmdBuilder.Append(request.OldRefNo.PadRight(12));
                //30位二维码
                cmdBuilder.Append(request.QRCCode.PadRight(30));
                //64位商户订单号
                cmdBuilder.Append(request.MerchantTradeNumber.PadRight(64));
                //46位当撤销时，反脱机交易全局流水号
                cmdBuilder.Append("".PadRight(46));
                //12位商户自定义域
                cmdBuilder.Append("".PadRight(12));
                //19位新批次号  任意19位ASCII码
                cmdBuilder.Append("".PadRight(19));
                //4位帐户选择
                cmdBuilder.Append("".PadRight(4));
                //8位IC卡交易结果数据
                cmdBuilder.Append("".PadRight(8));
                //6位电子现金专用终端交易流水 
                cmdBuilder.Append("".PadRight(6));
                //此结构没有和通讯库中的代码匹配 384位消息结束

            }
            catch (Exception ex)
            {
                // Rethrown after logging, so CallDevice's catch reports failure.
                LoggerFactory.GetLogger().ErrorAsync("构造联迪A8智能POS交易数据时出错："+ex.Message);
                throw;
            }

            return cmdBuilder.ToString();
        }

        /// <summary>
        /// 解析返回结果。
        /// </summary>
        private PayDeviceResult Analyze(string response)
        {
            // Fields are cut from the front of the reply in a fixed order; a null or empty reply
            // returns a result with no fields set.
            PayDeviceResult result = new PayDeviceResult();

            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    string responseMsg = response;

                    //**********************************************************************
                    // 改为不抛异常，至少能完成前面的赋值。
                    //**********************************************************************
                    Func<int, string> f = (x) =>
                    {
                        string rValue;
                        // When fewer characters remain than requested, the remainder is returned
                        // instead of Substring throwing.
                        if (x > responseMsg.Length)
                        {
                            rValue = responseMsg;
                        }
                        else
                        {
                            rValue = responseMsg.Substring(0, x);
                        }

                        if (x < responseMsg.Length) responseMsg = responseMsg.Substring(x);

                        return rValue;
                    };

                    // The return code is the first two characters, for example "00".
                    result.RetCode = f(2);
                    result.BankCard = f(19);
                    // Reads whose value is discarded only move the position past fields that are
                    // not kept.
                    f(4);
                    result.TranType = f(1);
                    var str_Amount = f(12);
                    decimal amount;
                    if (decimal.TryParse(str_Amount, out amount))
                    {
                        // The amount is in cents: "000000001234" gives "12.34". An unparsable
                        // amount leaves Amount unset.
                        result.Amount = (amount / 100).ToString();
                    }
                    result.BankCardType = f(4);
                    f(6);
                    result.InvoiceNumber = f(6);
                    result.AuthorizationNumber = f(6);
                    result.CertificateNumber = f(6);
                    result.BatchNumber = f(6);
                    result.TradingDate = f(14);
                    result.TradingRefNumber = f(12);
                    result.MerchantNumber = f(15);
                    result.TerminalNumber = f(8);
                    result.MerchantTradeNumber = f(40);
                    // The full layout consumed by these reads is 481 characters.
                    f(64);
                    f(64);
                    f(12);
                    f(12);
                    f(64);
                    f(104);
                }
                catch (Exception ex)
                {
                    // The raw reply is logged, and fields assigned before the failure stay in the
                    // result.
                    LoggerFactory.GetLogger().ErrorAsync("联迪A8智能POS付款后返回数据记录错误：" + ex.Message + "\r\n数据：" + response);
                }
            }

            return result;
        }
    }
}
