using PeltaLin.Core;
using PosTouch.Views.ChildViews.Stocktaking;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The question asked before a stocktaking is submitted: submit the counted products only
    /// (Enter), or submit and set the products not counted to zero (Space). The dialog closes
    /// with true for either answer; IsZeroSubmit tells which.
    /// </summary>
    public class StocktakingSubmitHintViewModel : BaseWPFViewModel<StocktakingSubmitHintViewModel>
    {
        /// <summary>
        /// The open dialog (set by StocktakingSubmitHintView.ShowDialog while it is shown).
        /// </summary>
        public StocktakingSubmitHintView StocktakingSubmitHintView { get; set; }

        public bool IsZeroSubmit { get; private set; }

        public IViewCommand SubmitCommand
        {
            get { return new ActionCommand(obj => Close(false)); }
        }

        public IViewCommand ZeroSubmitCommand
        {
            get { return new ActionCommand(obj => Close(true)); }
        }

        private void Close(bool zeroSubmit)
        {
            IsZeroSubmit = zeroSubmit;
            if (StocktakingSubmitHintView != null)
            {
                StocktakingSubmitHintView.DialogResult = true;
            }
        }
    }
}
