/*
 * Prints a ticket after a cashier-manager reprint authorization. Which print kinds are offered
 * depends on the ticket's refund and reversal values, the industry version and the user's invoice
 * settings. An option page is shown, then StartPrintTicketEvent is raised with the ticket data and
 * a flag for the chosen kind. A failed print shows the event's error message or a fallback text.
 */
using System;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// 打印单据viewmodel
    /// </summary>
    internal class TicketPrintViewModel : TicketOperationViewModel
    {
        public TicketPrintViewModel()
        {
            // Ctrl+P is exposed through the base class's shortcut properties, with DisplayString
            // set explicitly.
            ShortcutKey = new ShortcutKey(Key.P, ModifierKeys.Control) { DisplayString = "Ctrl+P" };
            ShortcutKeyDescription = "打印单据".Localize();
        }

        protected override bool ExecuteCore()
        {
            var cashierManageEvent = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.RePrint, false, 1),
                EnableUseCashierManagerAuth = true,
            };
            // The reprint authorization is raised with EnableUseCashierManagerAuth set; if
            // IsSuccessed is false, nothing else runs and false is returned.
            new RequestCashierManagerEvent().RaiseEvent(cashierManageEvent);

            if (cashierManageEvent.IsSuccessed)
            {
                var ticket = this.Ticket;
                if (ticket == null)
                    return false;

                // Invoice printing starts out allowed only when Refund is 0 or 2 and Reversed is
                // 0, and the same test sets the label and KDS options below.
                bool enableInvoicePrint = ((ticket.Refund == 0 || ticket.Refund == 2) && ticket.Reversed == 0);

                if (enableInvoicePrint)
                {
                    // The invoice flag survives only if a user invoice setting exists with
                    // invoiceEnable 1. For an order whose orderSource is one of the five listed
                    // sources, thirdOrderInvoiceEnable must also be 1. For example, invoiceEnable
                    // 1 with thirdOrderInvoiceEnable 0 allows invoices for an ordinary order but
                    // not for one from "ELEME_WAIMAI".
                    var userInvoiceSetting = ObjectsContainer.GetObject<IInvoiceUserSettingRepository>().GetInvoiceUserSetting(SecurityContext.Account.UserId);
                    var isThirdOrder = false;
                    if (ticket.orderSource == "MEITUAN_WAIMAI" || ticket.orderSource == "ELEME_WAIMAI" || ticket.orderSource == "ELEBE_WAIMAI" || ticket.orderSource == "KOUBEI_WAIMAI" || ticket.orderSource == "OBBEVAN_WAIMAI")//第三方订单
                    {
                        isThirdOrder = true;
                    }
                    if (userInvoiceSetting != null)
                    {
                        if (userInvoiceSetting.invoiceEnable == 1)
                        {
                            if (isThirdOrder)
                            {
                                if (userInvoiceSetting.thirdOrderInvoiceEnable != 1)
                                {
                                    enableInvoicePrint = false;
                                }
                            }
                        }
                        else
                        {
                            enableInvoicePrint = false;
                        }
                    }
                    else
                    {
                        enableInvoicePrint = false;
                    }

                }

                var selectType = TicketPrintTypes.None;

                bool showPrintLabel = (Ticket.Refund == 0 || Ticket.Refund == 2) && Ticket.Reversed == 0;

                //退款后，不允许打印KDS
                bool allowPrintKDS = (Ticket.Refund == 0 || Ticket.Refund == 2) && Ticket.Reversed == 0;

                // Outside the ChineseFood version the label option is never offered, whatever the
                // refund state.
                if (PosClientContext.IndustryVersion != IndustryVersion.ChineseFood)//打印标签也是中餐版功能
                {
                    showPrintLabel = false;
                }

                // The page returns the chosen kind; None or any unlisted value ends the operation
                // with false and raises no print event.
                selectType = Controller.ShowPrintTicketOptionPage(enableInvoicePrint, showPrintLabel, allowPrintKDS);
                var ea = new StartPrintTicketEventArgs
                {
                    Ticket = Ticket,
                    TicketItems = TicketItems,
                    TicketPayment = TicketPayments,
                    TicketQueryRefundInfo = TicketQueryRefundInfo
                };

                switch (selectType)
                {
                    case TicketPrintTypes.Label:
                        ea.DoPrintTag = true;
                        break;
                    case TicketPrintTypes.Ticket:
                        // Before a receipt print, prepaid card costs are loaded when the ticket
                        // has none and its UId is nonzero. This changes the same ticket object
                        // that the event args carry.
                        if (ticket.PrepaidCardCosts == null || ticket.PrepaidCardCosts.Count == 0)
                        {
                            if(ticket.UId != 0)
                                ticket.PrepaidCardCosts = ObjectsContainer.GetObject<ITicketPaymentRepository>().GetPrepaidCardCostByTicketUId(ticket.UId)?.ToList();
                        }
                        ea.DoPrintPaymentTicket = true;
                        break;
                    case TicketPrintTypes.TicketQRCode:
                        ea.DoPrintTicketQRCode = true;
                        break;
                    case TicketPrintTypes.KitchenPrint:
                        ea.DoKitchenPrint = true;
                        break;
                    case TicketPrintTypes.None:
                    default:
                        return false;
                }

                StartPrintTicketEvent.Current.RaiseEvent(ea);
                // A null Success counts as failure.
                if (!(ea.Success ?? false))
                {
                    MessageController.Alert(String.IsNullOrEmpty(ea?.ErrorMessage) ? "打印失败" : ea.ErrorMessage);
                    return false;
                }
                return true;
            }
            return false;
        }

        protected override void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message)) return;
            Logger.Info(LogBuilder.Create(this.Ticket?.Sn)
                .AddDescriptionTag("打印") //描述
                .AddMessage(message ?? string.Empty)); //日志
        }
    }
}
