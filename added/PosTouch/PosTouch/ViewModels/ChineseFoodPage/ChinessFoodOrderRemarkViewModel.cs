using System.Collections.Generic;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.ChildViews.ChineseFoodPage;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The whole-order remark of a table's order (OrderRemarkWindow, ChineseFoodOrderRemarkPage): the cashier
    /// types a remark or taps a preset one; confirming keeps it in <see cref="Remark"/> and closes with OK, the
    /// caller writes it into the order.
    /// </summary>
    public class ChinessFoodOrderRemarkViewModel : BaseWinFormViewModel<ChinessFoodOrderRemarkViewModel>
    {
        private string remark;

        public ChinessFoodOrderRemarkViewModel(string remark = null, IEnumerable<string> presetRemarks = null)
        {
            this.remark = remark;
            this.PresetRemarks = new List<string>(presetRemarks ?? new string[0]);
        }

        /// <summary>The window showing this model while open (set by OrderRemarkWindow.ShowDialog).</summary>
        public OrderRemarkWindow OrderRemarkWindow { get; set; }

        public string Remark
        {
            get { return remark; }
            set { remark = value; NotifyPropertyChanged(o => o.Remark); }
        }

        /// <summary>The remarks offered as buttons.</summary>
        public List<string> PresetRemarks { get; private set; }

        /// <summary>True once the cashier confirmed.</summary>
        public bool IsConfirmed { get; private set; }

        /// <summary>Appends a preset remark (the command's parameter) to the remark, comma separated.</summary>
        public IViewCommand AddPresetCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    var text = o as string;
                    if (string.IsNullOrEmpty(text))
                    {
                        return;
                    }
                    Remark = string.IsNullOrEmpty(Remark) ? text : Remark + "," + text;
                });
            }
        }

        public IViewCommand ClearCommand
        {
            get { return new ActionCommand(o => Remark = string.Empty); }
        }

        public IViewCommand ConfirmCommand
        {
            get { return new ActionCommand(o => Close(true)); }
        }

        public IViewCommand CancelCommand
        {
            get { return new ActionCommand(o => Close(false)); }
        }

        private void Close(bool confirmed)
        {
            IsConfirmed = confirmed;
            if (OrderRemarkWindow != null)
            {
                OrderRemarkWindow.DialogResult = confirmed;
                return;
            }
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = confirmed ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
            }
        }
    }
}
