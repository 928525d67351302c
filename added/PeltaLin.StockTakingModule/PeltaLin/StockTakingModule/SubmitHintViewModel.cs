using PeltaLin.Core;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// The question before a count is submitted: how many products are counted and not counted,
    /// and how many zero-stock lines each way of submitting leaves out. SubmitResult: 1 submits
    /// and sets the uncounted products to zero, 2 submits the counted products only, 0 cancels.
    /// </summary>
    public class SubmitHintViewModel : Bindable
    {
        public SubmitHintViewModel(int haveTakingCount, int noneTakingCount, int submitInvalidZeroStockCount, int zeroSubmitInvalidZeroStockCount)
        {
            HaveTakingCount = haveTakingCount;
            NoneTakingCount = noneTakingCount;
            SubmitInvalidZeroStockCount = submitInvalidZeroStockCount;
            ZeroSubmitInvalidZeroStockCount = zeroSubmitInvalidZeroStockCount;
        }

        public int HaveTakingCount { get; }
        public int NoneTakingCount { get; }
        public int SubmitInvalidZeroStockCount { get; }
        public int ZeroSubmitInvalidZeroStockCount { get; }

        public int SubmitResult { get; set; }
    }
}
