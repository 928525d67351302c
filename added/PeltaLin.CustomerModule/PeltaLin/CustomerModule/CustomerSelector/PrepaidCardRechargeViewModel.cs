using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerSelector
{
    /// <summary>
    /// The prepaid card search of PrepaidCardRechargePage (written from the page): the card number is typed, scanned
    /// or read by the IC card reader (looped while the store's IsLoopICReader setting is on; the page stops the
    /// reader when it unloads), and doSearch looks the card up through IPrepaidCardServices. IsInput is true when
    /// the cashier lacks the prepaid card input permission (PrepaidCardBuyInput), as the prepaid card sale reads it.
    /// </summary>
    public class PrepaidCardRechargeViewModel : Bindable
    {
        private string cardNumber;
        private PrepaidCardResult card;
        private string lastReadCardNumber;

        public PrepaidCardRechargeViewModel()
        {
            var cashierServices = InstanceFactory.Current.GetInstance<ICashierServices>();
            IsInput = !(cashierServices?.Authentication(CashierAuthKey.PrepaidCardBuyInput) ?? false);
        }

        public INavigationWindowService NavigationWindowService { get; set; }

        public bool IsInput { get; private set; }

        public string CardNumber
        {
            get { return cardNumber; }
            set
            {
                cardNumber = value;
                RaiseNotifyPropertyChanged("CardNumber");
            }
        }

        /// <summary>The card found by the last search (null when none).</summary>
        public PrepaidCardResult Card
        {
            get { return card; }
            private set
            {
                card = value;
                RaiseNotifyPropertyChanged("Card");
            }
        }

        /// <summary>Starts the looped IC card read when the store reads cards in a loop.</summary>
        public void resetICReader()
        {
            var settings = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            if (settings?.GetValue(SystemSettingKey.IsLoopICReader, "0") != "1")
            {
                return;
            }
            lastReadCardNumber = null;
            InstanceFactory.Current.GetInstance<ILocalDeviceServices>()?.AutoReadCardNumber(OnCardRead);
        }

        private void OnCardRead(ReadCardResponseModel response)
        {
            // The same card held on the reader is searched once.
            if (response == null || !response.State || string.IsNullOrEmpty(response.CardNo) || response.CardNo == lastReadCardNumber)
            {
                return;
            }
            lastReadCardNumber = response.CardNo;
            CardNumber = response.CardNo;
            doSearch();
        }

        /// <summary>
        /// Looks the card number up; tells the cashier when the number is empty or no card has it.
        /// </summary>
        public void doSearch()
        {
            Card = PrepaidCardSearch.Find(CardNumber);
        }
    }

    /// <summary>
    /// The prepaid card search shared by the member's prepaid card pages: one card number through
    /// IPrepaidCardServices.GetBatchSearchPrepaidCard (start and end the same number).
    /// </summary>
    internal static class PrepaidCardSearch
    {
        internal static PrepaidCardResult Find(string number)
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            number = number?.Trim();
            if (string.IsNullOrEmpty(number))
            {
                messageController?.Alert(LocalizeExtensions.Localize("请输入储值卡号", "PeltaLin.CustomerModule"));
                return null;
            }
            var services = InstanceFactory.Current.GetInstance<IPrepaidCardServices>();
            var found = services?.GetBatchSearchPrepaidCard(new PrepaidCardBatchSearchReponse { startNumber = number, endNumber = number })
                ?.FirstOrDefault(c => c.cardNumber == number);
            if (found == null)
            {
                messageController?.Alert(LocalizeExtensions.Localize("未找到该储值卡", "PeltaLin.CustomerModule"));
            }
            return found;
        }
    }
}
