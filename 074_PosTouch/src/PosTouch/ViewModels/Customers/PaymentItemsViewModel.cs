/*
 * Represents one payment-method option with a code, display text and selected flag. Its
 * SelectCommand marks this option as selected, stores its code in the owner's SelectPayMethodCode,
 * and deselects the other options in the owner's PaymethodList, giving single-choice behaviour.
 */
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Customers
{
    /// <summary>
    /// 付款方式项
    /// </summary>
    public class PaymentItemsViewModel : BaseWinFormViewModel<PaymentItemsViewModel>
    {
        /// <summary>
        /// Must be set before SelectCommand runs, because the command dereferences it without a
        /// null check.
        /// </summary>
        public CustomerCreditViewModel _customerCreditViewModel;
        private int payMethodCode;
        private string showText;
        private bool isSelected;


        public PaymentItemsViewModel(CustomerCreditViewModel customerCreditViewModel = null)
        {
            _customerCreditViewModel = customerCreditViewModel;
        }
        public int PayMethodCode
        {
            get
            {
                return payMethodCode;
            }

            set
            {
                payMethodCode = value;
                NotifyPropertyChanged(o => o.PayMethodCode);
            }
        }

        public string ShowText
        {
            get
            {
                return showText;
            }

            set
            {
                showText = value;
                NotifyPropertyChanged(o => o.ShowText);
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                // Plain setter: it does not deselect other options; only SelectCommand enforces
                // the single choice.
                isSelected = value;
                NotifyPropertyChanged(o => o.IsSelected);
            }
        }
        /// <summary>
        /// 选择付款方式
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                // A new command object is built on every read of this property; its bool argument
                // is not used.
                return new ActionCommand<bool>(obj =>
                {//选中完当前则取消其它的项
                    IsSelected = true;
                    _customerCreditViewModel.SelectPayMethodCode = PayMethodCode;
                    foreach (var item in _customerCreditViewModel.PaymethodList)
                    {
                        // Options are matched by code, so an entry sharing this code, e.g. two
                        // entries with code 2, stays selected as well.
                        if (item.PayMethodCode != this.PayMethodCode)
                        {
                            item.IsSelected = false;
                        }
                    }
                }, true);
            }
        }
    }
}
