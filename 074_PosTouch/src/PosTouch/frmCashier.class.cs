/*
 * Runs a code-based payment for the current cashier ticket and holds the small state holders that
 * related lambdas use. ghn first gets a pay code, either from the operator through enterPayCode or
 * from a quick-cashier preset. When allowed, it binds a customer found by that code and rebuilds
 * the ticket. It then opens a frmLockPaying dialog whose worker callback calls
 * PaymentManager.PayOnline. Each step is logged into one reused OrderOperateHistory entry. The
 * dialog result, plus an optional member-password prompt, decides whether ghm.frmML closes with OK
 * or Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Windows;
using PosTouch.Properties;
using PeltaLin.Domain.Objects;
using log4net;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure;
using PeltaLin.Persistence;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;

namespace PosTouch
{
    public partial class frmCashier : BaseForm, PeltaLin.IEnableSearch
    {
        private sealed partial class qy
        {
            /// <summary>
            /// Both outcomes end by setting ghm.frmML.DialogResult, except where an exception
            /// escapes. Cancel is chosen for a declined, aborted or failed payment. OK is chosen
            /// for a completed, forced or password-confirmed payment.
            /// </summary>
            internal void ghn()
            {
                string code;
                // b is filled by enterPayCode and only matters when no code comes back: it then
                // picks OK or Cancel in the final else branch.
                bool b = false;
                // Without a quick-cashier preset, the operator supplies the code and customer
                // matching may run. With a preset, its Code is used as is and matching is skipped.
                if (ghm.ghr.quickCashier == null)
                {
                    // Finds the PaymentSort whose Id string equals pmCode converted with ToString.
                    // Find yields null when none matches, and that null is passed on.
                    var curPayment = ghm.ghr.ghd._paymentSorts.Find(T => T.Id == ghm.ghr.pmCode.ToString());
                    // Besides returning the code, this sets frmPIS, pDiscountAmount and b, and may
                    // change currCodePayment through ref. currCodePayment later becomes the
                    // request's paymethodCode and frmLP.PayMethodCode.
                    code = ghm.ghr.ghd.enterPayCode(curPayment, out ghm.ghr.ghd.frmPIS, out ghm.ghr.pDiscountAmount, out b, ref ghm.ghr.currCodePayment, ghm.ghr.ghd.showJuHeZhiFu);

                    // Any exception from the lookup or the ticket rebuild below is swallowed by
                    // the empty catch. Payment then continues with whatever customer and amounts
                    // were already set.
                    try
                    {
                        // Matching a customer by pay code needs exactly one payment line, no real
                        // customer (null or UId 0) and a nonempty code.
                        if (ghm.ghr.payments.Count == 1 && (ghm.ghr.ghd.CurrentCustomer == null || ghm.ghr.ghd.CurrentCustomer.UId == 0) && !string.IsNullOrEmpty(code))
                        {
                            IUserConfigRepository repository = ObjectsContainer.GetObject<IUserConfigRepository>();

                            // Further gated by the user config BarCodeCheckAccounts holding
                            // exactly "1".
                            if (repository.EqualsValue(UserConfigKeys.BarCodeCheckAccounts, "1"))
                            {
                                // The lookup uses the code and the possibly updated
                                // currCodePayment. A null result leaves customer and ticket
                                // untouched.
                                ghm.ghr.tempCustomer = CustomerManagerEx.QueryCustomerByPayCode(code, ghm.ghr.currCodePayment);
                                if (ghm.ghr.tempCustomer != null)
                                {
                                    ghm.ghr.ghd.CurrentCustomer = ghm.ghr.tempCustomer;
                                    ICustomerServices service = ObjectsContainer.GetObject<ICustomerServices>();
                                    // Promotion limits are refreshed for the new customer before
                                    // InitTicket rebuilds the ticket from it.
                                    service.RefreshCustomerPromotionLimits(ghm.ghr.ghd.CurrentCustomer);
                                    ghm.ghr.ghd.InitTicket(ghm.ghr.ghd.CurrentCustomer);
                                    // TotalAmount is re-read after the rebuild and pushed into the
                                    // single payment and both text boxes, so the charged amount
                                    // matches the rebuilt ticket. Index 0 exists because Count was
                                    // checked to be 1.
                                    ghm.ghr.totalAmount = ghm.ghr.ghd._currTicket.TotalAmount;
                                    ghm.ghr.payments[0].Amount = ghm.ghr.totalAmount;
                                    ghm.ghr.ghd.txtTotalAmount.Text = ghm.ghr.totalAmount.ToString();
                                    ghm.ghr.ghd.txtPayment1.Text = ghm.ghr.totalAmount.ToString();
                                    // A positive _passProductTotalAmount appends a second payment
                                    // line with PayMethods.Code for that amount. For example, 12.5
                                    // adds a line of 12.5 next to the full total.
                                    if (ghm.ghr.ghd._passProductTotalAmount > 0)
                                    {
                                        ghm.ghr.payments.Add(new TicketPayment(UIdGenerator.CreateNew(), ghm.ghr.ticketUId,
                                            ((PayMethod) PayMethods.Code).ToString(), ghm.ghr.ghd._passProductTotalAmount));
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {
                    code = ghm.ghr.quickCashier.Code;
                }
                // cancel is captured by both PayCannel and the worker lambda. PayOnline may assign
                // it through ref, and PayCannel invokes whatever was assigned; while it is null,
                // ?. makes PayCannel do nothing.
                Delegate cancel = null;
                // An empty code skips the payment dialog entirely.
                if (!string.IsNullOrEmpty(code))
                {
                    using (frmLockPaying frmLP = new frmLockPaying())
                    {
                        // Only CloudCoupon payments set AllowCompelTimeout to -1.
                        if (ghm.ghr.pmCode == PayMethods.CloudCoupon) { frmLP.AllowCompelTimeout = -1; }
                        // The first WxpayInStore line, or else the first AlipayInStore line, gets
                        // ticketUId as PaymentId. That is the same id later given to frmLP and the
                        // request.
                        TicketPayment tp = ghm.ghr.payments.FirstOrDefault(t => t.PayMethod == PayMethod.WxpayInStore.ToString());
                        if (tp != null)
                        {
                            tp.PaymentId = ghm.ghr.ticketUId;
                        }
                        else if (tp == null && ghm.ghr.payments.FirstOrDefault(t => t.PayMethod == PayMethod.AlipayInStore.ToString()) != null)
                        {
                            TicketPayment tpAlipay = ghm.ghr.payments.FirstOrDefault(t => t.PayMethod == PayMethod.AlipayInStore.ToString());
                            tpAlipay.PaymentId = ghm.ghr.ticketUId;
                        }
                        // With a quick-cashier preset, the first UnionPayInStore line also gets
                        // ticketUId. If there is none, the first line whose code is 11 gets it.
                        if (ghm.ghr.quickCashier != null)
                        {
                            if (ghm.ghr.payments.FirstOrDefault(t => t.PayMethodCode == PayMethods.UnionPayInStore) != null)
                            {
                                TicketPayment tpalipay = ghm.ghr.payments.FirstOrDefault(t => t.PayMethodCode == PayMethods.UnionPayInStore);
                                tpalipay.PaymentId = ghm.ghr.ticketUId;
                            }
                            else if (ghm.ghr.payments.FirstOrDefault(t => t.PayMethodCode == 11) != null)
                            {
                                TicketPayment tpalipay = ghm.ghr.payments.FirstOrDefault(t => t.PayMethodCode == 11);
                                tpalipay.PaymentId = ghm.ghr.ticketUId;
                            }
                        }
                        // This pass tags the first UnionPayInStore line, or else the first
                        // AlipayInStore line. Reassigning ticketUId to a line already tagged above
                        // changes nothing.
                        if (ghm.ghr.quickCashier != null)
                        {
                            if (ghm.ghr.payments.FirstOrDefault(t => t.PayMethodCode == PayMethods.UnionPayInStore) != null)
                            {
                                TicketPayment tpalipay = ghm.ghr.payments.FirstOrDefault(t => t.PayMethodCode == PayMethods.UnionPayInStore);
                                tpalipay.PaymentId = ghm.ghr.ticketUId;
                            }
                            else if (ghm.ghr.payments.FirstOrDefault(t => t.PayMethodCode == PayMethods.AlipayInStore) != null)
                            {
                                TicketPayment tpalipay = ghm.ghr.payments.FirstOrDefault(t => t.PayMethodCode == PayMethods.AlipayInStore);
                                tpalipay.PaymentId = ghm.ghr.ticketUId;
                            }
                        }

                        // One history entry is built here and reused. operateContent grows across
                        // steps, and each addOrderOperateHistories call records it as it stands
                        // then. orderContent snapshots the ticket and its items as JSON at this
                        // moment. The label reads Alipay only for AlipayInStore and WeChat for
                        // every other pmCode.
                        OrderOperateHistory orderOperateHistoryModel = new OrderOperateHistory
                        {
                            uid = UIdGenerator.CreateNew(),
                            userId = Convert.ToInt32(SecurityContext.Account.UserId),
                            orderContent = JsonHelper.ToJson(ghm.ghr.ghd._currTicket) + JsonHelper.ToJson(ghm.ghr.ghd._currTicketItem),
                            cashierUid = Cashier.Current.UId,
                            operateType = 1,
                            operateContent = (ghm.ghr.pmCode == PayMethods.AlipayInStore ? "支付宝".Localize() : "微信".Localize()) + "发起支付（收银界面）".Localize(),
                            client = "PC"
                        };

                        frmLP.PaymentId = ghm.ghr.ticketUId;
                        frmLP.PayMethodCode = ghm.ghr.currCodePayment;
                        frmLP.TotalAmount = ghm.ghr.totalAmount;
                        // These values must be on frmLP before ShowDialogEx, since the dialog is
                        // shown with them.
                        frmLP.SN = ghm.ghr.ghd._sn;

                        ISystemSettingRepository repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                        // True only when the setting equals "1"; a missing value falls back to ""
                        // and gives false.
                        frmLP.LimitedStopForPaying = repository.GetValue(SystemSettingKey.LimitedEnableStopForPaying, "") == "1";

                        frmLP.PayCannel = () =>
                        {
                            cancel?.DynamicInvoke();
                        };

                        // The worker's return value tells frmLP how the attempt went. True means
                        // paid, or handed over to the dialog for USERPAYING or REQUIREPASSWORD.
                        // False means the payment failed.
                        frmLP.ThreadAction += new Func<bool>((Func<bool>)(() =>
                        {
                            // Neither local is changed inside this lambda, so both stay 0.
                            decimal rechargeDiscount = 0;
                            decimal totalAmount = 0;

                            // customerUid is null when no customer is bound.
                            var paymentRequestModel = new PaymentPayOnlineRequestModel
                            {
                                code = code,
                                ticketUid = ghm.ghr.ticketUId,
                                cashierUid = Cashier.Current.UId,
                                totalAmount = ghm.ghr.totalAmount,
                                customerUid = ghm.ghr.ghd.CurrentCustomer?.UId,
                                paymethodCode = ghm.ghr.currCodePayment
                            };

                            //构建商品信息
                            ICategoryRepository categoryRepository = ObjectsContainer.GetObject<ICategoryRepository>();
                            // Maps each ticket item to a PaymentProduct. The barcode prefers the
                            // SDK product's full barcode, and a missing name becomes the localized
                            // unknown-product text. Package fields become null or 0 without a
                            // package. The mnemonic code comes from the product's category, then
                            // from a repository lookup by categoryUId, and is null when there is
                            // no SdkProduct.
                            paymentRequestModel.products = ghm.ghr.ghd._currTicketItem.Select(o => new PaymentProduct
                            {
                                barcode = o.SdkProduct?.fullBarcode ?? o.Barcode,
                                name = o.SdkProduct?.name ?? "未知商品名称".Localize(),
                                price = o.RealPrice,
                                quantity = o.Quantity,
                                thirdPartySkuCode = o.Package?.ThirdPartySkuCode,
                                promotionComboGroupUId = o.GroupUId,
                                promotionComboGroupBatchUid = o.Package?.GroupBatchUId.ToString(),
                                promotionComboGroupQuantity = o.Package?.Qty == null ? 0 : o.Package.Qty.Value,
                                mnemonicCode = o.SdkProduct?.sdkCategory?.MnemonicCode ?? (o.SdkProduct == null ? null : categoryRepository.GetCategoryByUid(o.SdkProduct.categoryUId)?.MnemonicCode),
                            }).ToList();

                            // The request is stored as extData and logged before PayOnline runs,
                            // so the attempt is recorded even if the call fails.
                            orderOperateHistoryModel.extData = JsonHelper.ToJson(paymentRequestModel);
                            IOrderOperateHistoryServices orderOperateHistoryServices = ObjectsContainer.GetObject<IOrderOperateHistoryServices>();
                            orderOperateHistoryServices.addOrderOperateHistories(orderOperateHistoryModel, true);

                            // PayOnline sets msg, may set cancel and writes sjResult. Its
                            // errorCode picks the branches below when the call returns false.
                            if (PaymentManager.PayOnline(paymentRequestModel, out msg, ref cancel, out ghm.ghr.sjResult))
                            {
                                // With both locals at 0, this sets pDiscountAmount to 0 - 0 = 0,
                                // replacing the value enterPayCode produced.
                                ghm.ghr.pDiscountAmount = totalAmount - rechargeDiscount;

                                orderOperateHistoryModel.operateContent += " ;支付完成".Localize();
                                orderOperateHistoryServices.addOrderOperateHistories(orderOperateHistoryModel, true);
                                return true;
                            }
                            else
                            {
                                //如果有提醒用户输入密码或者银行卡支付的结果
                                if ("USERPAYING" == ghm.ghr.sjResult?.errorCode)
                                {
                                    // In the user-paying case, msg is cleared and status is later
                                    // checked with pmCode, not currCodePayment.
                                    msg = "";
                                    ValidateOnlinePaymentStatusRequestModel vModel = new ValidateOnlinePaymentStatusRequestModel
                                    {
                                        ticketUid = ghm.ghr.ticketUId,
                                        paymethodCode = ghm.ghr.pmCode
                                    };

                                    // Only UnionPayInStore asks the dialog to validate the online
                                    // payment status.
                                    frmLP.IsValidateOnlinePaymentStatus = ghm.ghr.pmCode == PayMethods.UnionPayInStore;
                                    // SetInfo switches the dialog to a waiting state with a Done
                                    // button, and the callback runs when the button is pressed.
                                    // The callback replaces operateContent rather than appending,
                                    // logs it, and returns the status check's result. The success
                                    // note is logged only when the check passes.
                                    frmLP.SetInfo("等候顾客输入密码...".Localize(), "等候顾客支付好后点击【完成】".Localize(), "完成".Localize(), () =>
                                    {
                                        orderOperateHistoryModel.operateContent = "等候顾客输入密码".Localize();
                                        orderOperateHistoryServices.addOrderOperateHistories(orderOperateHistoryModel, false);

                                        bool flag = PaymentManager.ValidateOnlinePaymentStatus(vModel, out msg);

                                        if (flag)
                                        {
                                            orderOperateHistoryModel.operateContent += " ;等候顾客输入密码，密码验证成功".Localize();
                                            orderOperateHistoryServices.addOrderOperateHistories(orderOperateHistoryModel, false);
                                        }

                                        return flag;
                                    });
                                    // Returning true here keeps the dialog open until the callback
                                    // reports success.
                                    return true; //继续由当前窗体控制支付关闭
                                }
                                else if ("REQUIREPASSWORD" == ghm.ghr.sjResult?.errorCode)
                                {
                                    // The password is not asked for here: it is collected after
                                    // the dialog closes with OK, in the branch below.
                                    msg = "请提供支付密码！".Localize();
                                    orderOperateHistoryModel.operateContent += " ; 启航一卡通请提供支付密码".Localize();
                                    orderOperateHistoryServices.addOrderOperateHistories(orderOperateHistoryModel, false);

                                    return true; //继续由当前窗体控制支付关闭
                                }

                                // Any other failure, including a null sjResult, is logged and
                                // reported as false.
                                orderOperateHistoryModel.operateContent += " ; 支付失败".Localize();
                                orderOperateHistoryServices.addOrderOperateHistories(orderOperateHistoryModel, false);
                                return false;
                            }
                        }));

                        // OK covers a normal, forced or cancel-result completion. Any other result
                        // is treated as cancellation, and Retry also renews the ticket id.
                        DialogResult result = frmLP.ShowDialogEx();
                        if (result == DialogResult.OK)
                        {
                            WaitForUserPayingResponseModel model = frmLP.PaymentCancelResult;
                            // A forced completion appends the dialog's Note as the trade number,
                            // both to the history entry and to the ticket Remark.
                            if (frmLP.IsForced)
                            {
                                string content = string.Format(" ;[本单支付收银是强制完成，交易号：{0}]".Localize(), frmLP.Note);
                                orderOperateHistoryModel.operateContent += content;
                                ObjectsContainer.GetObject<IOrderOperateHistoryServices>().addOrderOperateHistories(orderOperateHistoryModel, true);
                                ghm.ghr.ghd._currTicket.Remark += content;
                            }
                            else if (model != null)
                            {
                                // When the dialog returns a cancel-result model, the discount is
                                // receiptAmount minus buyerPayAmount. For example, 100 received
                                // and 95 paid by the buyer gives 5.
                                ghm.ghr.pDiscountAmount = model.receiptAmount - model.buyerPayAmount;
                            }
                            else if ("REQUIREPASSWORD" == ghm.ghr.sjResult?.errorCode)
                            {
                                // Prompts for a member password of at most 40 characters that may
                                // not be empty.
                                using (frmEditDomain ef = new frmEditDomain())
                                {
                                    ef.Title = "输入会员密码".Localize();
                                    ef.TextMask = "请输入会员密码".Localize();
                                    ef.MaxLength = 40;
                                    ef.IsSelectedHide = true;
                                    ef.NotAllowEmpty = true;
                                    if (ef.ShowDialogEx() == DialogResult.OK)
                                    {
                                        PaymentPasswordConfirmRequestModel prequestModel = new PaymentPasswordConfirmRequestModel
                                        {
                                            ticketUid = ghm.ghr.ticketUId,
                                            paymethodCode = ghm.ghr.pmCode,
                                            paymentPassword = ef.GetText
                                        };

                                        // A rejected password sets Cancel and returns before the
                                        // OK assignment below.
                                        if (!PaymentManager.PasswordConfirm(prequestModel, out msg))
                                        {
                                            ghm.frmML.DialogResult = DialogResult.Cancel;
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // Closing the prompt without OK also cancels the payment,
                                        // with an explanatory msg.
                                        msg = "未提供会员密码，取消支付！".Localize();
                                        ghm.frmML.DialogResult = DialogResult.Cancel;
                                        return;
                                    }
                                }
                            }

                            // Reached after a forced completion, a cancel-result model, a
                            // confirmed password or a plain OK.
                            ghm.frmML.DialogResult = DialogResult.OK;
                        }
                        else
                        {
                            // Cancellation is appended to the same history entry, so the log shows
                            // the whole attempt.
                            orderOperateHistoryModel.operateContent += " ;取消支付".Localize();
                            ObjectsContainer.GetObject<IOrderOperateHistoryServices>().addOrderOperateHistories(orderOperateHistoryModel, true);
                            if (result == DialogResult.Retry)
                            {
                                // Retry renews the ticket UId so the next attempt uses a fresh id,
                                // yet frmML still closes with Cancel.
                                ghm.ghr.ghd.reSetTicketUId();
                            }
                            ghm.frmML.DialogResult = DialogResult.Cancel;
                        }
                    }
                }
                else
                {
                    // With no code, the flag from enterPayCode alone decides the outcome.
                    ghm.frmML.DialogResult = b ? DialogResult.OK : DialogResult.Cancel;
                }
            }
        }

        private sealed class qz
        {
            public frmLockPaying frmLP;
            public qv gho;
            
        }

        private sealed class ra
        {
            public ValidateOnlinePaymentStatusRequestModel vModel;
            public frmCashier.qw ghp;
            
            /// <summary>
            /// Logs a waiting-for-password entry and checks the online payment status. The message
            /// goes into the msg field reached through ghp.ghi.ghk.gho.ghg. A success note is
            /// logged only when the check passes, and the check's result is returned.
            /// </summary>
            internal bool ghq()
            {
                ghp.ghi.orderOperateHistoryModel.operateContent = "等候顾客输入密码".Localize();
                ObjectsContainer.GetObject<IOrderOperateHistoryServices>().addOrderOperateHistories(ghp.ghi.orderOperateHistoryModel, false);

                bool flag = PaymentManager.ValidateOnlinePaymentStatus(vModel, out ghp.ghi.ghk.gho.ghg.msg);

                if (flag)
                {
                    ghp.ghi.orderOperateHistoryModel.operateContent += " ;等候顾客输入密码，密码验证成功".Localize();
                    ObjectsContainer.GetObject<IOrderOperateHistoryServices>().addOrderOperateHistories(ghp.ghi.orderOperateHistoryModel, false);
                }

                return flag;
            }
        }

        private sealed class rb
        {
            public frmMaskLayer frmML;
            public qu ghr;
        }

        private sealed class rc
        {
            public ICategoryRepository categoryRepository;
            public TicketPayment tp;

            /// <summary>
            /// Builds a PaymentProduct from a ticket item with the same fallbacks as in ghn, but
            /// without any package or combo-group fields.
            /// </summary>
            internal PaymentProduct ghs(TicketItem o)
            {
                return new PaymentProduct
                {
                    barcode = o.SdkProduct?.fullBarcode ?? o.Barcode,
                    name = o.SdkProduct?.name ?? "未知商品名称".Localize(),
                    price = o.RealPrice,
                    quantity = o.Quantity,
                    mnemonicCode = o.SdkProduct?.sdkCategory?.MnemonicCode ?? (o.SdkProduct == null ? null : categoryRepository.GetCategoryByUid(o.SdkProduct.categoryUId)?.MnemonicCode),
                };
            }

            /// <summary>
            /// True when the PaymentSort's Id equals tp's PayMethodCode as a string; ghu applies
            /// the same test.
            /// </summary>
            internal bool ght(PaymentSort T)
            {
                return T.Id == tp.PayMethodCode.ToString();
            }

            internal bool ghu(PaymentSort T)
            {
                return T.Id == tp.PayMethodCode.ToString();
            }
        }

        private sealed class rp
        {
            public PromotionCoupon pCoupon;
            public string couponCode;
            public string msg;

            /// <summary>
            /// Validates couponCode and, if accepted, adds the coupon to the current ticket unless
            /// it is already there. Returns false with msg set when validation fails or the owner
            /// check rejects it, and true otherwise.
            /// </summary>
            internal bool gik()
            {
                pCoupon = PromotionCouponManager.ValidateCoupon(SecurityContext.Account, couponCode, out msg);
                // A null coupon, or one with Uid of 0 or less, is rejected, and msg keeps what
                // ValidateCoupon returned.
                if (pCoupon != null && pCoupon.Uid > 0)
                {
                    bool isInCart = false;
                    pCoupon.Code = couponCode;
                    IUserConfigRepository repository = ObjectsContainer.GetObject<IUserConfigRepository>();

                    // The owner check needs the EnableCheckCreateByCustomer config set to "1" and
                    // enableCustomCode equal to 1. If simpleCodeInfo is null, the ?. result is
                    // null, and null != 0 is true, so the check still applies. Any customer UId
                    // then differs from null, and the coupon is rejected.
                    if (repository.EqualsValue(UserConfigKeys.EnableCheckCreateByCustomer, "1") && pCoupon.enableCustomCode == 1 && pCoupon.simpleCodeInfo?.CreatedByCustomerUid != 0)
                    {
                        if (GlobalProperty.CURRENTCUSTOMER.UId == 0 || GlobalProperty.CURRENTCUSTOMER.UId != pCoupon.simpleCodeInfo?.CreatedByCustomerUid)
                        {
                            msg = "该优惠券需要登录所属会员才能使用".Localize();
                            return false;
                        }
                    }

                    // When the entered code is the coupon's custom code, the duplicate scan is
                    // skipped, so the same coupon can be added to Coupons again on each entry.
                    if (pCoupon.enableCustomCode == 1 && !String.IsNullOrEmpty(pCoupon.customCode) && pCoupon.customCode == couponCode)
                    {
                        //提示码不需要判断是否有添加，使用的时候可以一直叠加，不然不符合正常逻辑
                    }
                    else
                    {
                        // A duplicate needs both the same Uid and the same Code, and Code was just
                        // set to the entered couponCode.
                        foreach (PromotionCoupon coupon in GlobalProperty.CURRENTTICKET.Coupons)
                        {
                            if (coupon.Uid == pCoupon.Uid && coupon.Code == pCoupon.Code)
                            {
                                isInCart = true;
                            }
                        }
                    }

                    if (!isInCart)
                    {
                        GlobalProperty.CURRENTTICKET.Coupons.Add(pCoupon);
                    }
                    return true;
                }
                return false;
            }
        }

        private sealed class rw
        {
            public int totalNum;
            public Guider guider;

            /// <summary>
            /// Convert.ToInt32 rounds to the nearest integer with halves going to even rather than
            /// truncating. A quantity of 2.5 adds 2, and 1.5 also adds 2.
            /// </summary>
            internal void gix(TicketItem o)
            {
                totalNum += Convert.ToInt32(o.Quantity);
            }

            /// <summary>
            /// Matches a sale guider entry to this guider by UId.
            /// </summary>
            internal bool giy(SaleGuider o)
            {
                return o.GuiderUid == guider.UId;
            }
        }

        private sealed class rx
        {
            public Product caseProductItem;

            /// <summary>
            /// Matches a case item to caseProductItem by product uId.
            /// </summary>
            internal bool giz(CaseProductItem T)
            {
                return T.caseItemProductUid == caseProductItem.uId;
            }
        }

        private sealed partial class sa
        {
            public Customer customer;
            public decimal giveChange;
            public V_Ticket vTicket;
            public Ticket ticket;
            public List<TicketItem> ticketItems;
            public decimal amount;
            public decimal p1;
            public decimal p2;
            public decimal transferMoney;
            public bool isEmptyMarkNO;
            public List<long> lstMarkNOs;
            public bool syncSub;
            public bool applyCustomerPoint;
            public ISystemSettingRepository settingRepository;
            public List<long> lstRemoveMarkNOs;
            public IUserConfigRepository configRepository;
            public Func<bool> a;
            public frmCashier gje;

            /// <summary>
            /// Moves giveChange into the customer's recharge balance through RechargeToChange and
            /// returns its success flag. customer must be set before the call.
            /// </summary>
            internal bool gjf()
            {
                return CustomerManagerEx.RechargeToChange(customer.UId, giveChange, true);
            }
        }
    }
}
