using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.DiscardInventory
{
    /// <summary>
    /// Chooses the cashier a discard is booked for: the till's cashiers (not deleted), filtered by
    /// the search text (name or job number), one of them selected; the arrow keys move the
    /// selection, Enter or the confirm button takes it.
    /// </summary>
    public class DiscardCashierSelectorViewModel : BaseWPFViewModel<DiscardCashierSelectorViewModel>
    {
        private readonly List<DiscardCashierItemViewModel> allItems;
        private string searchText;

        public DiscardCashierSelectorViewModel()
            : this(PosTouch.DAL.CashierService.GetAllCashiers())
        {
        }

        public DiscardCashierSelectorViewModel(IEnumerable<Cashier> cashiers)
        {
            allItems = (cashiers ?? Enumerable.Empty<Cashier>()).Select(T => new DiscardCashierItemViewModel(T, this)).ToList();
            CashierItemViewModels = new ObservableCollection<DiscardCashierItemViewModel>(allItems);
            var first = CashierItemViewModels.FirstOrDefault();
            if (first != null)
            {
                first.IsSelected = true;
            }
        }

        /// <summary>
        /// The open dialog (DiscardCashierSelectorView.ShowSelectorDialog sets it while shown).
        /// </summary>
        public Window Window { get; set; }

        public ObservableCollection<DiscardCashierItemViewModel> CashierItemViewModels { get; private set; }

        /// <summary>
        /// The cashier taken with the confirm button or Enter; null until then.
        /// </summary>
        public Cashier SelectedCashier { get; private set; }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                NotifyPropertyChanged(T => T.SearchText);
                Filter();
            }
        }

        public IViewCommand SureCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var selected = CashierItemViewModels.FirstOrDefault(T => T.IsSelected);
                    if (selected == null)
                    {
                        return;
                    }
                    SelectedCashier = selected.Cashier;
                    if (Window != null)
                    {
                        Window.DialogResult = true;
                    }
                });
            }
        }

        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (Window != null)
                    {
                        Window.DialogResult = false;
                    }
                });
            }
        }

        /// <summary>
        /// Selects the row above the selected one (the first stays selected at the top).
        /// </summary>
        public void Previous()
        {
            Move(-1);
        }

        /// <summary>
        /// Selects the row below the selected one (the last stays selected at the bottom).
        /// </summary>
        public void Next()
        {
            Move(1);
        }

        internal void Select(DiscardCashierItemViewModel item)
        {
            foreach (var other in CashierItemViewModels)
            {
                other.IsSelected = other == item;
            }
        }

        private void Move(int step)
        {
            if (CashierItemViewModels.Count == 0)
            {
                return;
            }
            int index = CashierItemViewModels.IndexOf(CashierItemViewModels.FirstOrDefault(T => T.IsSelected));
            index = index < 0 ? 0 : Math.Max(0, Math.Min(CashierItemViewModels.Count - 1, index + step));
            Select(CashierItemViewModels[index]);
        }

        private void Filter()
        {
            var text = (searchText ?? string.Empty).Trim();
            CashierItemViewModels.Clear();
            foreach (var item in allItems.Where(T => text.Length == 0
                || (T.Name ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || (T.JobNumber ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                CashierItemViewModels.Add(item);
            }
            Select(CashierItemViewModels.FirstOrDefault());
        }
    }

    /// <summary>
    /// One cashier of the selector.
    /// </summary>
    public class DiscardCashierItemViewModel : BaseWPFViewModel<DiscardCashierItemViewModel>
    {
        private readonly DiscardCashierSelectorViewModel owner;
        private bool isSelected;

        public DiscardCashierItemViewModel(Cashier cashier, DiscardCashierSelectorViewModel owner)
        {
            Cashier = cashier;
            this.owner = owner;
        }

        public Cashier Cashier { get; private set; }

        public string Name
        {
            get { return Cashier?.Name; }
        }

        public string JobNumber
        {
            get { return Cashier?.JobNumber; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                NotifyPropertyChanged(T => T.IsSelected);
            }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(obj => owner.Select(this)); }
        }
    }
}
