/*
 * Reverses the device-side payments of a ticket when its checkout is undone. Reverse checks the
 * inputs, refuses tickets that have a stored success result and more than one payment, then calls
 * ReverseUnionPay for each payment and stops at the first failure. ReverseUnionPay tries, one
 * after another, a GMC-family device chosen by payment method, the AllinPay device, a configured
 * universal electronic pay plugin, and Lakala through LKLRefund. Each path fetches the stored
 * success result by the ticket's Sn before calling its device. Results are tri-state: true
 * reversed, false failed with a message, null nothing to reverse.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices;
using PosTouch.AllinPay;
using PosTouch.UnionPay;
using PosTouch.UniversalElectronicPay;
using System;
using System.Collections.Generic;
using System.Linq;
using Ticket = PeltaLin.Domain.Objects.Ticket;

namespace PosTouch.ViewModels.Payments
{
    class PosDeviceService
    {
        /// <summary>
        /// 使用POS设备反结账
        /// </summary>
        /// <param name="ticket">小票</param>
        /// <param name="ticketPayments">小票的支付方式</param>
        /// <returns>是否撤销成功，空代表不需要撤销，不支持该支付方式。</returns>
        public bool? Reverse(Ticket ticket, IEnumerable<TicketPayment> ticketPayments, out string message)
        {
            // Assigned first so the out parameter is set on every early return.
            message = string.Empty;

            // A missing ticket is reported as null, meaning no reversal was attempted.
            if (ticket == null)
            {
                return null;
            }

            // Null payments are treated as an empty list, so the loop is skipped and null comes
            // back.
            if (ticketPayments == null)
            {
                ticketPayments = new List<TicketPayment>();
            }

            // The stored result is looked up by the ticket's serial number; its presence marks a
            // ticket paid through a device.
            var unionPayResult = UnionPayResultManager.GetUnionPaySuccessResultByOrderId(ticket.Sn);

            // Such a ticket with two or more payments, for example one device payment plus cash,
            // is refused with false before any device is called.
            if (unionPayResult != null && ticketPayments.Count() > 1)
            {
                message = LocalizeExtensions.Localize("不支持反结账！");
                return false;
            }

            bool? result = null;
            // Message is overwritten by each call, so after the loop it holds the text from the
            // last payment processed.
            foreach (TicketPayment ticketPayment in ticketPayments)
            {
                // needPrint is true, so device paths that honour it print a slip.
                var reverseResult = ReverseUnionPay(ticket, ticketPayment, true, out message);
                // The first false ends the loop; payments reversed earlier in the loop are not
                // undone here.
                if (reverseResult == false)
                {
                    return false;
                }
                if (reverseResult == true)
                {
                    result = true;
                }
            }
            // result is set when any payment is reversed, so only a no-op comes back as null.
            return result;
        }

        /// <summary>
        /// Reverses a single payment by running each device path in turn; a later path that applies
        /// overwrites result and message from an earlier one.
        /// </summary>
        private bool? ReverseUnionPay(Ticket ticket, TicketPayment ticketPayment, bool needPrint, out string message)
        {
            bool? result = null;
            message = string.Empty;
            // The GMC-family block only runs when at least one of these device components is
            // present.
            if (GmcComponent.IsExist || GmcABCSoftPosComponent.IsExist || GmcMisPosComponent.IsExist || JLPayDevice.IsExist || ICBCMISPayDevice.IsExist || LianDiA8PayDevice.IsExist)
            {
                CallGmc gmc = null;
                // "01" is the default operation type; only the UnionPay scan-code branch switches
                // it to "00".
                string operType = "01";
                // These stay null except for the LD A8 codes, so the ?? fallbacks below then use
                // the merchant number and the formatted CreateDate.
                string backTicket = null;
                string backDateTime = null;
                // The first matching branch wins, matching either the method name or its numeric
                // code; an unmatched method leaves gmc null and the block is skipped.
                if (ticketPayment.PayMethod == PayMethod.Wechatpaycod.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.Wechatpaycod)
                {
                    gmc = CallGmc.GMC;
                }
                else if (ticketPayment.PayMethod == PayMethod.Unionpaycod.ToString() || ticketPayment.PayMethod == PayMethod.Unionpaybycode.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.Unionpaybycode)
                {
                    //退款退货类型
                    operType = "00";
                    //退款扫码支付
                    gmc = CallGmc.GMCK;
                }
                else if (ticketPayment.PayMethod == PayMethod.JLpaycod.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.JLpaycod)
                {
                    gmc = CallGmc.GMCTK;
                }
                else if (ticketPayment.PayMethod == PayMethod.JLpaycodok.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.JLpaycodok)
                {
                    gmc = CallGmc.JLK;
                }
                else if (ticketPayment.PayMethod == PayMethod.JLpaycodok_jf.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.JLpaycodok_jf)
                {
                    gmc = CallGmc.JLK_JF;
                }
                else if (ticketPayment.PayMethod == PayMethod.NightManagement.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.NightManagement)
                {
                    gmc = CallGmc.GMC_ABCSoftPos;
                }
                else if (ticketPayment.PayMethod == PayMethod.MIS.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.MIS)
                {
                    gmc = CallGmc.GMC_MisPos;
                }
                else if (ticketPayment.PayMethod == PayMethod.JLPay.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.JLPay)
                {
                    gmc = CallGmc.JLPay;
                }
                else if (ticketPayment.PayMethod == PayMethod.LDE520POS.ToString() || ticketPayment.PayMethodCode == (int)PayMethod.LDE520POS)
                {
                    gmc = CallGmc.LD_E520POS;
                }
                else if (ticketPayment.PayMethodCode == -1325 || ticketPayment.PayMethodCode == -1326 || ticketPayment.PayMethodCode == -1327 || ticketPayment.PayMethodCode == -1328 || ticketPayment.PayMethodCode == -1329)
                {
                    gmc = CallGmc.LD_A8;
                }


                if (gmc != null)
                {
                    var orderId = ticket.Sn;
                    var unionPayResult = UnionPayResultManager.GetUnionPaySuccessResultByOrderId(orderId);
                    // Only a stored result whose RetCode is "00" is reversed; otherwise result
                    // stays null.
                    if (unionPayResult != null && unionPayResult.RetCode == "00")
                    {
                        //联迪 A8 退款需要商户订单号和日期
                        if (ticketPayment.PayMethodCode == -1325 || ticketPayment.PayMethodCode == -1326 || ticketPayment.PayMethodCode == -1327 || ticketPayment.PayMethodCode == -1328 || ticketPayment.PayMethodCode == -1329)
                        {
                            backTicket = unionPayResult.MerchantTradeNumber;
                            backDateTime = unionPayResult.TradingDate;
                        }
                        //金联储退款type区分
                        if (!(ticketPayment.PayMethod == PayMethod.JLPay.ToString() || ticketPayment.PayMethod == PayMethod.LDE520POS.ToString()))
                        {
                            // The return value replaces unionPayResult, so the checks below read
                            // the reversal response, not the original payment.
                            unionPayResult = gmc.BackPay(unionPayResult.Amount, unionPayResult.CertificateNumber,
                            unionPayResult.Lrc, unionPayResult.TradingRefNumber, backDateTime ?? unionPayResult.CreateDate.ToString("yyyyMMdd"),
                            operType, "", ticket?.UId ?? UIdGenerator.CreateNew(), unionPayResult.AuthorizationNumber,
                            unionPayResult.CreateDate.ToString("HHmmss"), unionPayResult.BatchNumber, backTicket ?? unionPayResult.MerchantNumber, unionPayResult.InvoiceNumber, ticketPayment.Uid);
                        }
                        else
                        {
                            // Next's upper bound is exclusive, so the Lrc is a three-digit number
                            // from 100 to 998.
                            string lrc = new Random().Next(100, 999).ToString();
                            unionPayResult = gmc.BackPay(unionPayResult.Amount, unionPayResult.CertificateNumber,
                                lrc, unionPayResult.TradingRefNumber, backDateTime ?? unionPayResult.CreateDate.ToString("yyyyMMdd"),
                                operType, "", ticket?.UId ?? UIdGenerator.CreateNew(), unionPayResult.AuthorizationNumber,
                                unionPayResult.CreateDate.ToString("HHmmss"), unionPayResult.BatchNumber, backTicket ?? unionPayResult.MerchantNumber, unionPayResult.InvoiceNumber, ticketPayment.Uid);
                        }
                        // A failed reversal sets false and the message, and the later assignment
                        // keeps result false.
                        if (unionPayResult.RetCode != "00")
                        {
                            message = "银联操作：" + unionPayResult.Message;
                            result = false;
                        }
                        // Printing happens whether or not the reversal succeeded.
                        if (needPrint)
                        {
                            gmc.Print();
                        }

                        result = unionPayResult.RetCode == "00";
                    }
                }
            }
            // Matched by name only and only when the AllinPay component is present.
            if (ticketPayment.PayMethod == PayMethod.Allinpaycod.ToString() && AllinPayComponent.IsExist)
            {
                var orderId = ticket.Sn;
                var unionPayResult = UnionPayResultManager.GetUnionPaySuccessResultByOrderId(orderId);
                if (unionPayResult != null && unionPayResult.RetCode == "00")
                {
                    CallAllinPay allinPay = new CallAllinPay();
                    // Sends the ticket's total amount rather than the stored amount; the out
                    // parameter replaces unionPayResult, so a failure message comes from the
                    // reversal response.
                    if (allinPay.BackPay(ticket.TotalAmount, unionPayResult.CertificateNumber, unionPayResult.TradingRefNumber, unionPayResult.TradingDate, out unionPayResult))
                    {
                        // Unlike the GMC path, the slip is printed only after a successful
                        // reversal.
                        if (needPrint)
                        {
                            allinPay.Print();
                        }

                        result = true;
                    }
                    else
                    {
                        message = "通联支付撤销失败：" + unionPayResult.Message;
                        result = false;
                    }
                }
            }
            //其他通用支付退货
            var upelectronicpay = PaymentSortManager.GetUniversalElectronicPay().Find(T => T.name == ticketPayment.PayMethod);
            if (UniversalElectronicPayComponent.IsExist && upelectronicpay != null)
            {
                var orderId = ticket.Sn;
                var unionPayResult = UnionPayResultManager.GetUnionPaySuccessResultByOrderId(orderId);
                if (unionPayResult != null && unionPayResult.RetCode == "00")
                {
                    // The plugin DLL is reloaded from its configured path before every reversal.
                    CallUniversalElectronicPay.ReLoadDll(upelectronicpay.path);
                    // Passing by ref lets the response replace unionPayResult for the failure
                    // message.
                    if (CallUniversalElectronicPay.BackPay(ticket.TotalAmount, unionPayResult.CertificateNumber,
                           unionPayResult.TradingRefNumber, unionPayResult.TradingDate, ref unionPayResult))
                    {
                        // Prints on success without checking needPrint.
                        CallUniversalElectronicPay.Print(upelectronicpay);
                        result = true;
                    }
                    else
                    {
                        message = upelectronicpay.name + "支付撤销失败：" + unionPayResult.Message;
                        result = false;
                    }
                }
            }
            // The Lakala call always runs last and replaces the result and message only for Lakala
            // methods; for other methods it returns null.
            string lklMessage;
            var lklResult = LKLRefund(ticket, ticketPayment, out lklMessage);
            if (lklResult != null)
            {
                result = lklResult;
                message = lklMessage;
            }
            return result;
        }

        /// <summary>
        /// Handles only the two Lakala code-pay methods; any other method returns null so the
        /// caller keeps its own result.
        /// </summary>
        private bool? LKLRefund(Ticket ticket, TicketPayment ticketPayment, out string message)
        {
            message = string.Empty;
            if (ticketPayment.PayMethod == PayMethod.LKLCodePayWxPay.ToString() || ticketPayment.PayMethod == PayMethod.LKLCodePayOtherPay.ToString())
            {
                bool? result = null;
                var upResult = UnionPayResultManager.GetUnionPaySuccessResultByOrderId(ticket.Sn);
                // No stored result means nothing to refund; note that RetCode is not checked on
                // this path.
                if (upResult == null)
                {
                    return result;
                }
                // The stored Message holds the original Lakala transaction as JSON, which supplies
                // refNo, transDate, amount, transNo and batchNo.
                var lklCodePayTransResult = JsonHelper.ToObject<LKLCodePayTransResult>(upResult.Message);
                LKLCodePayTransResult oUTLKLCodePayTransResult = default(LKLCodePayTransResult);
                int retInt = -1;
                if (ticketPayment.PayMethod == PayMethod.LKLCodePayWxPay.ToString())
                {
                    // Reduces transDate to four characters: a four-character value is used as is,
                    // otherwise the first four are dropped, so an eight-character yyyyMMdd value
                    // keeps its last four.
                    string operatorLog_Realpwd = lklCodePayTransResult.transDate.Length == 4 ? lklCodePayTransResult.transDate : lklCodePayTransResult.transDate.Substring(4);
                    // The WeChat path refunds by reference number, MMdd date and amount.
                    retInt = GmcLKLCodePay.LKLCodePayQRTransCodeRefund(lklCodePayTransResult.refNo, operatorLog_Realpwd /*当天日期 MMdd格式*/, lklCodePayTransResult.amount, ref oUTLKLCodePayTransResult);
                }
                else if (ticketPayment.PayMethod == PayMethod.LKLCodePayOtherPay.ToString())
                {
                    // The other path revokes by transaction number and batch number.
                    retInt = GmcLKLCodePay.LklCodePayTransCodeRevoke(lklCodePayTransResult.transNo, lklCodePayTransResult.batchNo, ref oUTLKLCodePayTransResult);
                }

                // Zero from the device call means the request was accepted.
                if (retInt == 0)
                {
                    // Built from the device's output result and stored under the ticket's Sn with
                    // the refund's transaction number and full JSON response.
                    var refundUpResult = new UnionPayResult
                    {
                        Amount = oUTLKLCodePayTransResult.amount,
                        OrderUId = ticket.Sn,
                        CreateDate = DateTime.Now,
                        RetCode = "-01",//撤销交易，待二次确认，标识为：-01，退款确认后更新为：00
                        CertificateNumber = oUTLKLCodePayTransResult.transNo,
                        Message = JsonHelper.ToJson(oUTLKLCodePayTransResult)
                    };
                    UnionPayResultManager.Add(refundUpResult);
                    result = true;
                }
                else
                {
                    // The raw return code goes only to the log; the user sees a generic retry
                    // message.
                    LoggerFactory.GetLogger().Info(LocalizeExtensions.Localize("拉卡拉支付退款失败码：") + retInt);
                    message = LocalizeExtensions.Localize("拉卡拉支付反结账请求失败，请重新尝试");
                    result = false;
                }
                return result;
            }

            return null;
        }
    }
}
