/*
 * Drives card and code payments through several external payment devices and turns their replies
 * into UnionPayResult objects. Each static property lazily builds one CallGmc per PayDeviceType,
 * and every instance runs the same code, branching on _componentType. Payment, BackPay, Reprint
 * and SettleAccount each fix a transaction code, read the terminal and operator numbers from
 * system settings, and call Submit. Submit adjusts the codes per device, builds the request,
 * dispatches to the matching device component and returns its raw text. reply then decodes that
 * text by the device's layout, and Print afterwards queues the receipt text the device left in a
 * file on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;
using PosTouch.P;

namespace PosTouch.UnionPay
{
    class CallGmc
    {
        /// <summary>
        /// The device this instance talks to. The private constructor sets it once, and reply,
        /// Submit and Print use it to pick the reply layout, the call path and the receipt file.
        /// </summary>
        private PayDeviceType _componentType;

        /// <summary>
        /// One cached instance per device type; each field stays null until its property is first
        /// read.
        /// </summary>
        private static CallGmc gmc;

        private static CallGmc gmcK;

        private static CallGmc gmcTK;

        private static CallGmc jlk;

        private static CallGmc jlk_jf;

        private static CallGmc gmc_ABCSoftPos;

        private static CallGmc gmc_MisPos;

        private static CallGmc _lKLCodePay;

        private static CallGmc _ld_A8;

        private static CallGmc _jLPay;

        private static CallGmc _ld_E520POS;

        /// <summary>
        /// Private, so callers get instances only through the properties below, one per device
        /// type.
        /// </summary>
        private CallGmc(PayDeviceType componentType)
        {
            _componentType = componentType;
        }

        /// <summary>
        /// Created on first access and reused afterwards, so every caller of GMC shares one
        /// instance tied to CCBPos; the other properties follow the same pattern for their own
        /// device type.
        /// </summary>
        public static CallGmc GMC
        {
            get
            {
                if (gmc == null)
                {
                    gmc = new CallGmc(PayDeviceType.CCBPos);
                }
                return gmc;
            }
        }

        public static CallGmc GMCK
        {
            get
            {
                if (gmcK == null)
                {
                    gmcK = new CallGmc(PayDeviceType.YFCCBPos);
                }
                return gmcK;
            }
        }

        public static CallGmc GMCTK
        {
            get
            {
                if (gmcTK == null)
                {
                    gmcTK = new CallGmc(PayDeviceType.GMCTK);
                }
                return gmcTK;
            }
        }

        public static CallGmc JLK
        {
            get
            {
                if (jlk == null)
                {
                    jlk = new CallGmc(PayDeviceType.JLK);
                }
                return jlk;
            }
        }

        public static CallGmc JLK_JF
        {
            get
            {
                if (jlk_jf == null)
                {
                    jlk_jf = new CallGmc(PayDeviceType.JLK_JF);
                }
                return jlk_jf;
            }
        }

        public static CallGmc GMC_ABCSoftPos
        {
            get
            {
                if (gmc_ABCSoftPos == null)
                {
                    gmc_ABCSoftPos = new CallGmc(PayDeviceType.ABCSoftPos);
                }
                return gmc_ABCSoftPos;
            }
        }

        public static CallGmc GMC_MisPos
        {
            get
            {
                if (gmc_MisPos == null)
                {
                    gmc_MisPos = new CallGmc(PayDeviceType.MisPos);
                }
                return gmc_MisPos;
            }
        }

        public static CallGmc LKLPay
        {
            get
            {
                if (_lKLCodePay == null)
                {
                    _lKLCodePay = new CallGmc(PayDeviceType.LklPay);
                }
                return _lKLCodePay;
            }
        }

        public static CallGmc LD_A8
        {
            get
            {
                if (_ld_A8 == null)
                {
                    _ld_A8 = new CallGmc(PayDeviceType.LD_A8);
                }
                return _ld_A8;
            }
        }

        public static CallGmc JLPay
        {
            get
            {
                if (_jLPay == null)
                {
                    _jLPay = new CallGmc(PayDeviceType.JLPay);
                }
                return _jLPay;
            }
        }

        public static CallGmc LD_E520POS
        {
            get
            {
                if (_ld_E520POS == null)
                {
                    _ld_E520POS = new CallGmc(PayDeviceType.LD_E520);
                }
                return _ld_E520POS;
            }
        }

        /// <summary>
        /// 终端编号
        /// </summary>
        private string posId
        {
            // Read from the system settings repository on every access rather than cached, so a
            // changed setting applies to the next transaction; a missing setting gives an empty
            // string.
            get
            {
                return PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>().GetValue(SystemSettingKey.UnionPaySerialCode, "");
            }
        }
        /// <summary>
        /// 操作员号
        /// </summary>
        private string operId
        {
            // Same lookup as posId, for the operator number, with the same empty-string default.
            get
            {
                return PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>().GetValue(SystemSettingKey.UnionPayOperIDCode, "");
            }
        }

        /// <summary>
        /// Decodes the raw device reply into a UnionPayResult, with one branch per device group: a
        /// tolerant fixed-width reader for the JLPay family, JSON for LD_E520 and LD_A8, and a
        /// strict fixed-width reader for every other device. An empty or null reply returns the
        /// new, unfilled UnionPayResult.
        /// </summary>
        private UnionPayResult reply(string response)
        {
            UnionPayResult unionPayResult = new UnionPayResult();

            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    string responseMsg = response;
                    // These devices reply with fixed-width fields read in order; a CCBPos or YFCCBPos
                    // uses this layout when the JLPay device is present, because Submit routes it
                    // there.
                    if (_componentType == PayDeviceType.JLPay || _componentType == PayDeviceType.JLPayFore
                        || ((_componentType == PayDeviceType.CCBPos || _componentType == PayDeviceType.YFCCBPos) && JLPayDevice.IsExist))
                    {
                        // f returns the next len characters and consumes them from responseMsg, so
                        // fields must be read strictly in order. It never throws on short input.
                        // When fewer than len characters remain, it returns the whole remainder.
                        // When len is not less than the remainder, nothing is consumed, so every
                        // later field repeats that same tail.
                        Func<int, string> f = delegate (int len)
                        {
                            string value;
                            if (len <= responseMsg.Length)
                            {
                                value = responseMsg.Substring(0, len);
                            }
                            else
                            {
                                value = responseMsg;
                            }
                            if (len < responseMsg.Length)
                            {
                                responseMsg = responseMsg.Substring(len);
                            }
                            return value;
                        };

                        // Field widths in order are 2, 19, 1 skipped, 12, 4 skipped, then 6 each
                        // for Lrc, OrderUId, AuthorizationNumber, CertificateNumber and
                        // BatchNumber, then 14, 12, 15, 8 and 40. A complete reply is therefore
                        // 157 characters, with BankCard at offsets 2 to 20 and Amount at offsets
                        // 22 to 33.
                        unionPayResult.RetCode = f(2);
                        unionPayResult.BankCard = f(19);
                        // Discarded; this call only steps over the one character between card and
                        // amount.
                        f(1);
                        unionPayResult.Amount = f(12);
                        // Steps over four characters before the six-character Lrc field.
                        f(4);
                        unionPayResult.Lrc = f(6);
                        if (_componentType == PayDeviceType.JLPay)
                        {
                            // For JLPay itself, the Lrc read from the reply is replaced by the
                            // constant "005"; CCBPos, YFCCBPos and JLPayFore keep the value read.
                            unionPayResult.Lrc = "005";
                        }
                        unionPayResult.OrderUId = f(6);
                        unionPayResult.AuthorizationNumber = f(6);
                        unionPayResult.CertificateNumber = f(6);
                        unionPayResult.BatchNumber = f(6);
                        unionPayResult.TradingDate = f(14);
                        unionPayResult.TradingRefNumber = f(12);
                        unionPayResult.MerchantNumber = f(15);
                        unionPayResult.TerminalNumber = f(8);
                        unionPayResult.MerchantNumber = f(40);
                        // CreateDate is the local time of decoding, not a time taken from the
                        // reply.
                        unionPayResult.CreateDate = DateTime.Now;
                    }
                    else if (_componentType == PayDeviceType.LD_E520)
                    {
                        // This device replies in JSON. Its PayDeviceResult fields are copied
                        // across one by one, and any field not copied keeps whatever the new
                        // UnionPayResult started with.
                        PayDeviceResult payDeviceResult = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<PayDeviceResult>(responseMsg, null);
                        unionPayResult.RetCode = payDeviceResult.RetCode;
                        unionPayResult.BankNO = payDeviceResult.BankNO;
                        unionPayResult.BankCard = payDeviceResult.BankCard;
                        unionPayResult.TradingRefNumber = payDeviceResult.TradingRefNumber;
                        unionPayResult.BatchNumber = payDeviceResult.BatchNumber;
                        unionPayResult.Amount = payDeviceResult.Amount;
                        unionPayResult.Message = payDeviceResult.Message;
                        unionPayResult.CertificateNumber = payDeviceResult.CertificateNumber;
                        unionPayResult.CreateDate = payDeviceResult.CreateDate;
                    }
                    else if (_componentType == PayDeviceType.LD_A8)
                    {
                        // Same JSON mapping as LD_E520, plus MerchantTradeNumber and
                        // InvoiceNumber.
                        PayDeviceResult payDeviceResult = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<PayDeviceResult>(responseMsg, null);
                        unionPayResult.RetCode = payDeviceResult.RetCode;
                        unionPayResult.BankNO = payDeviceResult.BankNO;
                        unionPayResult.BankCard = payDeviceResult.BankCard;
                        unionPayResult.TradingRefNumber = payDeviceResult.TradingRefNumber;
                        unionPayResult.BatchNumber = payDeviceResult.BatchNumber;
                        unionPayResult.Amount = payDeviceResult.Amount;
                        unionPayResult.Message = payDeviceResult.Message;
                        unionPayResult.CertificateNumber = payDeviceResult.CertificateNumber;
                        unionPayResult.CreateDate = payDeviceResult.CreateDate;
                        unionPayResult.MerchantTradeNumber = payDeviceResult.MerchantTradeNumber;
                        unionPayResult.InvoiceNumber = payDeviceResult.InvoiceNumber;
                    }
                    else
                    {
                        // Strict layout: each Substring throws once the reply is too short, so a
                        // truncated reply ends in the catch below with only the earlier fields
                        // filled. The fixed widths before the message are 2, 4, 20, 6 and 12, so
                        // the message starts at offset 44.
                        unionPayResult.RetCode = responseMsg.Substring(0, 2);
                        responseMsg = responseMsg.Substring(2);
                        unionPayResult.BankNO = responseMsg.Substring(0, 4);
                        responseMsg = responseMsg.Substring(4);
                        unionPayResult.BankCard = responseMsg.Substring(0, 20);
                        responseMsg = responseMsg.Substring(20);
                        unionPayResult.CertificateNumber = responseMsg.Substring(0, 6);
                        responseMsg = responseMsg.Substring(6);
                        unionPayResult.Amount = responseMsg.Substring(0, 12);
                        responseMsg = responseMsg.Substring(12);
                        // The message is whatever StringHelper.SubStr returns for a limit of 40,
                        // and the reader advances by that string's Length. Every later field's
                        // offset therefore depends on the message as returned.
                        string strMsg = StringHelper.SubStr(responseMsg, 40);
                        unionPayResult.Message = strMsg;
                        responseMsg = responseMsg.Substring(strMsg.Length);
                        unionPayResult.MerchantNumber = responseMsg.Substring(0, 15);
                        responseMsg = responseMsg.Substring(15);
                        unionPayResult.TerminalNumber = responseMsg.Substring(0, 8);
                        responseMsg = responseMsg.Substring(8);
                        unionPayResult.BatchNumber = responseMsg.Substring(0, 6);
                        responseMsg = responseMsg.Substring(6);
                        // Date (four characters) and time (six) are separate fields here, unlike
                        // the single 14-character TradingDate of the JLPay layout.
                        unionPayResult.TradingDate = responseMsg.Substring(0, 4);
                        responseMsg = responseMsg.Substring(4);
                        unionPayResult.TradingTime = responseMsg.Substring(0, 6);
                        responseMsg = responseMsg.Substring(6);
                        unionPayResult.TradingRefNumber = responseMsg.Substring(0, 12);
                        responseMsg = responseMsg.Substring(12);
                        unionPayResult.AuthorizationNumber = responseMsg.Substring(0, 6);
                        responseMsg = responseMsg.Substring(6);
                        unionPayResult.SettlementDate = responseMsg.Substring(0, 4);
                        responseMsg = responseMsg.Substring(4);
                        // Lrc is the last field, three characters; anything after it is ignored.
                        unionPayResult.Lrc = responseMsg.Substring(0, 3);
                        unionPayResult.CreateDate = DateTime.Now;
                    }
                }
                catch (Exception ex)
                {
                    // The raw reply is logged with the error and no exception leaves this method,
                    // so a failed decode shows only as fields left unfilled in the returned
                    // result.
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("银联付款后返回数据记录错误：" + ex.Message + "\r\n数据：" + response);
                }
            }

            return unionPayResult;
        }

        /// <summary>
        /// Turns a decimal amount into the 12-digit, zero-padded count of hundredths sent to the
        /// devices. For example, 12.345 rounds away from zero to 12.35, becomes 1235 and is
        /// returned as "000000001235". Digits beyond twelve are not cut off.
        /// </summary>
        public static string formatAmount(decimal amount)
        {
            amount = Math.Round(amount, 2, MidpointRounding.AwayFromZero);
            return Convert.ToInt64(amount * 100).ToString().PadLeft(12, '0');
        }

        /// <summary>
        /// Sale with code "00", today's date as yyyyMMdd, the formatted amount and no original
        /// reference or trace number. isRefund is passed through; on the JLPay-backed paths in
        /// Submit it turns the code into "05".
        /// </summary>
        public UnionPayResult Payment(
            decimal amount,
            string lrc,
            string apptype = "01",
            string qrcode = "",
            long ticketUid = 0,
            bool isRefund = false
           )
        {
            //以下是定额交易
            UnionPayResult unionPayResult = new UnionPayResult();
            try
            {
                //交易日期  8位（fixed) YYYYMMDD 交易发起日期
                string OldDate = DateTime.Now.ToString("yyyyMMdd");
                string str = Submit(apptype, posId, operId, "00",
                    formatAmount(amount),
                    OldDate, "", "", lrc, qrcode, ticketUid, "", "", isRefund);
                unionPayResult = reply(str);
            }
            catch (Exception ex)
            {
                // Covers failures outside Submit, such as reading the settings. Submit catches its
                // own errors and returns an empty string, so a device failure also ends as an
                // unfilled result rather than an exception.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("使用银联消费时出错：" + ex.Message);
            }

            return unionPayResult;
        }

        /// <summary>
        /// Void or refund of an earlier transaction, sent with code "01". Unlike in Payment, amount
        /// is passed as given, so the caller supplies it already in the device's format, for
        /// example from formatAmount. Submit receives isRefund as true on every call from here.
        /// </summary>
        public UnionPayResult BackPay(
            string amount,
            string oldTraceNo,
            string lrc,
            string oldRefNo = " ",
            string date = " ",
            string apptype = "01",
            string qrcode = "",
            long ticketUid = 0,
            string oldAuthcode = "",
            string oldTime = "",
            string batchNumber = "",
            string merTradeNo = "",
            string invoiceNumber = "",
            string ticketPaymentUid = "",
            bool reverse = false
            )
        {
            //以下是定额交易
            UnionPayResult unionPayResult = new UnionPayResult();
            try
            {
                string payCode = null;
                // With a ticketPaymentUid, the pay method code comes from the matching payment of
                // ticket ticketUid. A null anywhere in the lookup chain, or no matching payment,
                // gives an empty code.
                if (!string.IsNullOrEmpty(ticketPaymentUid))
                {
                    var tpMap = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ITicketPaymentRepository>()?.GetTicketPaymentsByTicketUId(ticketUid)?.Where(o => o.UId.ToString() == ticketPaymentUid)?.FirstOrDefault()?.PayMethodCode;
                    payCode = tpMap != null ? tpMap.ToString() : "";
                }
                else
                {
                    // Without a ticketPaymentUid, the JLPay devices reuse lrc as the pay code and
                    // every other device sends none.
                    if (_componentType == PayDeviceType.JLPay || _componentType == PayDeviceType.JLPayFore)
                    {
                        payCode = lrc;
                    }
                    else
                    {
                        payCode = "";
                    }
                }
                // oldDate is the caller's date, which defaults to a single space. reverse is
                // forwarded, and only the LD_A8 path in Submit reads it.
                string str = Submit(apptype, posId, operId, "01",
                    amount,
                    date, oldRefNo, oldTraceNo, lrc, qrcode, ticketUid, oldAuthcode, oldTime, true, payCode, batchNumber, merTradeNo, invoiceNumber, "", reverse);
                unionPayResult = reply(str);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("使用银联撤销时出错：" + ex.Message);
            }

            return unionPayResult;
        }

        public UnionPayResult Reprint(
            string oldTraceNo,
            string lrc,
            string apptype = "01",
            string qrcode = "",
            long ticketUid = 0
            )
        {
            //以下是定额交易
            UnionPayResult unionPayResult = new UnionPayResult();
            try
            {
                // Reprint of a past receipt with code "04", identified only by oldTraceNo; amount
                // and dates are sent empty.
                string str = Submit(apptype, posId, operId, "04",
                    "",
                    "", "", oldTraceNo, lrc, qrcode, ticketUid);
                unionPayResult = reply(str);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("使用银联重打时出错：" + ex.Message);
            }

            return unionPayResult;
        }

        public UnionPayResult SettleAccount(
            string lrc,
            string apptype = "01",
            string qrcode = "",
            long ticketUid = 0
            )
        {
            UnionPayResult unionPayResult = new UnionPayResult();
            try
            {
                // Settlement with code "06"; oldDate and oldRefNo are single spaces, while
                // oldTraceNo and amount are empty strings.
                string str = Submit(apptype, posId, operId, "06",
                    "",
                    " ", " ", "", lrc, qrcode, ticketUid);
                unionPayResult = reply(str);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("进行银联结算时出错：" + ex.Message);
            }

            return unionPayResult;
        }

        private string Submit(
            string appType,
            string posId,//机器第一次输入的id
           string operId,
           string transType,
           string amount,
           string oldDate,
           string oldRefNo,
           string oldTraceNo,
           string lrc,
           string qrCode,
           long ticketUid,
           string oldAuthcode = "",
           string oldTime = "",
           bool isRefund = false,
           string payCode = "",
           string batchNumber = "",
           string merTradeNo = "",
           string invoiceNumber = "",
           string ticketPaymentId = "",
            bool reverse = false
            )
        {
            // Sends one request to the device chosen by _componentType and returns its raw reply
            // text. Transaction codes are adjusted per device first, then the request string is
            // built, then the device call fills or replaces res. Any exception is logged and
            // yields an empty string, which reply turns into an unfilled result.
            string response = "";
            try
            {
                // JLK_JF uses its own codes: a sale "00" becomes "10" and a void "01" becomes
                // "11". Other codes pass unchanged.
                if (_componentType == PayDeviceType.JLK_JF)//通卡计费
                {
                    if (transType == "00")
                    {
                        transType = "10";
                    }
                    if (transType == "01")
                    {
                        transType = "11";
                    }
                }
                else if (_componentType == PayDeviceType.JLK && transType == "00")
                {
                    // A JLK sale sends a fixed reference number in place of the empty one that
                    // Payment supplies.
                    oldRefNo = "111111111111";
                }
                else if (appType == "00" && transType == "00")
                {
                    // For devices other than JLK_JF and JLK, a sale with appType "00" gets fixed
                    // reference and trace numbers.
                    oldRefNo = "111111111111";
                    oldTraceNo = "000011";
                }
                else if (_componentType == PayDeviceType.JLPay
                    || _componentType == PayDeviceType.JLPayFore
                    )
                {
                    // The JLPay devices send a void as "05". This else-if is reached only when the
                    // branches above did not match, and for code "01" none of them ever does.
                    if (transType == "01")
                    {
                        transType = "05";
                    }
                }

                // The QR field is right-padded with spaces to 50 characters, and longer codes pass
                // unchanged. The padded value goes into the request string and to the device calls
                // that take a QR code; LD_A8 clears it before its own call.
                qrCode = qrCode.PadRight(50);

                UmsData umsData = new UmsData();
                UmsData.AppType = appType;
                UmsData.PosId = posId;
                UmsData.OperId = operId;
                UmsData.TransType = transType;
                UmsData.Amount = amount;
                UmsData.OldDate = oldDate;
                UmsData.OldRefNo = oldRefNo;
                UmsData.OldTraceNo = oldTraceNo;
                UmsData.LRC = lrc;
                UmsData.QRCode = qrCode;
                // Only the calls that take req use this request string: the GmcComponent,
                // GmcTKComponent and JLKComponent paths. The other devices receive the individual
                // values instead.
                string req = umsData.GetAllElement(umsData);

                // Passed to the component calls that take res. The CallOldDevice calls instead
                // return a builder that replaces this one. A device type with no case below leaves
                // it empty, so the response is an empty string.
                System.Text.StringBuilder res = new System.Text.StringBuilder(512);
                switch (_componentType)
                {
                    case PayDeviceType.CCBPos:
                    case PayDeviceType.YFCCBPos:
                        // When the JLPay device is present, CCBPos and YFCCBPos are served by it,
                        // which is why reply decodes them with the JLPay layout. This path passes
                        // the date without oldTime, and an empty string where the JLPay case
                        // passes lrc.
                        if (PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices.JLPayDevice.IsExist)
                        {
                            // A refund goes out as "05" whatever code was chosen above; for
                            // example, BackPay's "01" becomes "05".
                            transType = isRefund ? "05" : transType;
                            res = PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices.JLPayDevice.CallOldDevice(posId, operId, transType, amount, oldDate, oldRefNo, oldTraceNo, ticketUid,
                                qrCode, "",
                                payCode, batchNumber, merTradeNo);
                        }
                        else
                        {
                            // Gets both the request string and the separate values; GmcComponent
                            // decides between its own library and the fallback component.
                            GmcComponent.Payment(posId, operId, transType, amount, oldDate, oldRefNo, oldTraceNo, lrc, req, res);
                        }
                        break;
                    case PayDeviceType.GMCTK:
                        GmcTKComponent.bankall(req, res);
                        break;
                    case PayDeviceType.JLK:
                    case PayDeviceType.JLK_JF:
                        JLKComponent.bankall(req, res);
                        break;
                    case PayDeviceType.ABCSoftPos:
                        GmcABCSoftPosComponent.Payment(posId, operId, transType, amount, oldDate, oldRefNo, oldTraceNo, lrc, res);
                        break;
                    case PayDeviceType.MisPos:
                        GmcMisPosComponent.Payment(posId, operId, transType, amount, oldDate, oldRefNo, oldTraceNo, lrc, res, ticketUid, qrCode, oldAuthcode, oldTime);
                        break;
                    case PayDeviceType.JLPay:
                        // Same refund rule as the CCBPos path; here oldDate and oldTime are joined
                        // into one date-time value.
                        transType = isRefund ? "05" : transType;
                        res = PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices.JLPayDevice.CallOldDevice(posId, operId, transType, amount, oldDate + oldTime, oldRefNo, oldTraceNo, ticketUid,
                                qrCode, lrc,
                                payCode, batchNumber, merTradeNo);
                        break;
                    case PayDeviceType.LD_E520:
                        // A new device object is created for each request, and it also receives
                        // the joined date and time.
                        ICBCMISPayDevice ICBCMISPayDevice = new ICBCMISPayDevice();
                        res = ICBCMISPayDevice.CallOldDevice(posId, operId, transType, amount, oldDate + oldTime, oldRefNo, oldTraceNo, ticketUid,
                                qrCode, lrc,
                                payCode);
                        break;
                    case PayDeviceType.LD_A8:
                        // A reversal uses code "02" instead of the void code. invoiceNumber
                        // reaches a device only on this path, and the QR code is cleared first.
                        transType = reverse ? "02" : transType;
                        LianDiA8PayDevice a8PayDevice = new LianDiA8PayDevice();
                        qrCode = "";
                        res = a8PayDevice.CallOldDevice(posId, operId, transType, amount, oldDate, oldRefNo, oldTraceNo, batchNumber, ticketUid,
                            payCode, invoiceNumber, oldAuthcode, qrCode, merTradeNo);
                        break;

                }
                response = res.ToString();
            }
            catch (Exception ex)
            {
                // Logged without rethrowing. response is still empty here, because it is assigned
                // only after a device call completes.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("正在提交银联交易数据并等待反馈中出错：" + ex.Message);
            }
            return response;
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        public void Print()
        {
            // Picks the receipt file the device writes. Device types not listed, such as MisPos,
            // JLPay and LD_A8, use this default path.
            string label = @"C:\gmc\receipt.txt";

            switch (_componentType)
            {
                case PayDeviceType.CCBPos:
                    label = @"C:\gmc\bank\receipt.txt";
                    break;
                case PayDeviceType.YFCCBPos:
                    label = @"C:\gmc\yfcard\receipt.txt";
                    break;
                case PayDeviceType.GMCTK:
                    label = @"C:\gmc_tk\receipt.txt";
                    break;
                case PayDeviceType.JLK:
                case PayDeviceType.JLK_JF:
                    label = @"C:\jlk\receipt.txt";
                    break;
                case PayDeviceType.ABCSoftPos:
                    label = @"C:\gmc\toprint.txt";
                    break;
                case PayDeviceType.LD_E520:
                    label = @"C:\gmc\ICBC\P_TackSingle.txt";
                    break;
            }

            if (File.Exists(label))
            {
                //读取小票内容
                string print = File.ReadAllText(label, Encoding.Default);

                // A blank file is skipped silently, unlike a missing one, which is logged below.
                if (!string.IsNullOrEmpty(print.Trim()))
                {
                    // Only ABCSoftPos maps to this path. Its text is split on "CUT" in any letter
                    // case, and at most the first two non-blank pieces are queued, each with
                    // trailing whitespace trimmed. For example, pieces "A", blank, "B", "C" queue
                    // A and B.
                    if (label == @"C:\gmc\toprint.txt")
                    {
                        //CCBSoftPos 中一个小票内容分两部分，走两次AddTicketItem
                        string[] prints = System.Text.RegularExpressions.Regex.Split(print, "CUT", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        int index = 0;
                        foreach (string pr in prints)
                        {
                            if (!string.IsNullOrEmpty(pr.Trim()) && index < 2)
                            {
                                index++;
                                AppPrinter.getAppPrinter().AddTicketItem("", new TextTemp(pr.TrimEnd()));
                            }
                        }
                        //清空内容
                        FileStream fs1 = new FileStream(label, System.IO.FileMode.Truncate, System.IO.FileAccess.ReadWrite);
                        // Truncating the file to zero length keeps the file but makes the next
                        // Print find it blank, so the same receipt is not queued twice.
                        fs1.Close();
                    }
                    else
                    {
                        // Every other device queues the whole file as a single ticket item.
                        AppPrinter.getAppPrinter().AddTicketItem("", new TextTemp(print));
                    }
                    // Only CCBPos and YFCCBPos delete the file after queuing. For the remaining
                    // devices other than ABCSoftPos the text stays, and calling Print again queues
                    // it again.
                    if (_componentType == PayDeviceType.CCBPos || _componentType == PayDeviceType.YFCCBPos)
                    {
                        //打印完毕之后删除
                        File.Delete(label);
                    }
                }
            }
            else
            {
                // A missing receipt file is only logged; nothing is queued and no exception is
                // thrown.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("没有找到银联交易小票，无法打印：" + label);
            }
        }
    }
}
