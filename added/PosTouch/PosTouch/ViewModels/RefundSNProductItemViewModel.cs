using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PosTouch.ViewModels.TicketViewModels;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The code picker of a refunded line sold with several trace codes or serial numbers
    /// (RefundSNProductItemView): each code with whether it is given back; SureCommand closes the window with OK,
    /// ApplyTo gives the line the chosen codes (and so their number as its refund quantity).
    /// </summary>
    public class RefundSNProductItemViewModel : BaseWinFormViewModel<RefundSNProductItemViewModel>
    {
        public RefundSNProductItemViewModel(string productName, IEnumerable<string> codes, IEnumerable<string> chosen)
        {
            ProductName = productName;
            var chosenCodes = new HashSet<string>(chosen ?? Enumerable.Empty<string>());
            Items = new ObservableCollection<RefundSNItem>((codes ?? Enumerable.Empty<string>()).Select(o => new RefundSNItem(o) { IsSelected = chosenCodes.Contains(o) }));
        }

        public string ProductName { get; private set; }

        public ObservableCollection<RefundSNItem> Items { get; private set; }

        /// <summary>The window showing the picker while it is open.</summary>
        public Window RefundSNProductItemView { get; set; }

        public List<string> SelectedCodes
        {
            get { return Items.Where(o => o.IsSelected).Select(o => o.Code).ToList(); }
        }

        public void ApplyTo(RefundProductItemViewModel item)
        {
            item.SetRefundTraceCodes(SelectedCodes);
        }

        public IViewCommand SureCommand
        {
            get { return new ActionCommand(o => Close(true)); }
        }

        public IViewCommand CancelCommand
        {
            get { return new ActionCommand(o => Close(false)); }
        }

        private void Close(bool result)
        {
            if (RefundSNProductItemView != null)
            {
                RefundSNProductItemView.DialogResult = result;
            }
        }
    }

    /// <summary>A trace code or serial number of the code picker.</summary>
    public class RefundSNItem : BaseWinFormViewModel<RefundSNItem>
    {
        private bool isSelected;

        public RefundSNItem(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged(o => o.IsSelected);
            }
        }
    }
}
