/*
 * Routes shopping-cart input on the touch POS to the cart page's form, and turns a scanned payment
 * code into an immediate checkout of the current ticket. Product adds check the form and argument
 * for null, reload the product by uId from IProductRepository, and pass it to
 * ShoppingcartPage.frm. A barcode is first tested as a pay code. If it is one, the
 * BarcodeScanPayment setting is "1" and the current ticket has items, the code builds a ticket and
 * payment on a lazily created frmCashier, charges, confirms, may announce the amount by speech,
 * and clears the cart. Otherwise it runs a product search. Subclasses can override each public
 * action.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Media;
using PeltaLin.Infrastructure.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PosTouch.ViewModels.Auth;
using System.Windows;
using System.Windows.Media.Animation;
using System.Xaml;
using System.Windows.Threading;
using PosTouch.Views.Pages;
using System.Windows.Controls;

namespace PosTouch.ViewModels
{
    public class BaseIndustryVersionShoppingcartContext
    {
        /// <summary>
        /// Pay-code handling lives in private SearchBarcode, so an override that does not call base
        /// skips it entirely.
        /// </summary>
        public virtual void SearchProductInput(string barcode)
        {
            SearchBarcode(barcode);
        }

        public virtual void NoneBarcodeProduct()
        {
            // The no-barcode product dialog opens only when cashier authentication for
            // GlobalAllowNoHostBarcodeProduct passes; on failure nothing happens.
            if (Authenticator.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.GlobalAllowNoHostBarcodeProduct)))
            {
                ShoppingcartPage.frm.NoneBarcodeProduct();
            }
        }

        public virtual void AddProductWithImageEntry(Product product)
        {
            var frmMain = ShoppingcartPage.frm;
            if (frmMain == null || product == null) return;
            // The form receives the repository's product for this uId, not the instance passed in.
            product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(product.uId);
            frmMain.AddProductWithTicketItemEditor(product);
        }

        public virtual void AddProduct(Product product)
        {
            var frmMain = ShoppingcartPage.frm;
            if (frmMain == null || product == null) return;
            product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(product.uId);
            frmMain.AddProduct(product);
        }

        public virtual void AddPromotionComboGroup(PromotionComboGroup group)
        {
            var frmMain = ShoppingcartPage.frm;
            if (frmMain == null || group == null) return;
            // Passes null, false and the current view model's OrderBatchUid, which is null when no
            // ShoppingcartViewModel.Current exists.
            frmMain.AddPromotionComboGroup(group, null, false, ShoppingcartViewModel.Current?.OrderBatchUid);
        }

        public virtual void AddPromotionComboGroupWithImageEntry(PromotionComboGroup group)
        {
            // Combos added from the image entry follow the same path as a plain combo add.
            AddPromotionComboGroup(group);
        }

        private void SearchBarcode(string barcode)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var PayCode = 0;
            // The verifier sets PayCode through ref. All three tests must pass: the code is
            // recognized, PayCode is positive and BarcodeScanPayment equals "1".
            if (PayCodeRegexVerify.AlipayOrWechatPayCodeVerify(barcode, ref PayCode) && PayCode > 0 &&
                systemSettingRepository.EqualsValue(SystemSettingKey.BarcodeScanPayment, "1"))
            {
                // With a null or empty current ticket, control falls through to the product search
                // at the end.
                if (GlobalProperty.CURRENTTICKET?.Items?.Count > 0)
                {
                    // Both values are overwritten by doPayInStore's out parameters. On failure,
                    // thirdPayOutTradeNo holds the text shown to the cashier.
                    var paymentAmount = GlobalProperty.CURRENTTICKET.TotalAmount;
                    var thirdPayOutTradeNo = string.Empty;
                    PaymentPayOnlineResponseModel payOnlineResponseModel;
                    var quickCashier = new QuickCashier { Code = barcode };

                    // An empty default-channel setting accepts any matching channel. A non-empty
                    // one must equal the payment's PayMethodCode as a string.
                    var defaultWechatChannel = systemSettingRepository.GetValue(SystemSettingKey.DefaultWechat, "");
                    var defaultAlipayChannel = systemSettingRepository.GetValue(SystemSettingKey.DefaultAlipay, "");

                    //支付方式对象
                    var payMethodSwitch = ObjectsContainer.GetObject<IPaymentRepository>(false)
                        .GetThirdPayments(false, false)
                        .FirstOrDefault(o => (PayCode == 13 &&
                                              ((o.PayChannel == PayChannel.MicropayV2 ||
                                                o.PayChannel == PayChannel.ChinaUmsMicropay) &&
                                               (string.IsNullOrEmpty(defaultWechatChannel) ||
                                                defaultWechatChannel == o.PayMethodCode.ToString()))) ||
                                             (PayCode == 11 &&
                                              (o.PayChannel == PayChannel.Alipay ||
                                               o.PayChannel == PayChannel.ChinaUmsMicropay) &&
                                              (string.IsNullOrEmpty(defaultAlipayChannel) ||
                                               defaultAlipayChannel == o.PayMethodCode.ToString())));

                    // When no third-party payment matches, a message is shown and the barcode is
                    // not searched as a product.
                    if (payMethodSwitch == null)
                    {
                        AppMessageBox.Show("未找到可用第三方支付配置！", System.Windows.Forms.FormStartPosition.CenterScreen);
                        return;
                    }

                    //销售单
                    var ticket = frmC.getTicket(GlobalProperty.CURRENTCUSTOMER, V_CalculateDiscountResult.Current.Rounding ?? 0M);
                    // Payable total is the cart total minus points converted to money and minus
                    // refund money. For example, 50 − 5 − 0 gives 45.
                    ticket.TotalAmount = (GlobalProperty.CURRENTTICKET?.TotalAmount ?? 0M) - (GlobalProperty.CURRENTTICKET?.FreePayment?.PointToMoney ??
                                         0M) - (GlobalProperty.CURRENTTICKET?.FreePayment?.RefundMoney ?? 0M);
                    frmC._currTotalAmount = ticket.TotalAmount;
                    ticket.Sn = GlobalProperty.NewSN;
                    // The UId is generated from the freshly assigned SN.
                    ticket.UId = UIdGenerator.GenerateUid(ticket.Sn);
                    //支付方式
                    var ticketPayments = new List<TicketPayment>();
                    // A single payment line covers the whole payable total.
                    ticketPayments.Add(new TicketPayment(UIdGenerator.CreateNew(), ticket.UId, payMethodSwitch.PayMethod,
                        payMethodSwitch.PayMethodCode, ticket.TotalAmount, 1));

                    // The ticket is stored on frmCashier before the take-order check and the item
                    // build, which run on that same instance.
                    frmC._currTicket = ticket;
                    if (GlobalProperty.CURRENTTAKEORDERMARKNO > 0)
                    {
                        frmC.checkAndGetTakeOrder();
                    }
                    frmC._currTicketItem = frmC.getTicketItem(ticket, CurrTicket.GetDiscountAfterResult(GlobalProperty.CURRENTCUSTOMER), GlobalProperty.CURRENTCUSTOMER);
                    frmC.AddQuickPayment();
                    frmC._payments = ticketPayments;
                    var applyPoints = GlobalProperty.ApplyCustomerPoint;
                    // Member payment requires a customer number on the ticket and the
                    // Scan_Member_Popup_info setting equal to "1".
                    var isMemberPayment = !string.IsNullOrEmpty(ticket.CustomerNumber) && systemSettingRepository.GetValue(SystemSettingKey.Scan_Member_Popup_info, "") == "1";
                    var payResult = false;
                    var ct = GlobalProperty.CURRENTCUSTOMER;
                    // Method codes 11 and 13 go through doPayInStore with the scanned PayCode. Any
                    // other code goes through doThirdPay with the single payment line.
                    if (payMethodSwitch.PayMethodCode == 11 || payMethodSwitch.PayMethodCode == 13)
                    {
                        payResult = frmC.doPayInStore(ticket.UId, ticket.TotalAmount, PayCode, out paymentAmount, out int status,
                            out thirdPayOutTradeNo, out payOnlineResponseModel, ticketPayments, quickCashier,
                            ref ct);
                    }
                    else
                    {
                        payResult = frmC.doThirdPay(ticketPayments.FirstOrDefault(),
                            ticket.UId, quickCashier);
                    }

                    if (payResult)
                    {
                        // Kitchen handling is on when no hang orders were cleared, or when the
                        // cleared list contains 11.
                        var clearHangOrders = frmC.checkAndClearHangOrder();
                        var isHandleKitchen = clearHangOrders.Count == 0 ||
                                              clearHangOrders.Exists(o => o == 11L);
                        // The payable total is passed as both the ticket amount and the paid
                        // amount, with the two following amounts zero.
                        if (frmC.confirmTicket(GlobalProperty.CURRENTCUSTOMER, ticket, frmC._currTicketItem, GlobalProperty.CURRENTTICKET, GlobalProperty.CURRENTGUIDER,
                            ticket.TotalAmount, ticketPayments, ticket.TotalAmount, 0, 0, isHandleKitchen,
                            clearHangOrders, isMemberPayment, applyPoints))
                        {
                            // Only the Full and Common industry versions announce by speech, and
                            // only when AlipayAndWechatSoundPopup is "1".
                            if (PosClientContext.IndustryVersion == IndustryVersion.Full ||
                                PosClientContext.IndustryVersion == IndustryVersion.Common)
                            {
                                if (systemSettingRepository.GetValue(SystemSettingKey.AlipayAndWechatSoundPopup,
                                        "0") == "1")
                                {
                                    var sum = ticketPayments.Sum(t => t.Amount);
                                    if (sum > 0)
                                    {
                                        // Speech runs on a background task so that it does not
                                        // hold up the caller. A zero sum plays nothing.
                                        string playMsg = string.Format("成功收款{0}元".Localize(), sum);
                                        Task.Factory.StartNew(() =>
                                        {
                                            TTS.Play(playMsg);
                                        });
                                    }
                                }
                            }
                        }
                        // After a successful payment the cart is cleared whether or not
                        // confirmTicket returned true.
                        ShoppingcartPage.frm.clearTicket(savePaging: true, isPayment: true);
                    }
                    else if (!payResult && !string.IsNullOrEmpty(thirdPayOutTradeNo))
                    {
                        //显示错误
                        AppMessageBox.Show(thirdPayOutTradeNo, System.Windows.Forms.FormStartPosition.CenterScreen);
                    }
                    // Once the cart had items and a pay code was recognized, the barcode is never
                    // searched as a product.
                    return;
                }
            }
            // Reached when the barcode is not a usable pay code, scan payment is off, or the cart
            // is empty.
            ShoppingcartPage.frm.doSearch(barcode);
        }

        /// <summary>
        /// Creates frmCashier on first use. When GlobalProperty.NEWCUSTOMPAYMETHOD is set, the
        /// getter clears the flag, disposes the old instance and builds a new one, so later
        /// payments use a rebuilt form.
        /// </summary>
        protected frmCashier frmC
        {
            get
            {
                if (_frmC == null)
                {
                    _frmC = new frmCashier();
                }
                else if (GlobalProperty.NEWCUSTOMPAYMETHOD)
                {
                    GlobalProperty.NEWCUSTOMPAYMETHOD = false;
                    _frmC.Dispose();
                    _frmC = new frmCashier();
                }
                lock (_frmC)
                {
                    return _frmC;
                }
            }
        }

        /// <summary>
        /// Backing field for frmC; it is null until first access.
        /// </summary>
        private frmCashier _frmC;
    }
}
