/*
 * Backs the settings dialog for quick discount rates and the numeric-keyboard flag. Open loads and
 * normalizes the rates and then shows the dialog. Add, remove and move change the row collection,
 * and each one renumbers the rows so their move availability stays correct. Save passes the rates
 * in display order, plus the flag, to the save callback and then hides the dialog. Cancel only
 * hides it, and the next Open replaces any unsaved rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    public class DiscountCodeSettingsViewModel : Bindable
    {
        private readonly Action<DiscountCodeSettingsSaveModel> saveAction;
        private bool isVisible;
        private string newQuickDiscountRate;

        public DiscountCodeSettingsViewModel(Action<DiscountCodeSettingsSaveModel> saveAction)
        {
            this.saveAction = saveAction;
            QuickDiscountRates = new ObservableCollection<DiscountCodeSettingsRateItemViewModel>();
            // With null input, ResetRates leaves a single default rate of 90, so the list is never
            // empty after construction.
            ResetRates(null);
        }

        public ObservableCollection<DiscountCodeSettingsRateItemViewModel> QuickDiscountRates { get; private set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                RaiseNotifyPropertyChanged("IsVisible");
            }
        }

        public string NewQuickDiscountRate
        {
            get { return newQuickDiscountRate; }
            set
            {
                newQuickDiscountRate = value;
                RaiseNotifyPropertyChanged("NewQuickDiscountRate");
            }
        }

        private bool showNumericKeyboard = true;

        public bool ShowNumericKeyboard
        {
            get { return showNumericKeyboard; }
            set
            {
                if (showNumericKeyboard == value) return;
                showNumericKeyboard = value;
                RaiseNotifyPropertyChanged("ShowNumericKeyboard");
            }
        }

        public IViewCommand CancelCommand
        {
            get { return new ActionCommand(obj => Close()); }
        }

        public IViewCommand SaveCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Save also refuses an empty list, even though removing the last row is
                    // already blocked.
                    if (QuickDiscountRates.Count == 0) { LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("至少保留一个快捷折扣率。")); return; }
                    // With no callback the dialog simply closes. The rates are copied into a new
                    // List in their current display order.
                    if (saveAction != null) { saveAction(new DiscountCodeSettingsSaveModel { QuickDiscountRates = QuickDiscountRates.Select(o => o.Rate).ToList(), ShowNumericKeyboard = ShowNumericKeyboard }); }
                    Close();
                });
            }
        }

        public void Open(IEnumerable<int> rates, bool showNumericKeyboard)
        {
            ResetRates(rates);
            this.ShowNumericKeyboard = showNumericKeyboard;
            NewQuickDiscountRate = string.Empty;
            IsVisible = true;
        }

        public IViewCommand AddQuickDiscountRateCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    int rate;
                    // Only whole numbers from 1 to 99 pass. Input such as "85.5" or an empty
                    // string fails TryParse and shows the range message.
                    if (!int.TryParse(NewQuickDiscountRate, out rate) || rate <= 0 || rate >= 100)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("请输入1-99之间的折扣率。"));
                        return;
                    }
                    if (QuickDiscountRates.Any(o => o.Rate == rate))
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("该折扣率已存在，请勿重复添加。"));
                        return;
                    }
                    QuickDiscountRates.Add(new DiscountCodeSettingsRateItemViewModel(this, rate));
                    NewQuickDiscountRate = string.Empty;
                    // The new row goes to the end. Renumbering updates the previous last row so
                    // its CanMoveDown becomes true.
                    RefreshRateIndexes();
                });
            }
        }

        internal void RemoveQuickDiscountRate(DiscountCodeSettingsRateItemViewModel item)
        {
            if (item == null) return;
            // At least one rate must remain, so removing the only row shows a message instead.
            if (QuickDiscountRates.Count <= 1)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("至少保留一个快捷折扣率。"));
                return;
            }
            QuickDiscountRates.Remove(item);
            RefreshRateIndexes();
        }

        internal void MoveQuickDiscountRate(DiscountCodeSettingsRateItemViewModel item, int offset)
        {
            if (item == null) return;
            int currentIndex = QuickDiscountRates.IndexOf(item);
            int targetIndex = currentIndex + offset;
            // Bad moves are ignored. For example, offset -1 on the first row gives target -1, and
            // an item not in the list gives a current index of -1.
            if (currentIndex < 0 || targetIndex < 0 || targetIndex >= QuickDiscountRates.Count) return;
            QuickDiscountRates.Move(currentIndex, targetIndex);
            RefreshRateIndexes();
        }

        private void ResetRates(IEnumerable<int> rates)
        {
            QuickDiscountRates.Clear();
            // Out-of-range values and repeats are dropped. If nothing is left, for example from
            // [0, 120], the list falls back to 90.
            var normalizedRates = rates == null ? new List<int>() : rates.Where(o => o > 0 && o < 100).Distinct().ToList();
            if (normalizedRates.Count == 0) normalizedRates.Add(90);
            foreach (int rate in normalizedRates)
            {
                QuickDiscountRates.Add(new DiscountCodeSettingsRateItemViewModel(this, rate));
            }
            RefreshRateIndexes();
        }

        /// <summary>
        /// Every row is reassigned, because an add, remove or move shifts the positions of other
        /// rows and only the Index setter raises CanMoveUp and CanMoveDown.
        /// </summary>
        private void RefreshRateIndexes()
        {
            for (int i = 0; i < QuickDiscountRates.Count; i++) { QuickDiscountRates[i].Index = i; }
        }

        private void Close()
        {
            IsVisible = false;
        }
    }

    /// <summary>
    /// This is what the save callback receives. QuickDiscountRates holds a List built from the rows
    /// in display order.
    /// </summary>
    public class DiscountCodeSettingsSaveModel
    {
        public IEnumerable<int> QuickDiscountRates { get; set; }
        public bool ShowNumericKeyboard { get; set; }
    }

    /// <summary>
    /// Represents one editable rate row in the settings dialog. Its move and remove commands
    /// delegate to the owning view model, which enforces bounds and the one-row minimum.
    /// </summary>
    public class DiscountCodeSettingsRateItemViewModel : Bindable
    {
        private readonly DiscountCodeSettingsViewModel owner;
        private int rate;
        private int index;

        public DiscountCodeSettingsRateItemViewModel(DiscountCodeSettingsViewModel owner, int rate)
        {
            this.owner = owner;
            this.rate = rate;
        }

        public int Rate
        {
            get { return rate; }
            set
            {
                // Values outside 1–99 are ignored without notification.
                if (value <= 0 || value >= 100) return;
                rate = value;
                RaiseNotifyPropertyChanged("Rate");
            }
        }

        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                RaiseNotifyPropertyChanged("Index");
                RaiseNotifyPropertyChanged("CanMoveUp");
                RaiseNotifyPropertyChanged("CanMoveDown");
            }
        }

        public bool CanMoveUp { get { return Index > 0; } }
        /// <summary>
        /// This reads the owner's current count but is only re-notified when Index is set, which is
        /// why the owner renumbers every row after each change.
        /// </summary>
        public bool CanMoveDown { get { return Index < owner.QuickDiscountRates.Count - 1; } }

        public IViewCommand MoveUpCommand { get { return new ActionCommand(obj => owner.MoveQuickDiscountRate(this, -1)); } }
        public IViewCommand MoveDownCommand { get { return new ActionCommand(obj => owner.MoveQuickDiscountRate(this, 1)); } }
        public IViewCommand RemoveCommand { get { return new ActionCommand(obj => owner.RemoveQuickDiscountRate(this)); } }
    }
}
