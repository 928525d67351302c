using System;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Deposit
{
    /// <summary>
    /// One product of a deposit (DepositProductItemView): its name, sell and promotion price, the quantity bought,
    /// the quantity already deposited and the quantity to deposit now. EnableBatch shows the batch choice, whose
    /// command runs SelectBatch (set by the deposit screen).
    /// </summary>
    public class DepositProductItemViewModel : BaseWinFormViewModel<DepositProductItemViewModel>
    {
        private decimal depositQuantity;
        private bool enableBatch;

        public string Name { get; set; }

        public string SellPrice { get; set; }

        public string PromotionPrice { get; set; }

        public string Quantity { get; set; }

        public decimal AlreadyDepositQuantity { get; set; }

        public decimal DepositQuantity
        {
            get { return depositQuantity; }
            set
            {
                depositQuantity = value;
                NotifyPropertyChanged(o => o.DepositQuantity);
            }
        }

        public bool EnableBatch
        {
            get { return enableBatch; }
            set
            {
                enableBatch = value;
                NotifyPropertyChanged(o => o.EnableBatch);
            }
        }

        public Action<DepositProductItemViewModel> SelectBatch { get; set; }

        public IViewCommand BatchCommand
        {
            get { return new ActionCommand(o => SelectBatch?.Invoke(this)); }
        }
    }
}
