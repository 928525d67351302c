/*
 * Holds the paging state for a list of operate methods and forwards page-jump requests to a
 * callback. Update sets a flag while it rewrites Total and CurrentPageNumber, so jump requests
 * made during its change notifications are refused.
 */
using System;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    using Core;

    public class OperateMethodPagerViewModel : Bindable
    {
        private int _currentPageNumber;
        private int _total;
        private bool _isSynchronizing;

        public OperateMethodPagerViewModel(Action<int> onPageJump)
        {
            this.PageSize = 1;

            // A jump is allowed only outside Update, to a page above zero that differs from the
            // current one; running it only calls onPageJump and leaves CurrentPageNumber
            // unchanged.
            this.PageJumpCommand = new ActionCommand<int>(
                pageNumber => !this._isSynchronizing && pageNumber > 0 && pageNumber != this.CurrentPageNumber,
                pageNumber => { onPageJump?.Invoke(pageNumber); });
        }

        public int CurrentPageNumber
        {
            get => this._currentPageNumber;
            set
            {
                if (this._currentPageNumber == value)
                {
                    return;
                }

                this._currentPageNumber = value;
                this.RaiseNotifyPropertyChanged(nameof(this.CurrentPageNumber));
            }
        }

        public int PageSize { get; private set; }
        public int Total
        {
            get => this._total;
            private set
            {
                if (this._total == value)
                {
                    return;
                }

                this._total = value;
                this.RaiseNotifyPropertyChanged(nameof(this.Total));
            }
        }

        public ICommand PageJumpCommand { get; }

        public void Update(int currentPageNumber, int totalPageCount)
        {
            this._isSynchronizing = true;

            this.Total = totalPageCount < 0 ? 0 : totalPageCount;
            // The page is clamped to 1..Total: Update(7, 5) gives page 5, Update(0, 5) gives 1,
            // and a Total of 0 forces page 0.
            this.CurrentPageNumber = this.Total == 0 ? 0 : Math.Max(Math.Min(currentPageNumber, this.Total), 1);
            
            this._isSynchronizing = false;
        }

    }
}
