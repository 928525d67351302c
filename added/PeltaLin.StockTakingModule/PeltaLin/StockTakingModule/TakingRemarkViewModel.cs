using PeltaLin.Core;
using PeltaLin.StockTakingModule.ViewModel;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// The remark asked for before a count is submitted: typed in or picked from the store's
    /// stock-flow remark options; ConfirmRemark is set only when the cashier confirms.
    /// </summary>
    public class TakingRemarkViewModel : Bindable
    {
        private string remark;

        public StockflowRemarksOptionViewModel Options { get; } = new StockflowRemarksOptionViewModel();

        public string Remark
        {
            get { return remark; }
            set { RaiseNotifyPropertyChanged(ref remark, value, nameof(Remark)); }
        }

        /// <summary>
        /// The remark confirmed (null: not confirmed).
        /// </summary>
        public string ConfirmRemark { get; private set; }

        public void Confirm()
        {
            ConfirmRemark = string.IsNullOrEmpty(Remark) ? Options.SelectStockflowRemarksOption?.ToString() ?? string.Empty : Remark;
        }
    }
}
