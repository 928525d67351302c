using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerSelector;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerPrepaidCard
{
    /// <summary>
    /// Linking a prepaid card to a member (CustomerPrepaidCardBindPage, written from the page): the card number is
    /// typed or scanned, SearchCommand looks the card up, ConfirmBind links the found card to the member. IsInput as
    /// in the prepaid card search (true when the cashier lacks PrepaidCardBuyInput). The server call that links a card
    /// to a member is held in no part (no path in RemoteServicePaths): ConfirmBind tells the cashier the service is
    /// not available and leaves the page open.
    /// </summary>
    public class CustomerPrepaidCardBindViewModel : Bindable
    {
        private string cardNumber;
        private PrepaidCardResult card;

        public CustomerPrepaidCardBindViewModel(Customer customer)
        {
            Customer = customer;
            var cashierServices = InstanceFactory.Current.GetInstance<ICashierServices>();
            IsInput = !(cashierServices?.Authentication(CashierAuthKey.PrepaidCardBuyInput) ?? false);
            SearchCommand = new ActionCommand(() => Card = PrepaidCardSearch.Find(CardNumber));
        }

        public Customer Customer { get; private set; }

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

        public IViewCommand SearchCommand { get; private set; }

        /// <summary>
        /// Links the found card (searching first when none is found yet); false keeps the page open.
        /// </summary>
        public bool ConfirmBind()
        {
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            if (Customer == null || Customer.UId == 0)
            {
                messageController?.Alert(LocalizeExtensions.Localize("请先选择会员!", "PeltaLin.CustomerModule"));
                return false;
            }
            if (Card == null || Card.cardNumber != CardNumber?.Trim())
            {
                Card = PrepaidCardSearch.Find(CardNumber);
                if (Card == null)
                {
                    return false;
                }
            }
            messageController?.Alert(LocalizeExtensions.Localize("储值卡关联服务不可用", "PeltaLin.CustomerModule"));
            return false;
        }
    }
}
