/*
 * Connects the appointment screens to other modules by raising domain events with argument
 * objects, then reading results back from those same args once RaiseEvent returns. Customer
 * search, adding a customer, deposit payment, hang orders, third-party refunds, pass products and
 * ticket items all follow this pattern. The window service given to the constructor owns the
 * payment and message dialogs, and when its window is closed messages fall back to a message box
 * with no owner. SearchCustomer stores the calling view model so that GotoAddCustomer, handed out
 * as a callback, can later write the new customer back to it.
 */
using PeltaLin.AppointmentModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.AppointmentModule
{
    public class AppointmentViewController:Bindable
    {
        private INavigationWindowService _appointmentWindowService;
        protected internal INavigationWindowService AppointmentWindowService
        {
            get { return _appointmentWindowService; }
            private set { _appointmentWindowService = value; }
        }

        /// <summary>
        /// A null service throws ArgumentNullException with no parameter name. The property setter
        /// is private and only this constructor assigns it, so every instance keeps a non-null
        /// service.
        /// </summary>
        public AppointmentViewController(INavigationWindowService appointmentWindowService)
        {
            if(appointmentWindowService==null)
            {
                throw new ArgumentNullException();
            }

            this.AppointmentWindowService = appointmentWindowService;
        }

        /// <summary>
        /// Holds the view model from the latest SearchCustomer call. GotoAddCustomer dereferences
        /// it, so GotoAddCustomer must only run after SearchCustomer.
        /// </summary>
        AddAppointmentViewModel addAppointmentViewModel = null;
        //搜索客户
        internal void SearchCustomer(string customerNumber, Customer customer, AddAppointmentViewModel hander,int FromType = 0)
        {
            addAppointmentViewModel = hander;
            RequestCustomerArgs args = new RequestCustomerArgs
            {
                CustomerNumber = customerNumber,
                Customer = customer,
                FromType = FromType,
                SelectorStyle = CustomerOperationType.AppointmentSelect,
                CustomerSelectorActionHander = hander,
                GotoAddCustomer = GotoAddCustomer
            };
            new RequestCustomerEvent().RaiseEvent(args);
            // After RaiseEvent returns, the global current customer is reset to a new empty
            // Customer, whatever the handler selected.
            GlobalProperty.CURRENTCUSTOMER = new Customer();
        }

        internal void GotoAddCustomer(string customerNumber)
        {
            AddCustomerModuleArgs args = new AddCustomerModuleArgs(customerNumber) { IsBack = true };
            new AddCustomerModuleEvent().RaiseEvent(args);
            // The add-customer handler is expected to fill args.CurrentCustomer during RaiseEvent.
            // Its value is copied to the view model saved by SearchCustomer.
            addAppointmentViewModel.CurrentCustomer = args.CurrentCustomer;
        }

        /// <summary>
        /// Returns true only when the payment event reports IsSuccessed. Only in that case is the
        /// appointment filled with the deposit, the remaining amount, a single payment record and,
        /// if known, the customer.
        /// </summary>
        internal bool GotoCashierDeposit(AppointmentModel appointment,Customer customer)
        {
            AppointmentDepositPaymentCaculateContext context = new AppointmentDepositPaymentCaculateContext(appointment, customer);
            StoreOrderRequestPaymentArgs args1 = new StoreOrderRequestPaymentArgs(context, PaymentEntrance.AppointmentDeposit);
            // The appointment window becomes the payment dialog's owner.
            args1.OwnerWindow = this.AppointmentWindowService.CurrentWindow;
            StoreOrderRequestPaymentEvent paymentEvent = new StoreOrderRequestPaymentEvent();
            paymentEvent.RaiseEvent(args1);

            if (args1.IsSuccessed)
            {
                // First() throws if a successful payment left SelectedPayments empty.
                IPayment payment = context.SelectedPayments.First();
                // tp may be null if the payment builds no ticket payments; the PayDeviceResult
                // check below tolerates that.
                TicketPayment tp = payment.BuildTicketPayments().FirstOrDefault();
                appointment.payMethodCode = payment.GetPaymentCode();
                appointment.prepayAount = context.Deposit;
                // For example, appointAmount 200 and a deposit of 50 give restAmount 150. A null
                // appointAmount makes the difference null, so it becomes 0.
                appointment.restAmount = (appointment?.appointAmount - appointment?.prepayAount) ?? 0m;
                List<AppointmentPayment> payments = new List<AppointmentPayment>();
                AppointmentPayment item = new AppointmentPayment();
                item.amount = context.Deposit;
                item.appointmentUid = appointment?.uid ?? 0;
                item.payMethod = appointment.payMethodCode.Value;
                if (tp?.PayDeviceResult != null)
                {
                    item.localPayHistory = JsonHelper.ToJson(tp.PayDeviceResult);
                }
                // With no ticket payment, paymentId and localOrderNo stay null.
                item.paymentId = tp?.PaymentId.ToString();
                item.localOrderNo = tp?.localOrderNo;
                payments.Add(item);
                appointment.payments = payments;

                // Customer details are copied only for a customer with a positive UId. Otherwise
                // the appointment's customer fields keep their existing values.
                if (context.Customer != null && context?.Customer?.UId > 0)
                {
                    appointment.customerUid = context?.Customer?.UId;
                    appointment.customerTel = context?.Customer?.Tel;
                    appointment.customerName = context?.Customer?.Name;
                }
                return true;
            }
            return false;
        }

        internal void GotoHangOrder(long appointmentUid,int type)
        {
            RequestHangOrderArgs args = new RequestHangOrderArgs
            {
                AppointmentUid = appointmentUid,
                HangOrderOperateType = type
            };
            new RequestHangOrderEvent().RaiseEvent(args);
        }

        internal bool ThirdPaymentRefundForAppointment(string localOrderNo,decimal totalAmount)
        {
            RequestThirdPaymentRefundArgs args = new RequestThirdPaymentRefundArgs
            {
                LocalOrderNo = localOrderNo,
                TotalAmount= totalAmount
            };
            new RequestThirdPaymentRefundEvent().RaiseEvent(args);
            // A false or null IsSuccessful both yield false.
            return args.IsSuccessful == true ? true : false;
        }
        internal List<Product> CreatCustomerPassProduct(PassProduct passProduct, long customerPassProductUid, decimal times, List<CustomerPassProductItem> customerPassProductItems=null)
        {
            RequestCustomerPassProductArgs args = new RequestCustomerPassProductArgs();
            args.passProduct = passProduct;
            args.customerPassProductUid = customerPassProductUid;
            args.times = times;
            args.customerPassProductItems = customerPassProductItems;
            new RequestCustomerPassProductEvent().RaiseEvent(args);
            // Returns whatever list the pass-product handler left in args.products.
            return args.products;
        }

        internal V_TicketItem SetItem(Product p, decimal? qty, List<ProductAttribute> tags,long groupUid,long GroupBatchUId)
        {
            RequestVTicketItemArgs args = new RequestVTicketItemArgs
            {
                p = p,
                quantity  = qty,
                productAttributes = tags,
                promotionComboGroupUid=groupUid,
                groupBatchUid= GroupBatchUId
            };
            new RequestVTicketItemEvent().RaiseEvent(args);
            // Returns the ticket item the handler put on the args.
            return args.v_TicketItem;
        }

        /// <summary>
        /// 提示消息
        /// </summary>
        internal void ShowMessage(string msg)
        {
            string caption = "提示".Localize();
            ShowMessage(msg, caption);
        }

        internal void ShowMessage(string msg, string caption)
        {
            // A null or empty message shows nothing and returns at once.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }

            PeltalinApplication.Invoke(() =>
            {
                // Whether the window is open is checked inside the invoked delegate, at the moment
                // the box is shown, not at call time.
                if (this.AppointmentWindowService != null && !this.AppointmentWindowService.IsWindowClosed())
                {
                    this.AppointmentWindowService.ShowMessageBox(msg, caption);
                }
                else
                {
                    // With no open appointment window, the box has a null owner and uses the
                    // localized default caption.
                    PeltaLin.UIKit.Controls.MessageBox.OKShow(null, msg, "提示".Localize());
                }
            });
        }

        /// <summary>
        /// Returns true only when OK is pressed. This overload skips the empty-message check and
        /// the Invoke wrapper that the two-argument overload uses. Note that the cancel caption
        /// comes before the OK caption in this signature.
        /// </summary>
        internal bool ShowMessage(string msg, string cancelButtonCaption, string okButtonCaption)
        {
            System.Windows.Window owner = null;
            if (this.AppointmentWindowService != null && !this.AppointmentWindowService.IsWindowClosed())
            {
                owner = this.AppointmentWindowService.CurrentWindow;
            }

            return PeltaLin.UIKit.Controls.MessageBox.OKCancelShow(owner, msg, "提示".Localize(), okButtonCaption, cancelButtonCaption) == MessageBoxResult.OK;
        }
    }
}
