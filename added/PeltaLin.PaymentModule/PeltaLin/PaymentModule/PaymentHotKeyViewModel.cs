using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.PaymentModule.Models;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The shortcuts of the payment page: the payment module's hot keys (HotKeyService) whose value is a
    /// payment code select that payment method. The page registers HotKeyInfos and registers them again
    /// when HotKeyInfosChanged is raised (after the payment methods changed). Written from its callers
    /// (PaymentPage, PaymentMethodsView1, PaymentHelpViewModel).
    /// </summary>
    public class PaymentHotKeyViewModel : Bindable
    {
        private readonly PaymentPageViewModel _paymentPageViewModel;
        private List<HotKeyInfo> _hotKeyInfos = new List<HotKeyInfo>();

        public PaymentHotKeyViewModel(PaymentPageViewModel paymentPageViewModel)
        {
            _paymentPageViewModel = paymentPageViewModel ?? throw new ArgumentNullException(nameof(paymentPageViewModel));
            Refresh();
        }

        public event EventHandler HotKeyInfosChanged;

        public List<HotKeyInfo> HotKeyInfos => _hotKeyInfos;

        /// <summary>One line per shortcut, for the payment help page.</summary>
        public string HotKeyInfosDescription => string.Join(Environment.NewLine, _hotKeyInfos.Select(o => o.ToString()));

        /// <summary>Builds the shortcuts again from the hot keys and the page's current payment methods.</summary>
        public void Refresh()
        {
            var infos = new List<HotKeyInfo>();
            foreach (var hotKey in new HotKeyService().GetHotKeysOfPaymentModule())
            {
                int paymentCode;
                if (!int.TryParse(hotKey.Value, out paymentCode))
                {
                    continue;
                }
                var payment = _paymentPageViewModel.VisiblePayments.FirstOrDefault(o => o.PaymentCode == paymentCode);
                if (payment == null)
                {
                    continue;
                }
                var key = KeyInterop.KeyFromVirtualKey(hotKey.Keys);
                if (key == Key.None)
                {
                    continue;
                }
                infos.Add(new HotKeyInfo(new KeyGesture(key, (ModifierKeys)(int)hotKey.KeyModifier, string.Empty),
                    () => payment.SelectCommand.Execute(null),
                    string.IsNullOrEmpty(hotKey.Alias) ? payment.PaymentName : hotKey.Alias));
            }
            _hotKeyInfos = infos;
            RaiseNotifyPropertyChanged(nameof(HotKeyInfos));
            HotKeyInfosChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
