/*
 * Drives a bank POS through the CreditTrans export of a DLL at a fixed path. A fixed-width ANSI
 * request goes in, and the reply is written into a StringBuilder with capacity 1024. CallDevice
 * builds the request with BuildRequestCommand, parses the reply with Analyze as a run of
 * fixed-width fields, and succeeds only on response code "00". The static CallOldDevice builds a
 * similar request from loose arguments, with its own payment-type rules and filled batch and
 * order-number fields, and returns the raw reply unparsed. Enable and IsExist only check that the
 * DLL exists.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// 嘉利银联POS设备
    /// </summary>
    public class JLPayDevice : IPayDevice
    {
        private const string componentPath = @"C:\bankpos\bankpos.dll";

        /// <summary>
        /// The StringBuilder is marshalled as a writable ANSI buffer. The native code may fill it
        /// only up to the capacity the caller allocates.
        /// </summary>
        [DllImport(componentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CreditTrans(string req, StringBuilder res);

        public bool Enable
        {
            get { return File.Exists(componentPath); }
        }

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
                // Analyze's layout needs 117 characters (2+19+1+12+4+6+6+6+6+6+14+12+15+8), well
                // within the 1024 capacity.
                StringBuilder res = new StringBuilder(1024);
                var cmd = BuildRequestCommand(request);
                CreditTrans(cmd, res);
                result = Analyze(res.ToString());
                // Any exception, including a missing DLL, is logged below and ends as a null
                // result with false.
                return result.RetCode == "00";
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("嘉利银联交易出错：" + ex.Message);
            }
            result = null;
            return false;
        }

        /// <summary>
        /// transType "00", "01", "06", "04" and "05" send C, D, S, P and R. An unmatched value
        /// appends nothing, which shifts every later field one character left.
        /// </summary>
        public static StringBuilder CallOldDevice(string posId, string operId, string transType, string amount, string oldDate, string oldRefNo, string oldTraceNo, long ticketUid, string QRInfo, string PayCode,string OldPayCode, string batchNumber, string merTradeNo)
        {
            StringBuilder requestMsg = new StringBuilder();
            requestMsg.Append(posId.PadRight(10));//终端号

            requestMsg.Append(operId.PadRight(10));//操作员号
            switch (transType)
            {
                case "00"://消费
                    requestMsg.Append('C');
                    break;
                case "01"://撤销
                    requestMsg.Append('D');
                    break;
                case "06"://签到
                    requestMsg.Append('S');
                    break;
                case "04"://补打签购单
                    requestMsg.Append('P');
                    break;
                case "05"://退货
                    requestMsg.Append('R');
                    break;
            }
            //交易金额
            requestMsg.Append(amount.PadLeft(12, '0'));
            // A non-empty OldPayCode is resent as the payment type. Otherwise PayCode "-1139"
            // sends "007", a blank QRInfo sends "001" (card), and anything else sends "005"
            // (scan). QRInfo must not be null, because Trim is called on it.
            if (string.IsNullOrEmpty(OldPayCode))
            {
                //消费类型
                if (PayCode.Equals("-1139"))
                    requestMsg.Append("007".PadRight(6));
                else if (string.IsNullOrEmpty(QRInfo.Trim()))
                    requestMsg.Append("001".PadRight(6));   //刷卡
                else
                    requestMsg.Append("005".PadRight(6));   //扫码
            }
            else
                requestMsg.Append(OldPayCode.PadRight(6));
            // The same oldTraceNo fills both trace-number fields, with the 6-character SIM field
            // between them.
            requestMsg.Append(oldTraceNo.PadRight(6));//补售卡原终端流水号

            requestMsg.Append("".PadRight(6));//SIM卡卡号
            requestMsg.Append(oldTraceNo.PadRight(6));//原终端流水号

            requestMsg.Append(batchNumber.PadRight(6));//原批次号
            // oldDate is expected as a 14-character timestamp. Longer values are not cut and would
            // push later fields out of place.
            requestMsg.Append(oldDate.PadRight(14));            //原交易日期时间 yyyyMMddHHmmss
            requestMsg.Append((oldRefNo ?? "").PadRight(12));//原交易检索参考号
            requestMsg.Append(QRInfo.Trim().PadRight(30));//拉卡拉交易时填写扫码上传的交易串号，银行交易时为空

            // merTradeNo is trimmed and padded to 64 characters. The builder used by CallDevice
            // leaves this field blank.
            requestMsg.Append(merTradeNo.Trim().PadRight(64));//商户订单号
            requestMsg.Append("".PadRight(46));//保留区

            StringBuilder res = new StringBuilder(1024);
            var cmd = requestMsg.ToString();
            CreditTrans(cmd, res);
            // The raw reply is returned as-is, so the caller must parse it with the same layout
            // Analyze uses.
            return res;
        }

        /// <summary>
        /// 构建发送数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private string BuildRequestCommand(PayDeviceRequest request)
        {
            // Field widths are 10,10,1,12,6,6,6,6,6,14,12,30,64,46, which gives 229 characters
            // when every value fits.
            StringBuilder requestMsg = new StringBuilder();
            try
            {
                requestMsg.Append(request.PosId.PadRight(10));//终端号
                requestMsg.Append(request.OperId.PadRight(10));//操作员号
                switch (request.TransactionType)
                {
                    case TransactionType.Consumption://消费
                        requestMsg.Append('C');
                        break;
                    case TransactionType.Cancel://撤销
                        requestMsg.Append('D');
                        break;
                    case TransactionType.Refund://退货
                        requestMsg.Append('R');
                        break;
                    case TransactionType.CheckBalance://查询余额
                        requestMsg.Append('I');
                        break;
                    case TransactionType.SignIn://签到
                        requestMsg.Append('N');
                        break;
                    case TransactionType.Settlement://结算
                        requestMsg.Append('S');
                        break;
                    case TransactionType.RePrint://补打印
                        requestMsg.Append('P');
                        break;
                }
                //交易金额
                decimal amount = Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero);
                requestMsg.Append(amount.ToString().PadLeft(12, '0'));
                // Any non-empty PayCode forces type "007", even when a QR code is present.
                if(!string.IsNullOrEmpty(request.PayCode))
                {
                    requestMsg.Append("007".PadRight(6));//银联数据传007
                }
                else                
                {
                    //消费类型
                    if (string.IsNullOrEmpty(request.QRCCode))
                        requestMsg.Append("001".PadRight(6));   //刷卡
                    else
                        requestMsg.Append("005".PadRight(6));   //扫码
                }
                // OldTraceNo, OldDate, OldRefNo and QRCCode are padded without null checks. A null
                // throws, and the catch below logs the error and returns only the part built so
                // far.
                requestMsg.Append(request.OldTraceNo.PadRight(6));//补售卡原终端流水号

                requestMsg.Append("".PadRight(6));//SIM卡卡号
                requestMsg.Append(request.OldTraceNo.PadRight(6));//原终端流水号

                // The batch number is always blank here, unlike CallOldDevice, which sends its
                // batchNumber argument.
                requestMsg.Append("".PadRight(6));//原批次号
                requestMsg.Append(request.OldDate.PadRight(14));            //原交易日期时间 yyyyMMddHHmmss
                requestMsg.Append(request.OldRefNo.PadRight(12));//原交易检索参考号
                requestMsg.Append(request.QRCCode.PadRight(30));//拉卡拉交易时填写扫码上传的交易串号，银行交易时为空

                requestMsg.Append("".PadRight(64));//商户订单号
                requestMsg.Append("".PadRight(46));//保留区
            }
            catch (Exception ex)
            {
                // This catch does not rethrow, so CallDevice still sends whatever partial command
                // was built.
                LoggerFactory.GetLogger().ErrorAsync("构造银联交易数据时出错：" + ex.Message);
            }
            return requestMsg.ToString();
        }

        /// <summary>
        /// 解析响应数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private PayDeviceResult Analyze(string response)
        {
            PayDeviceResult data = new PayDeviceResult();
            // A null or empty reply skips parsing and returns a result with RetCode null, which
            // CallDevice treats as failure.
            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    // Reply fields in order: code 2, card 19, type 1, amount 12, card type 4, an
                    // unnamed 6-character field that is skipped, then trace, authorization,
                    // voucher and batch (6 each), date 14, reference 12, merchant 15 and terminal
                    // 8.
                    string responseMsg = response;
                    // Each call cuts its field off the front of responseMsg, so the order of calls
                    // defines the layout.
                    Func<int, string> GetData = len =>
                    {
                        string val;
                        if (len > responseMsg.Length)
                        {
                            val = responseMsg;
                        }
                        else
                        {
                            val = responseMsg.Substring(0, len);
                        }
                        // When a field reaches or passes the end, responseMsg is not shortened, so
                        // every later field gets that same tail again. With "AB" left, GetData(6)
                        // returns "AB" twice.
                        if (len < responseMsg.Length)
                            responseMsg = responseMsg.Substring(len);
                        return val;
                    };
                    //响应码
                    data.RetCode = GetData(2);
                    //银联卡号
                    data.BankCard = GetData(19);
                    //类型
                    data.TranType = GetData(1);
                    //金额
                    data.Amount = GetData(12);
                    //银行卡类型
                    data.BankCardType = GetData(4);
                    //检索参考号
                    GetData(6);
                    //流水号
                    data.OrderUId = GetData(6);
                    //授权码
                    data.AuthorizationNumber = GetData(6);
                    //MIS凭证号
                    data.CertificateNumber = GetData(6);
                    //批次号
                    data.BatchNumber = GetData(6);
                    //交易日期
                    data.TradingDate = GetData(14);
                    //交易参考号
                    data.TradingRefNumber = GetData(12);
                    //商户号
                    data.MerchantNumber = GetData(15);
                    //终端号
                    data.TerminalNumber = GetData(8);
                    // CreateDate is the local parse time.
                    data.CreateDate = DateTime.Now;
                }
                catch (Exception ex)
                {
                    // The full raw reply is logged, since it is already text.
                    LoggerFactory.GetLogger().ErrorAsync("银联付款后返回数据记录错误：" + ex.Message + "\r\n数据：" + response);
                }
            }
            return data;
        }
    }
}
