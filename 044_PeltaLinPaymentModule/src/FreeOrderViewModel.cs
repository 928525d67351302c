/*
 * Drives the free-order option on the payment page: selecting it can block on amounts excluded
 * from free orders, asks for cashier-manager authorization, optionally collects a reason, then
 * switches the context's free discount on. A user-config flag, FreeOrderReasonMove equal to "1",
 * makes a reason mandatory and routes it through a dialog that calls SetFreeOrderReasonCommand.
 * The reason is stored in FreeOrderReason and written to the context. Unselecting switches the
 * free discount off and clears the reason.
 */
using System.Collections.ObjectModel;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;

namespace PeltaLin.PaymentModule
{
    public class FreeOrderViewModel : OrderOperateViewModel
    {
        private readonly ISystemSettingRepository _systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        private readonly IUserConfigRepository _userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
        private string _freeOrderReason;
        /// <summary>
        /// Filled by InitData from the free-order quick phrases and exposed read-only to the view
        /// as CommonlyUsedFreeOrderReasons.
        /// </summary>
        private readonly ObservableCollection<string> _commonlyUsedFreeOrderReasons = new ObservableCollection<string>();

        public FreeOrderViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context) : base(paymentPageViewModel, context)
        {
            Caption = "免单".Localize();
            CommonlyUsedFreeOrderReasons = new ReadOnlyObservableCollection<string>(_commonlyUsedFreeOrderReasons);
            SetFreeOrderReasonCommand = new ActionCommand<string>(SetFreeOrderReason);
        }


        public ReadOnlyObservableCollection<string> CommonlyUsedFreeOrderReasons { get; }

        public string FreeOrderReason
        {
            get
            {
                return _freeOrderReason;
            }
            private set
            {
                _freeOrderReason = value;
                RaiseNotifyPropertyChanged("FreeOrderReason");
            }
        }

        public System.Windows.Input.ICommand SetFreeOrderReasonCommand { get; }

        private void SetFreeOrderReason(string reason)
        {
            var msg = string.Empty;
            // When the reason flag is anything other than "1", this command does nothing at all.
            if (_userConfigRepository.EqualsValue(UserConfigKeys.FreeOrderReasonMove, "1"))
            {
                if (string.IsNullOrWhiteSpace(reason))
                {
                    Controller?.ShowMessage("请填写免单理由".Localize());
                    return;
                }
                FreeOrderReason = reason;
                // The reason is kept in the property even if the context rejects it; the dialog
                // then stays open with the message shown.
                if (!Context.SetFreeOrderReason(FreeOrderReason, out msg))
                {
                    Controller?.ShowMessage(msg);
                    return;
                }
                Controller?.CloseSelectFreeOrderReasonDialog();
            }
        }

        public bool IsFreeOrderEffective
        {
            get
            {
                // Read from the context on each access, so callers raise IsFreeOrderEffective
                // changes after every SetFreeDiscount attempt.
                return Context.IsFreeDiscountEnabled;
            }
        }

        internal override void InitData()
        {
            base.InitData();
            var list = PeltaLin.Core.InstanceFactory.Current.GetInstance<PeltaLin.Domain.Repositories.IOrderNoteQuickPhrasesRepository>().GetOrderNoteQuickPhrasesByContentType((int)OrderNoteQuickPhrasesContentType.FreeOrder);
            foreach (var item in list)
            {
                _commonlyUsedFreeOrderReasons.Add(item.Content);
            }
        }

        protected override bool OnSelect()
        {
            var min = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.FreeDisableEntireDiscount, "0");
            // With the setting "0", amounts excluded from free orders are checked first. If that
            // excluded total is 30, the message is shown; an order of 25 (at most 30) closes the
            // dialog and fails, while an order of 100 continues.
            if (min == "0")
            {
                decimal fixedPriceOrderTotalAmount = Context.GetTotalAmountByDisableEntireDiscount();
                if (fixedPriceOrderTotalAmount > decimal.Zero)
                {
                    Controller.ShowMessage(string.Format("Key_消费总额不能小于固价金额".Localize("不参与免单金额（固价商品、服务费、餐位费等）：{0:C2}"), fixedPriceOrderTotalAmount));
                    if (Context.OrderAmount <= fixedPriceOrderTotalAmount)
                    {
                        Controller.CloseTicketDiscountDialog();
                        return false;
                    }
                }
            }

            var freeOrderEvent = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.FreeOrder, false, 1L),
                EnableUseCashierManagerAuth = true
            };
            // The event handler fills in IsSuccessed; nothing proceeds without it.
            new RequestCashierManagerEvent().RaiseEvent(freeOrderEvent);
            if (freeOrderEvent.IsSuccessed)
            {
                if (_userConfigRepository.EqualsValue(UserConfigKeys.FreeOrderReasonMove, "1"))
                {
                    Controller?.OpenSelectFreeOrderReasonDialog(this);
                    // The dialog is expected to set FreeOrderReason through the command before
                    // returning. An empty reason afterwards means it was cancelled.
                    if (string.IsNullOrEmpty(FreeOrderReason))
                    {
                        return false;
                    }
                }
                // The result of selection is whatever Confirm reports.
                return Confirm();
            }
            return false;
        }

        protected override bool OnUnselect()
        {
            string message = string.Empty;
            // The exclusion flag here is true only for "1", so any value other than "0" or "1"
            // skips the check in OnSelect and still passes false.
            bool userFifleCountEnabled = _systemSettingRepository.GetValue(SystemSettingKey.FreeDisableEntireDiscount, "0") == "1";

            if (Context.SetFreeDiscount(false, userFifleCountEnabled, out message))
            {
                RaiseNotifyPropertyChanged("IsFreeOrderEffective");
            }
            else
            {
                // Raised on failure too, so the view re-reads the context's actual state.
                RaiseNotifyPropertyChanged("IsFreeOrderEffective");
                Controller?.ShowMessage(message);
                return false;
            }
            //取消时，清除选中的理由
            FreeOrderReason = string.Empty;
            //直接更改备注
            if (!Context.SetFreeOrderReason(FreeOrderReason, out message))
            {
                Controller?.ShowMessage(message);
                return false;
            }
            return true;
        }

        protected override bool OnConfirm()
        {
            var message = string.Empty;

            // The reason is written before the discount is switched on, so a rejected reason
            // leaves the discount unchanged.
            if (_userConfigRepository.EqualsValue(UserConfigKeys.FreeOrderReasonMove, "1"))
            {
                if (string.IsNullOrWhiteSpace(FreeOrderReason))
                {
                    Controller?.ShowMessage("请填写免单理由".Localize());
                    return false;
                }
                //直接更改备注
                if (!Context.SetFreeOrderReason(FreeOrderReason, out message))
                {
                    Controller?.ShowMessage(message);
                    return false;
                }
            }

            var userFifleCountEnabled = _systemSettingRepository.GetValue(SystemSettingKey.FreeDisableEntireDiscount, "0") == "1";
            if (Context.SetFreeDiscount(true, userFifleCountEnabled, out message))
            {
                RaiseNotifyPropertyChanged("IsFreeOrderEffective");
            }
            else
            {
                RaiseNotifyPropertyChanged("IsFreeOrderEffective");
                Controller?.ShowMessage(message);
                return false;
            }

            // The discount dialog closes only after the free discount has been applied.
            Controller?.CloseTicketDiscountDialog();
            return true;
        }
        /// <summary>
        /// 手工免单的折扣项可以被删除
        /// </summary>
        internal void DisableDiscount(cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem)
        {
            if (discountDisplayItem == null)
            {
                return;
            }
            // Discount items that are not manual free orders are ignored, and only manual ones
            // trigger Unselect.
            if (!discountDisplayItem.IsManualOrderFree())
            {
                return;
            }
            Unselect();
        }
    }
}
