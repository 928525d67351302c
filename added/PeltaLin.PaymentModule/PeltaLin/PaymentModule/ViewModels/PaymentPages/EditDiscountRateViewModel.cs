/*
 * Keeps an editable list of the order discount rates from the payment settings: Reload fills it
 * from the settings' rate set, Cancel reloads it to drop edits, and Save writes the list back and
 * saves the settings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule.ViewModels.PaymentPages
{
    /// <summary>
    /// The order discount rates of the payment settings (EditDiscountRatePage and the discount pages'
    /// rate list): the rates set, and saving or dropping changes. Held in no part: written from its
    /// callers.
    /// </summary>
    public class EditDiscountRateViewModel : Bindable
    {
        private readonly PaymentSettingsViewModel _settingsViewModel;
        private readonly ObservableCollection<DiscountRateItemViewModel> _items = new ObservableCollection<DiscountRateItemViewModel>();

        public EditDiscountRateViewModel(PaymentSettingsViewModel settingsViewModel)
        {
            _settingsViewModel = settingsViewModel;
            DiscountRateItems = new ReadOnlyObservableCollection<DiscountRateItemViewModel>(_items);
            SaveSettingsCommand = new ActionCommand(() => SaveSettings());
            CancelCommand = new ActionCommand(() => Reload());
            // Fills the list here, so it shows the saved rates before any command runs.
            Reload();
        }

        public ReadOnlyObservableCollection<DiscountRateItemViewModel> DiscountRateItems { get; }

        public ICommand SaveSettingsCommand { get; }

        public ICommand CancelCommand { get; }

        private void Reload()
        {
            _items.Clear();
            // With no settings or no rate set the list stays empty.
            var rates = _settingsViewModel.Settings?.CustomOrderDiscountRates ?? new HashSet<decimal>();
            // Highest rate first, e.g. {0.8, 0.95, 0.9} lists as 0.95, 0.9, 0.8.
            foreach (var rate in rates.OrderByDescending(o => o))
            {
                _items.Add(new DiscountRateItemViewModel(rate));
            }
        }

        private void SaveSettings()
        {
            if (_settingsViewModel.Settings == null)
            {
                return;
            }
            // A new set replaces the old one, so a rate listed twice is stored once and the list's
            // order is not kept.
            _settingsViewModel.Settings.CustomOrderDiscountRates = new HashSet<decimal>(_items.Select(o => o.DiscountRate));
            _settingsViewModel.Save();
        }
    }
}
