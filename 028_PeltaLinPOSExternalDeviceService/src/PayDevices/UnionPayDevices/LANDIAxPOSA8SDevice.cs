/*
 * Drives a LAN-connected card terminal over HTTP for sale, void, refund and reprint. CallDevice
 * picks a handler from the request's TransactionType. Each handler builds a form of named fields
 * and sends it through Request, which posts to the terminal and parses the flat reply into a
 * NameValueCollection. A reply code of "00" means success, and a missing code means no usable
 * reply. The factory methods rebuild a void or refund request from a stored PayDeviceResult, so
 * the fields Pay copies out of the reply must line up with the fields Cancel and Refund send back.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// Needs DeviceIP set before any transaction; the constructor loads it, and Port, from system
    /// settings.
    /// </summary>
    public class LANDIAxPOSA8SDevice : IPayDevice, IPayDeviceRequestFactory
    {
        #region const strings
        /// <summary>
        /// Device type key that identifies this terminal model.
        /// </summary>
        public const string DeviceType = "LD_AxPOS_A8S";

        /// <summary>
        /// BUSINESS_ID values sent to the terminal. A sale's PaymentMode holds one of the SALE_
        /// IDs, and Cancel and Refund map it to the matching VOID_ or REFUND_ ID.
        /// </summary>
        public static class BusinessIds
        {
            #region 销售 100
            public const string SALE_BANK = "100100001";
            public const string SALE_QR = "100300001";    //境内二维码消费
            public const string SALE_SCAN = "100300002";//境内二维码标签
            public const string BUSI_SALE_OCTOPUS = "900200004";
            #endregion
            #region 销售撤销 200
            public const string VOID_BANK = "200100001";
            public const string VOID_QR = "200300001";            //境内二维码消费
            public const string BUSI_VOID_OCTOPUS = "900200005";
            #endregion
            #region 退货 300
            public const string REFUND_BANK = "300100001";
            public const string REFUND_QR = "300300001";  //境内二维码消费
            #endregion
            #region 交易重印 900
            public const string MANAGER_TRANS_REPRINT = "900100010";
            #endregion
        }
        #endregion

        /// <summary>
        /// Reads the address and port once, at construction, so a settings change needs a new
        /// instance.
        /// </summary>
        public LANDIAxPOSA8SDevice()
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

            string ipaddr = systemSettingRepository.GetValue(SystemSettingKey.SingleDeviceData1) ?? string.Empty;
            int? port =null;
            int po = 0;
            // A missing or non-numeric port leaves Port null, and Request then falls back to 9801.
            if (int.TryParse(systemSettingRepository.GetValue(SystemSettingKey.SingleDeviceData2), out po))
            {
                port = po;
            }
            this.DeviceIP = ipaddr;
            this.Port = port;
        }
        /// <summary>
        /// True whenever an IP is configured; the port is not checked here.
        /// </summary>
        public bool Enable
        {
            get { return string.IsNullOrWhiteSpace(this.DeviceIP) == false; }
        }
        /// <summary>
        /// Returns false with the result message set when no IP is configured. For an unsupported
        /// transaction type it returns false and leaves result null, so callers must allow for a
        /// null result.
        /// </summary>
        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = null;
            if (string.IsNullOrEmpty(DeviceIP))
            {
                result = new PayDeviceResult { Message = "未设置设备ip，请检查！".Localize() };
                return false;
            }
            if (request.TransactionType == TransactionType.Consumption)
            {
                return Pay(request, out result);
            }
            else if (request.TransactionType == TransactionType.Cancel)
            {
                return Cancel(request, out result);
            }
            else if (request.TransactionType == TransactionType.Refund)
            {
                return Refund(request, out result);
            }
            else if (request.TransactionType == TransactionType.RePrint)
            {
                return RePrint(request, out result);
            }
            else
            {
                return false;
            }
        }

        public string DeviceIP { get; set; }

        public int? Port { get; set; }

        /// <summary>
        /// Asks the terminal to reprint the receipt of the transaction whose trace number is in
        /// OldTraceNo.
        /// </summary>
        private bool RePrint(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = new PayDeviceResult();
            if (request.TransactionType != TransactionType.RePrint)
            {
                throw new InvalidOperationException();
            }

            NameValueCollection data = null;
            data = new NameValueCollection
            { 
                { "BUSINESS_ID", BusinessIds.MANAGER_TRANS_REPRINT },
                { "ORIG_TRACE_NO", request.OldTraceNo },
                { "TRANS_TRACE_NO", GenerateTraceNo() }
            };
            // Request returns an empty collection on failure, so RetCode stays null and is treated
            // as a timeout below.
            var rc = Request(data) ?? new NameValueCollection();
            result.RetCode = rc.GetValues("REJCODE")?.FirstOrDefault();
            result.Message = rc.GetValues("REJCODE_CN")?.FirstOrDefault();
            if (result.RetCode == "00")
            {
                return true;
            }
            else
            {
                if (result.RetCode == null)
                    result.Message = "撤销失败！连接pos机超时！".Localize();
                return false;
            }
        }

        /// <summary>
        /// Sends a sale. PaymentMode goes out unchanged as BUSINESS_ID, so it must already be one
        /// of the SALE_ IDs.
        /// </summary>
        private bool Pay(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = new PayDeviceResult();
            if (request.TransactionType != TransactionType.Consumption)
            {
                throw new InvalidOperationException();
            }
            if (string.IsNullOrWhiteSpace(request.Currency))
            {

                result.Message = "未设置货币单位，请检查！".Localize();
                return false;
            }
            // AMOUNT is in minor units, rounded half away from zero and left-padded to 12 digits:
            // 12.345 gives 1234.5, then 1235, then "000000001235". A caller-supplied OldTraceNo is
            // reused as the trace number; otherwise a new one is generated.
            NameValueCollection data = new NameValueCollection
            {
                { "BUSINESS_ID", request.PaymentMode },
                { "AMOUNT", (Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero).ToString().PadLeft(12, '0')) },                        
                { "TRANS_TRACE_NO", string.IsNullOrWhiteSpace(request.OldTraceNo) ? GenerateTraceNo() : request.OldTraceNo },        
                { "TRANS_ORDER_NO", request.TicketUId },
                { "CURRENCY", request.Currency }
            };
            // A null RetCode below means Request got no usable reply, not a decline from the
            // terminal.
            var rc = Request(data) ?? new NameValueCollection();
            result.RetCode = rc.GetValues("REJCODE")?.FirstOrDefault();
            result.Message = rc.GetValues("REJCODE_CN")?.FirstOrDefault();
            if (result.RetCode == "00")
            {
                result.PaymentMode = request.PaymentMode;
                decimal money_ = 0;
                // The reply AMOUNT is in minor units: "000000001235" parses to 1235 and becomes
                // 12.35. If it does not parse, Amount is stored as "0".
                if (decimal.TryParse(rc.GetValues("AMOUNT")?.FirstOrDefault() ?? string.Empty, out money_))
                {
                    money_ *= 0.01M;
                }
                result.Amount = money_.ToString();
                // These reply fields feed CreatePayDeviceRequestBy. TRACE_NO becomes OldTraceNo
                // for a void, DATE and REF_NO identify a bank refund, and TRANS_TICKET_NO
                // identifies a QR refund.
                result.CertificateNumber = rc.GetValues("TRACE_NO")?.FirstOrDefault();
                result.Currency = rc.GetValues("CURRENCY")?.FirstOrDefault();
                result.BatchNumber = rc.GetValues("BATCH_NO")?.FirstOrDefault();
                result.MerchantNumber = rc.GetValues("MERCH_ID")?.FirstOrDefault();
                result.TerminalNumber = rc.GetValues("TER_ID")?.FirstOrDefault();
                result.TradingRefNumber = rc.GetValues("REF_NO")?.FirstOrDefault();
                result.AuthorizationNumber = rc.GetValues("AUTH_NO")?.FirstOrDefault();
                result.BankCard = rc.GetValues("CARDNO")?.FirstOrDefault();
                result.TradingDate = rc.GetValues("DATE")?.FirstOrDefault();
                result.TradingTime = rc.GetValues("TIME")?.FirstOrDefault();
                result.TransTicketNo = rc.GetValues("TRANS_TICKET_NO")?.FirstOrDefault();
                return true;
            }
            else
            {
                if (result.RetCode == null)
                    result.Message = "支付失败！网络超时！".Localize();
                return false;
            }
        }

        /// <summary>
        /// Voids an earlier sale. Only bank, QR and the BUSI_SALE_OCTOPUS mode have a void ID; any
        /// other PaymentMode is refused before anything is sent.
        /// </summary>
        private bool Cancel(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = new PayDeviceResult();
            if (request.TransactionType != TransactionType.Cancel)
            {
                throw new InvalidOperationException();
            }
            if (string.IsNullOrWhiteSpace(request.Currency))
            {
                result.Message = "未设置货币单位，请检查！".Localize();
                return false;
            }
            NameValueCollection data = null;
            string realBusinessId = string.Empty;

            // The three branches build identical forms and differ only in BUSINESS_ID.
            // ORIG_TRACE_NO must be the trace number the terminal returned for the sale.
            if (request.PaymentMode == BusinessIds.SALE_BANK)//银行卡
            {
                realBusinessId = BusinessIds.VOID_BANK;
                data = new NameValueCollection
                { 
                    { "BUSINESS_ID", realBusinessId },
                    { "AMOUNT", (Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero).ToString().PadLeft(12, '0')) },
                    { "ORIG_TRACE_NO", request.OldTraceNo },
                    { "TRANS_TRACE_NO", GenerateTraceNo() },
                    { "CURRENCY", request.Currency },                
                };
            }
            else if (request.PaymentMode == BusinessIds.SALE_QR)//微信,支付宝等
            {
                realBusinessId = BusinessIds.VOID_QR;
                data = new NameValueCollection
                { 
                    { "BUSINESS_ID", realBusinessId },
                    { "AMOUNT", (Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero).ToString().PadLeft(12, '0')) },
                    { "ORIG_TRACE_NO", request.OldTraceNo },
                    { "TRANS_TRACE_NO", GenerateTraceNo() },
                    { "CURRENCY", request.Currency },                
                };
            }
            else if (request.PaymentMode == BusinessIds.BUSI_SALE_OCTOPUS)//八达通
            {
                realBusinessId = BusinessIds.BUSI_VOID_OCTOPUS;
                data = new NameValueCollection
                { 
                    { "BUSINESS_ID", realBusinessId },
                    { "AMOUNT", (Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero).ToString().PadLeft(12, '0')) },
                    { "ORIG_TRACE_NO", request.OldTraceNo },
                    { "TRANS_TRACE_NO", GenerateTraceNo() },
                    { "CURRENCY", request.Currency },                
                };
            }
            else
            {
                result.Message = "不支持撤销！".Localize();
                return false;
            }
            // Sent only when a branch above filled data, because the else branch returns first.
            var rc = Request(data) ?? new NameValueCollection();
            result.RetCode = rc.GetValues("REJCODE")?.FirstOrDefault();
            result.Message = rc.GetValues("REJCODE_CN")?.FirstOrDefault();
            if (result.RetCode == "00")
            {
                return true;
            }
            else
            {
                if (result.RetCode == null)
                    result.Message = "撤销失败！连接pos机超时！".Localize();
                return false;
            }
        }



        /// <summary>
        /// Refunds an earlier sale. QR sales are identified by the original ticket number, and bank
        /// sales by reference number plus original date.
        /// </summary>
        private bool Refund(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = new PayDeviceResult();
            if (request.TransactionType != TransactionType.Refund)
            {
                throw new InvalidOperationException();
            }
            if (string.IsNullOrWhiteSpace(request.Currency))
            {
                result.Message = "未设置货币单位，请检查！".Localize();
                return false;
            }
            NameValueCollection data = null;
            var realBusinessId = string.Empty;
            // QR refunds send ORIG_TRANS_TICKET_NO and no reference number or date.
            if (request.PaymentMode == BusinessIds.SALE_QR)//微信,支付宝等
            {
                realBusinessId = BusinessIds.REFUND_QR;
                data = new NameValueCollection
                {
                    { "BUSINESS_ID", realBusinessId },
                    { "AMOUNT", (Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero).ToString().PadLeft(12, '0'))},
                    { "ORIG_TRANS_TICKET_NO", request.TransTicketNo }, //原交易票据号
                    { "CURRENCY", request.Currency },
                    { "TRANS_TRACE_NO", GenerateTraceNo() },
                };
            }
            else if (request.PaymentMode == BusinessIds.SALE_BANK)//银行卡
            {
                // OldDate must be exactly eight digits in yyyyMMdd form, as stored from the sale
                // reply, or the refund is refused without contacting the terminal.
                DateTime oldTradingDate;
                if(!DateTime.TryParseExact(request.OldDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out oldTradingDate))
                {
                    result.Message = "不支持退货！交易日期错误！".Localize();
                    return false;
                }
                realBusinessId = BusinessIds.REFUND_BANK;
                // Only the month and day of the original date are sent, as ORIG_DATE in MMdd form.
                data = new NameValueCollection
                {    
                    { "BUSINESS_ID", realBusinessId },      
                    { "AMOUNT", (Math.Round(request.Amount * 100, MidpointRounding.AwayFromZero).ToString().PadLeft(12, '0'))},
                    { "ORIG_REF_NO", request.OldRefNo },
                    { "ORIG_DATE",oldTradingDate.ToString("MMdd")},
                    { "CURRENCY", request.Currency },
                    { "TRANS_TRACE_NO", GenerateTraceNo() },
                };
            }
            else
            {
                result.Message = "不支持退货！".Localize();
                return false;
            }
            var rc = Request(data) ?? new NameValueCollection();
            result.RetCode = rc.GetValues("REJCODE")?.FirstOrDefault();
            result.Message = rc.GetValues("REJCODE_CN")?.FirstOrDefault();
            if (result.RetCode == "00")
            {
                return true;
            }
            else
            {
                // Unlike the other handlers, a null RetCode here keeps the null message and does
                // not substitute a timeout text.
                return false;

            }
        }

        private NameValueCollection Request(NameValueCollection postData)
        {
            var ret = new NameValueCollection();
            if (string.IsNullOrEmpty(DeviceIP))
            {
                return ret;
            }
            try
            {
                var ip = DeviceIP;

                // 9801 is used only when the port setting was missing or not numeric.
                var port = Port ?? 9801;
                var url = new Uri($"http://{ip}:{port}/trans");

                var req = (HttpWebRequest)WebRequest.Create(url);

                //请求方式Post
                req.Method = "POST";
                //内容类型
                req.ContentType = "application/x-www-form-urlencoded";

                //NameValueCollection 保存Post参数      
                StringBuilder buffer = new StringBuilder();
                // Builds "&KEY=value" for each field; the leading '&' is trimmed off before
                // encoding, giving "A=1&B=2".
                foreach (string key in postData.Keys)
                {
                    buffer.AppendFormat("&{0}={1}", key, postData.Get(key));
                }
                byte[] postData2 = Encoding.UTF8.GetBytes(buffer.ToString().Trim(new char[] { '&' }));
                using (var writer = req.GetRequestStream())
                {
                    writer.Write(postData2, 0, postData2.Length);
                }
                //服务器返回 
                string strResult = string.Empty;
                // Blocks until the terminal answers or the request fails; a failure lands in the
                // catch and yields an empty result.
                var rsp = req.GetResponse();
                using (var sr = new System.IO.StreamReader(rsp.GetResponseStream(), Encoding.UTF8))
                {
                    strResult = sr.ReadToEnd();
                }
                if (!string.IsNullOrEmpty(strResult))
                {
                    // Reads the reply as a flat object: the outer braces are stripped, the text is
                    // split on commas, then each part is split on colons with quotes trimmed from
                    // the key and the value.
                    strResult = strResult.Trim(new char[] { '{', '}' });
                    string[] kvs = strResult.Split(new char[] { ',' });
                    foreach (string item in kvs)
                    {
                        string[] kv = item.Split(new char[] { ':' });
                        // Parts without a colon are skipped instead of added with an empty value.
                        if (kv.Length > 1)
                        {
                            string key = kv[0].Trim(new char[] { '"' });
                            string val = kv[1].Trim(new char[] { '"' });
                            ret.Add(key, val);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Clear drops any pairs parsed before the failure, so callers never act on a
                // partial reply.
                LoggerFactory.GetLogger().Error($"LANDIAxPOSA8SDevice.Request:", ex);
                ret.Clear();
            }
            return ret;
        }

        /// <summary>
        /// Explicit interface implementations, reachable only through IPayDeviceRequestFactory.
        /// </summary>
        PayDeviceRequest IPayDeviceRequestFactory.CreateRefundRequest(PayDeviceResult payDeviceResult)
        {
            return CreatePayDeviceRequestBy(TransactionType.Refund, payDeviceResult);
        }

        PayDeviceRequest IPayDeviceRequestFactory.CreateCancelRequest(PayDeviceResult payDeviceResult)
        {
            return CreatePayDeviceRequestBy(TransactionType.Cancel, payDeviceResult);
        }

        /// <summary>
        /// Turns a stored sale result back into a request for a refund or a void. Returns null when
        /// the stored Amount is not a decimal, so callers must check for null.
        /// </summary>
        private PayDeviceRequest CreatePayDeviceRequestBy(TransactionType transactionType, PayDeviceResult payDeviceResult)
        {
            decimal amount = 0;
            if (!decimal.TryParse(payDeviceResult.Amount, out amount))
            {
                return null;
            }
            var systemSettingRepositoy = ObjectsContainer.GetObject<ISystemSettingRepository>();

            // Terminal and operator IDs come from current settings. The rest maps the sale reply
            // back: CertificateNumber becomes OldTraceNo for a void, TradingDate and
            // TradingRefNumber become OldDate and OldRefNo for a bank refund, and TransTicketNo is
            // used for a QR refund.
            var request = new PayDeviceRequest
            {
                PosId = systemSettingRepositoy.GetValue(SystemSettingKey.CardPOSId),
                OperId = systemSettingRepositoy.GetValue(SystemSettingKey.CardPOSMerchantId),
                TransactionType = transactionType,
                Amount = amount,
                OldDate = payDeviceResult.TradingDate,
                OldRefNo = payDeviceResult.TradingRefNumber,
                AuthorizationNumber = payDeviceResult.AuthorizationNumber,
                BatchNumber = payDeviceResult.BatchNumber,
                InvoiceNumber = payDeviceResult.InvoiceNumber,
                MerchantTradeNumber = payDeviceResult.MerchantTradeNumber,
                Currency = payDeviceResult.Currency,
                PaymentMode = payDeviceResult.PaymentMode,
                OldTraceNo = payDeviceResult.CertificateNumber,
                TransTicketNo = payDeviceResult.TransTicketNo

            };
            return request;
        }

        /// <summary>
        /// Each call produces a new trace number for the outgoing transaction.
        /// </summary>
        private string GenerateTraceNo()
        {
            var uid = UIdGenerator.CreateNew().ToString();
            // Keeps at most the first 18 characters of the generated ID; a shorter ID is returned
            // whole.
            return uid.Substring(0, Math.Min(uid.Length, 18));
        }
    }
}
