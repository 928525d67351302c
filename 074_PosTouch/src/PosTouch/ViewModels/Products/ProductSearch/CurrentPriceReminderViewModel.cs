/*
 * Backs a reminder dialog that shows Message and offers two commands, each of which sets the
 * dialog result on View and closes it: true for changing the current price, false for closing.
 */
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.ChildViews.Products.ProductSearch;

namespace PosTouch.ViewModels.Products.ProductSearch
{
    public class CurrentPriceReminderViewModel:BaseWinFormViewModel<CurrentPriceReminderViewModel>
    {
        /// <summary>
        /// Must be assigned before either command runs, since both dereference it.
        /// </summary>
        public CurrentPriceReminder View;
        private string message;
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                this.NotifyPropertyChanged(o => o.Message);
            }
        }

        public IViewCommand ClosedCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new ActionCommand((obj) =>
                    {
                        View.DialogResult = false;
                        View.Close();
                    });
            }
        }

        public IViewCommand ChangeCurrentPriceCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // The caller can tell this choice from ClosedCommand by the true dialog
                    // result.
                    View.DialogResult = true;
                    View.Close();
                });
            }
        }
    }
}
