/*
 * Edits a ticket's remark and head count and, when allowed, changes the pay method of payments
 * that already use a custom pay method. ExecuteCore copies the current ticket's values into
 * bindable properties, fills the payment list and opens the edit page with this instance.
 * ConfirmUpdateTicketInfo sends the edits to the ticket service and, only if that succeeds, to the
 * local repository. Availability depends on the industry version, a user config switch for the
 * Food version, the selector tab and the ticket's refund state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.TicketModule.ViewModels
{
    internal class TicketInfoUpdateViewModel : TicketOperationViewModel
    {
        private string _ticketRemark;
        /// <summary>
        /// Backing list behind the public read-only wrapper. Only LoadAllowUpdateCustomPaymentList
        /// changes it, and the view sees those changes through the wrapper's notifications.
        /// </summary>
        private ObservableCollection<UpdateTicketPaymentItemViewModel> _ticketPaymentList = new ObservableCollection<UpdateTicketPaymentItemViewModel>();
        private int _ticketPeoples;

        private TicketSelectorViewModel ticketSelector;

        public TicketInfoUpdateViewModel(TicketSelectorViewModel ticketSelector)
            : base()
        {
            this.ticketSelector = ticketSelector;

            TicketPaymentList = new ReadOnlyObservableCollection<UpdateTicketPaymentItemViewModel>(_ticketPaymentList);
        }

        protected override bool CanExecuteOperation(TicketViewModel3 ticket, out string message)
        {
            // The out parameter is assigned before the early return, so a failed industry or
            // switch test returns false with an empty message.
            message = string.Empty;
            if (!CanUpdateTicketInfo())
                return false;

            return base.CanExecuteOperation(ticket, out message);
        }

        protected override bool CanVisibleOperation(TicketViewModel3 ticket)
        {
            if (!base.CanVisibleOperation(ticket))
                return false;
            if (!CanUpdateTicketInfo())
                return false;
            if (this.ticketSelector.TicketType != TicketTypes.Normal)
                return false;
            // Tickets whose Refund equals the Full or Part refund value are hidden, and any other
            // value passes.
            if (ticket.Ticket.Refund == (int)RefundInfo.Full
                || ticket.Ticket.Refund == (int)RefundInfo.Part)
                return false;

            return true;
        }

        /// <summary>
        /// 检查是否满足修改单据条件（行业方案和开关判断）
        /// </summary>
        /// <returns></returns>
        private bool CanUpdateTicketInfo()
        {
            // ChineseFood always qualifies; Food qualifies only when EqualsValue on
            // FoodFlavorStatus, given "1" and "0", returns true; every other version is refused.
            if (PosClientContext.IndustryVersion == IndustryVersion.ChineseFood)
            {
                return true;
            }
            else if (PosClientContext.IndustryVersion == IndustryVersion.Food)
            {
                var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                return userConfigRepository != null && userConfigRepository.EqualsValue(UserConfigKeys.FoodFlavorStatus, "1", "0");
            }
            return false;
        }

        protected override bool ExecuteCore()
        {
            Ticket selectedTicket = Ticket;
            var selectedTicketPayments = TicketPayments;

            if (selectedTicket != null)
            {
                // The payment list is rebuilt before the page opens, so rows from an earlier
                // ticket do not remain.
                LoadAllowUpdateCustomPaymentList(
                    ticket: selectedTicket,
                    ticketPayments: selectedTicketPayments);
                TicketRemark = selectedTicket.Remark;
                TicketPeoples = selectedTicket.Peoples;

                // Nothing is saved here, because saving happens in ConfirmUpdateTicketInfo;
                // returning true means only that the page was shown.
                Controller.ShowUpdateTicketInfoPage(this);


            }

            return true;
        }

        protected override void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;
            Logger.Info(LogBuilder.Create(this.Ticket?.Sn)
                .AddDescriptionTag("改单")
                .AddMessage(message ?? string.Empty));
        }

        public void LoadAllowUpdateCustomPaymentList(Ticket ticket, IEnumerable<TicketPayment> ticketPayments)
        {
            // Clearing first leaves the list empty whenever custom payment editing is not allowed.
            _ticketPaymentList.Clear();
            if (AllowUpdateCustomPayment)
            {
                var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
                var customPaymentRepository = paymentRepository.GetCustomPayments();
                List<CustomPaymethod> customPlist = customPaymentRepository.ToList();
                // A row is added only for a payment whose PayMethodCode matches a custom method's
                // Code, and each row gets the whole custom list as its choices. For example,
                // payments coded 1 and 5 against custom methods coded 5 and 7 yield one row, for
                // the payment coded 5.
                if (ticketPayments.Count() > 0)
                {
                    foreach (var payment in ticketPayments)
                    {
                        if (customPlist.FirstOrDefault(t => t.Code == payment.PayMethodCode) != null)
                        {
                            UpdateTicketPaymentItemViewModel updateTicketPaymentItemViewModel = new UpdateTicketPaymentItemViewModel
                            {
                                TicketPaymentUid = payment.UId,
                                PayMethodCode = payment.PayMethodCode ?? 0,
                                PayMethodName = payment.PayMethod,
                                CustomPaymethod = customPlist,
                                PayAmount = payment.Amount
                            };
                            _ticketPaymentList.Add(updateTicketPaymentItemViewModel);
                        }

                    }
                }

            }
        }

        public ReadOnlyObservableCollection<UpdateTicketPaymentItemViewModel> TicketPaymentList { get; }

        public bool AllowUpdateCustomPayment
        {
            get
            {
                // Outside the ChineseFood version no event is raised and the result is false.
                if (!IsChineseFoodTicketInfo)
                    return false;

                // Every read raises a cashier-manager request for the QRCodeAuth key with
                // EnableUseCashierManagerAuth false, and returns the IsSuccessed value the
                // handlers leave on the args. It is read both when loading the list and again when
                // confirming, so each read triggers its own request.
                var ea = new RequestCashierManagerEventArgs
                {
                    CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.QRCodeAuth, false, 1),
                    EnableUseCashierManagerAuth = false,
                };
                new RequestCashierManagerEvent().RaiseEvent(ea);
                return ea.IsSuccessed;
            }
        }

        /// <summary>
        /// 是否需要修改备注/人数
        /// </summary>
        public bool IsChineseFoodTicketInfo
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.ChineseFood;
            }
        }

        public string TicketInfoHeader
        {
            get
            {
                // Header text depends on the version; only ChineseFood shows the
                // head-count-and-remark title.
                return IsChineseFoodTicketInfo ?
                    "用餐人数和备注".Localize() :
                    "单据备注".Localize();
            }
        }

        public string OperationName
        {
            get
            {
                return IsChineseFoodTicketInfo ?
                    "修改单据".Localize() :
                    "修改备注".Localize();
            }
        }

        public string TicketRemark
        {
            get
            {
                return _ticketRemark;
            }
            set
            {
                _ticketRemark = value;
                RaiseNotifyPropertyChanged("TicketRemark");
            }
        }

        public int TicketPeoples
        {
            get
            {
                return _ticketPeoples;
            }
            set
            {
                _ticketPeoples = value;
                RaiseNotifyPropertyChanged("TicketPeoples");
            }
        }

        public bool ConfirmUpdateTicketInfo(out string message)
        {
            // The new Ticket carries only the UId plus the edited remark and head count, and this
            // object is what the service and the repository receive.
            var ticket = new Ticket
            {
                UId = this.Ticket.UId,
                Remark = this.TicketRemark,
                Peoples = this.TicketPeoples
            };

            var updateTicketPayments = new List<UpdateTicketPayment>();
            if (AllowUpdateCustomPayment)
            {
                // Rows with no chosen method are skipped. Each chosen row becomes a change record
                // holding the old code and amount and the new code and name.
                foreach (var item in TicketPaymentList.Where(t => t.SelectedCustomPaymethod != null))
                {
                    var updateTicketPayment = new UpdateTicketPayment
                    {
                        TicketPaymentUid = item.TicketPaymentUid,
                        newPaymentCode = item.SelectedCustomPaymethod.Code,
                        newPayMethod = item.SelectedCustomPaymethod.Name,
                        oldPayAmount = item.PayAmount,
                        oldPaymentCode = item.PayMethodCode,
                    };
                    updateTicketPayments.Add(updateTicketPayment);
                }
            }

            message = string.Empty;
            var service = ObjectsContainer.GetObject<ITicketServices>();
            // The remote service is called first and the local repository is updated only after it
            // succeeds. A local failure after remote success gets its own message.
            if (service.UpdateTicketInfo(ticket, updateTicketPayments, out message))
            {
                var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>();
                if (ticketRepository.UpdateTicketInfo(ticket, updateTicketPayments))
                {
                    message = "修改成功".Localize();
                    WriteInfoLog(message);
                    return true;
                }
                message = "服务器请求成功，但本地修改失败，请查看本地更新单据信息异常日志".Localize();
            }
            else
            {
                // A blank message from a failed service call is replaced with a generic failure
                // text.
                if (string.IsNullOrWhiteSpace(message))
                    message = "服务器请求失败".Localize();
            }
            // Both failure paths log their final message before returning false.
            WriteInfoLog(message);

            return false;
        }

        /// <summary>
        /// Row model for one editable payment. Uid, code, name and amount are set at load, while
        /// SelectedCustomPaymethod holds the user's pick from CustomPaymethod and raises no change
        /// notification.
        /// </summary>
        public class UpdateTicketPaymentItemViewModel : Bindable
        {
            public long TicketPaymentUid { get; set; }
            public string PayMethodName { get; set; }
            public int PayMethodCode { get; set; }

            public decimal PayAmount { get; set; }

            public CustomPaymethod SelectedCustomPaymethod { get; set; }

            private List<CustomPaymethod> customPaymethod = new List<CustomPaymethod>();
            public List<CustomPaymethod> CustomPaymethod
            {
                get
                {
                    return customPaymethod;
                }
                set
                {
                    customPaymethod = value;
                    RaiseNotifyPropertyChanged("CustomPaymethod");
                }
            }
        }
    }
}
