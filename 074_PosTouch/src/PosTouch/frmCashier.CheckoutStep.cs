/*
 * Finishes a cashier checkout: the ticket is confirmed through gje.confirmTicket, and on success
 * the code announces the cloud payment by voice, deletes the merged hang orders and shows the last
 * amount. When a follow-up submit is pending, it then confirms a second ticket as a refund or a
 * sale. invokeCashier runs the same work synchronously, and endCashierAsync is its asynchronous
 * completion; both hand the result to gje.endCashier. GivenReasonLog sends one gift-reason message
 * both to the local app log and to the cashier operation log upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Services.Implementations;

namespace PosTouch
{

    public partial class frmCashier : BaseForm, IEnableSearch
    {
        #region "Handle from other class"

        private sealed partial class sa
        {
            /// <summary>
            /// Returns the result of the first confirmTicket, or true when the follow-up submit
            /// throws, because the first ticket was already confirmed by then.
            /// </summary>
            internal bool doCashier()
            {
                // Taken at entry so the follow-up ticket below can carry the same commission
                // guiders.
                List<PeltaLin.Domain.Objects.SaleGuider> saleGuiderList = vTicket.saleGuiderList;

                gje.pbtnSureVisible = false;
                gje.pbtnCompleteVisible = true;
                // Only a customer with a positive UId is recorded as the last customer.
                if (customer.UId > 0)
                {
                    var repo = ObjectsContainer.GetObject<ICutsomerRepository>();
                    repo.AddLastCustomer(customer);
                }
                ticket.PetDiagnosisOrderUid = GlobalProperty.CURRENTTICKET.PetDiagnosisOrderUid;

                //添加记录
                var payTypes = new List<string>();
                // Null entries are skipped. The collected names only decide later whether the
                // follow-up ticket gets a zero cash payment.
                foreach (var payment in gje._payments)
                {
                    if (payment == null)
                    {
                        continue;
                    }
                    payTypes.Add(payment.PayMethod);
                }

                // Passed to confirmTicket and read later, keyed by product UId, to restore stock
                // on the follow-up ticket's products. If it stays empty, no stock is restored.
                Dictionary<long, decimal> itemSalesVolume_Checkout = new Dictionary<long, decimal>();

                var status = gje.confirmTicket(customer, ticket, ticketItems, vTicket, GlobalProperty.CURRENTGUIDER, amount, gje._payments,
                    p1 + p2, giveChange,
                    transferMoney, isEmptyMarkNO, lstMarkNOs, syncSub, applyCustomerPoint, false,
                    itemSalesVolume_Checkout);

                // The voice prompt needs the setting to be "1", a successful confirm, at least one
                // payment and no refund; a null payment list fails the null-conditional count
                // check.
                if (settingRepository.GetValue(SystemSettingKey.CloudPayment, "0") == "1" &&
                    status &&
                    gje._payments?.Count > 0 && !gje.Refund)
                {
                    var totalMoney = gje._payments.Sum(t => t.Amount);
                    if (totalMoney > 0)
                    {
                        string playMsg = string.Empty;
                        // A single payment whose code is one of the two codes in the condition
                        // gets its own wording, and any other mix gets the generic amount message.
                        if (gje._payments.Count() == 1 &&
                            gje._payments.Any(o => o.PayMethodCode == (-2901 /*微信*/ ) || o.PayMethodCode == (-2900 /*支付宝*/)))
                            playMsg = string.Format(" 银豹付，收款{0}元".Localize(), totalMoney);
                        else
                            playMsg = string.Format("成功收款{0}元".Localize(), totalMoney);

                        // Run on a background task so that speech does not hold up the checkout.
                        Task.Factory.StartNew(() =>
                        {
                            IVoiceServices voiceService = ObjectsContainer.GetObject<IVoiceServices>();
                            voiceService.GetVoice(playMsg);
                        });
                    }
                }


                if (status)
                {
                    // Hang orders are removed only after a successful confirm, so a failed
                    // checkout leaves them in place.
                    gje.isExtensionDoDeleteHangOrderInHost(lstRemoveMarkNOs);    //批量删除已挂单
                }

                //显示上单金额
                string temp = "上单收￥".Localize() + amount;
                if (giveChange > 0) temp += " 找零￥".Localize() + giveChange;
                // Asynchronous delegate call whose callback ends it. The text is built from amount
                // and giveChange, e.g. 50 paid with 5 change adds both parts, and it is shown even
                // when status is false.
                gje.ShowLastAmount?.BeginInvoke(temp, delegate (IAsyncResult ar) { gje.ShowLastAmount?.EndInvoke(ar); }, null);

                #region 开始执行退货逻辑 ===========================================
                // The follow-up runs only when a submit type is set and a follow-up ticket exists.
                if (gje.RefundSubimtType > 0 && gje.RefundOtherTicket != null)
                {
                    try
                    {
                        System.Threading.Thread.Sleep(2500);

                        gje.RefundOtherTicket.saleGuiderList = saleGuiderList; //订单的提成信息
                        // Resets state from the first ticket before the follow-up is built. Type 1
                        // makes it a refund, type 2 a sale, and any other positive type keeps
                        // whatever Refund value initializeField left.
                        gje.initializeField();   //重新初始化
                        gje._isSecondRefundSubimt = true;
                        if (gje.RefundSubimtType == 1)
                            gje.Refund = true;
                        else if (gje.RefundSubimtType == 2)
                            gje.Refund = false;
                        GlobalProperty.CURRENTTICKET = gje.RefundOtherTicket;

                        //还原销量
                        if (gje.RefundOtherTicket.Items?.Count > 0)
                        {
                            foreach (var item in gje.RefundOtherTicket.Items)
                            {
                                // The product's stock is overwritten with the volume recorded for
                                // that product during the first checkout; products with no entry
                                // or no BelongProduct are left unchanged.
                                if (itemSalesVolume_Checkout.ContainsKey(item.ProductUId) && item.BelongProduct != null)
                                    item.BelongProduct.stock = itemSalesVolume_Checkout[item.ProductUId];
                            }
                        }

                        gje._initTotalAmount = GlobalProperty.CURRENTTICKET.TotalAmount;
                        // A missing discount counts as 100.
                        gje._currDiscount = GlobalProperty.CURRENTTICKET.Discount ?? 100;
                        gje._sn = TicketSNBuilder.GetStoreOrderSn();
                        gje.InitTicket(customer);
                        gje._payments = new List<PeltaLin.Domain.Objects.TicketPayment>();

                        // The whole follow-up total is paid with one Other payment, so no change
                        // is given.
                        gje._payments.Add(new PeltaLin.Domain.Objects.TicketPayment(UIdGenerator.CreateNew(), gje._currTicket.UId, PayMethod.Other.ToString(),
                            GlobalProperty.CURRENTTICKET.TotalAmount));

                        // A zero-amount cash line is added only if the first checkout had a cash
                        // payment.
                        if (payTypes.Any(o => o == PayMethod.Cash.ToString()))
                        {
                            gje._payments.Add(new PeltaLin.Domain.Objects.TicketPayment(UIdGenerator.CreateNew(), gje._currTicket.UId, PayMethod.Cash.ToString(), 0));
                        }


                        // Uses zero change and zero transfer, true in place of the first call's
                        // false, and no volume dictionary. Its result is ignored.
                        gje.confirmTicket(customer, gje._currTicket, gje._currTicketItem, GlobalProperty.CURRENTTICKET, GlobalProperty.CURRENTGUIDER,
                                    GlobalProperty.CURRENTTICKET.TotalAmount, gje._payments,
                                    GlobalProperty.CURRENTTICKET.TotalAmount, 0, 0, isEmptyMarkNO, lstMarkNOs, syncSub, applyCustomerPoint, true, null);

                        // The follow-up state is cleared so the next checkout does not submit it
                        // again. On an exception the catch below clears it.
                        gje.RefundOtherTicket = null;
                        gje.RefundSubimtType = 0;
                        gje._isSecondRefundSubimt = false;
                        GlobalProperty.CURRENTGUIDER = new PeltaLin.Domain.Objects.Guider();
                    }
                    catch (Exception ex)
                    {
                        // Clears the pending follow-up so it is not retried. CURRENTGUIDER is not
                        // reset on this path.
                        LoggerFactory.GetLogger().InfoFormat("follow-up submit failed: {0}", ex);
                        gje.RefundOtherTicket = null;
                        gje.RefundSubimtType = 0;
                        gje._isSecondRefundSubimt = false;
                        return true;
                    }
                }
                #endregion 

                return status;
            }

            internal bool invokeCashier()
            {
                // Extra logging happens only when the debug config equals "1".
                if (configRepository.EqualsValue(UserConfigKeys.CashierDebugLog, "1"))
                    LoggerFactory.GetLogger().InfoFormat("confirm invoke t(id:{0},sn:{1})", gje._currTicket.UId.ToString(), gje._currTicket.Sn);

                // Synchronous path; it always returns true whatever endCashier receives.
                gje.endCashier(a());
                return true;
            }

            public void endCashierAsync(IAsyncResult ar)
            {
                try
                {
                    // The finally resets isCashierAsync even if EndInvoke or endCashier throws, so
                    // later checkouts are not blocked.
                    gje.endCashier(a.EndInvoke(ar));
                }
                finally
                {
                    gje.isCashierAsync = false;
                }
            }
        }

        #endregion


        /// <summary>
        /// 收银员赠送商品原因
        /// </summary>
        private sealed class GivenReasonLog
        {
            /// <summary>
            /// Must be assigned before Upload is called.
            /// </summary>
            public StringBuilder sbGiven;

            internal void Upload()
            {
                string message = sbGiven.ToString();
                IAppLogRepository appLogRepository = ObjectsContainer.GetObject<IAppLogRepository>();
                appLogRepository.AddInfo(PeltaLin.Domain.Objects.EventId.CASHIER_GIVEPRODUCTREASON, message, PeltaLin.Domain.Objects.LogLevel.Normal);

                // The uploaded log is tagged with the current cashier's UId and the local time.
                PeltaLin.Domain.Objects.Source source = new PeltaLin.Domain.Objects.Source() { CashierUId = PeltaLin.Domain.Objects.Cashier.Current.UId };
                PeltaLin.Domain.Objects.InfoLog infoLog = new PeltaLin.Domain.Objects.InfoLog()
                {
                    Source = source.ToString(),
                    Level = PeltaLin.Domain.Objects.LogLevel.Normal,
                    Message = message,
                    EventId = (long)PeltaLin.Domain.Objects.EventId.CASHIER_GIVEPRODUCTREASON,
                    CreateTime = DateTime.Now
                };
                UserManager.UploadCashierOperateLog(infoLog, "收银员赠送商品原因".Localize());
            }
        }
    }

}
