/*
 * Lets the cashier store some or all of the change in the customer's balance. OnSelect checks the
 * customer and the change amount, then applies the configured method; OnConfirm checks the amount
 * and writes it to Context.CustomerBalanceChangeAmount, which OnUnselect resets to zero.
 * OnlineVerification then calls RechargeToChange with the stored amount.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.PaymentModule
{
    public class SaveChangeViewModel : OrderOperateViewModel
    {
        private SaveChangeMethods _currentSaveChangeMethod;

        private decimal _waittingSaveChange;

        /// <summary>
        /// Change amount captured in OnSelect; it is the upper bound checked in OnConfirm and the
        /// source for both save methods.
        /// </summary>
        private decimal _originalMoney;

        private Customer _customer;

        public SaveChangeViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context) : base(pageViewModel, context)
        {
            ChangeSaveChangeMethodCommand = new ActionCommand<SaveChangeMethods>(ChangeSaveChangeMethod);
        }

        public SaveChangeMethods CurrentSaveChangeMethod
        {
            get { return _currentSaveChangeMethod; }
            private set
            {
                _currentSaveChangeMethod = value;
                RaiseNotifyPropertyChanged(nameof(CurrentSaveChangeMethod));
            }
        }

        public decimal WaittingSaveChange
        {
            get { return _waittingSaveChange; }
            set
            {
                _waittingSaveChange = value;
                RaiseNotifyPropertyChanged(nameof(WaittingSaveChange));
            }
        }

        public System.Windows.Input.ICommand ChangeSaveChangeMethodCommand { get; private set; }

        protected override bool OnUnselect()
        {
            Context.CustomerBalanceChangeAmount = 0m;
            return base.OnUnselect();
        }

        protected override bool OnSelect()
        {
            _customer = Context.Customer;
            _originalMoney = PaymentPageViewModel.ChangeAmount;
            // Refuses selection without a real customer (UId 0 counts as none) or when there is no
            // positive change to store.
            if (_customer == null || _customer.UId == 0 || _originalMoney <= 0)
            {
                return false;
            }

            // Config value: "0" or a missing key refuses; "1" stores all the change and "2" only
            // the fractional part. Any other value accepts selection without applying a method.
            var result = ObjectsContainer.GetObject<IUserConfigRepository>().GetValue(UserConfigKeys.SaveChangeMethod, "0");
            //none
            if (result == "0")
            {
                return false;
            }
            //all
            else if (result == "1")
            {
                ChangeSaveChangeMethod(SaveChangeMethods.All);
            }
            //small change
            else if (result == "2")
            {
                ChangeSaveChangeMethod(SaveChangeMethods.SmallChange);
            }
            return true;
        }

        protected override bool OnConfirm()
        {
            // The amount must lie between 0 and the original change, inclusive; only then is it
            // written to the context.
            if (WaittingSaveChange > _originalMoney)
            {
                Controller.ShowMessage("Key_存入的金额不能多于找零金额".Localize("PeltaLin.PaymentModule", "存入的金额不能多于找零金额！"));
                return false;
            }

            if (WaittingSaveChange < 0)
            {
                Controller.ShowMessage("Key_存入的金额不能是负数".Localize("PeltaLin.PaymentModule", "存入的金额不能是负数！"));
                return false;
            }

            Context.CustomerBalanceChangeAmount = WaittingSaveChange;
            return true;
        }

        public void ChangeSaveChangeMethod(SaveChangeMethods saveChangeMethod)
        {
            CurrentSaveChangeMethod = saveChangeMethod;

            switch (CurrentSaveChangeMethod)
            {
                //全部存入
                case SaveChangeMethods.All:
                    WaittingSaveChange = _originalMoney;
                    break;
                //存入小数部分
                case SaveChangeMethods.SmallChange:
                    // Stores only the fractional part, rounded to three places away from zero.
                    // Example: change 12.3456 gives 0.3456, rounded to 0.346.
                    WaittingSaveChange = Math.Round(_originalMoney % 1, 3, MidpointRounding.AwayFromZero);
                    break;
                default:
                    WaittingSaveChange = _originalMoney;
                    break;
            }
        }


        public override bool OnlineVerification()
        {
            try
            {
                var changeVal = Context.CustomerBalanceChangeAmount;
                // Zero means nothing was chosen, so no balance call is made.
                if (changeVal == 0) return true;
                // Every path returns true, including a failed call or an exception; failure only
                // shows a message asking the cashier to hand out the change.
                if (PosTouch.CustomerManagerEx.RechargeToChange(_customer.UId, changeVal, false))
                {
                    return true;
                }
                else
                {
                    Controller.ShowMessage("Key_Customer_Change_Into_Balance_Error".Localize("PeltaLin.PaymentModule", "零钱转存失败，请找零！"));
                    return true;
                }
            }
            catch
            {
                Controller.ShowMessage("Key_Customer_Change_Into_Balance_Error".Localize("PeltaLin.PaymentModule", "零钱转存失败，请找零！"));
                return true;
            }
        }

    }
}
