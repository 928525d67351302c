/*
 * Finds a customer from an Alipay NFC read. Init stores the card reader box, message controller
 * and search service, and starts a read at once when the box has AutoReadCard set. StartNfc moves
 * onto the box's dispatcher, focuses the box, checks that the payment service allows NFC
 * customers, then waits for the read on a background task. An Alipay user id is looked up and
 * validated, while a card code is shown in the box and looked up as a customer number; a found
 * customer is stored and reported through SetCustomer(this). scanCodeEnd marks a finished read,
 * and StopNfc asks the service to stop only while it is false.
 */
using PeltaLin.CustomerModule.CustomerSelector.Views;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.CustomerModule.CustomerSelector.Models
{
    public class AlipayNFCCustomerInput : ICustomerInput
    {
        private CustomerSearchService _customerSearchService;
        private IMessageController _messageController;
        private CardReaderBox _cardReaderBox;
        private Customer _customer;
        /// <summary>
        /// False while a read may still be pending; set true when the read fails or returns a user
        /// id or card code. A successful read with neither value leaves it false.
        /// </summary>
        private bool scanCodeEnd = false;


       
        public Customer GetUsedCustomer()
        {
            // Marks the stored customer as read from a card before returning it.
            _customer.IcCardRead = true;
            return _customer;
        }

        public void OnClosePage()
        {
            // Stops any pending read before the references are cleared.
            this.StopNfc();
            _customerSearchService = null;
            _messageController = null;
            _cardReaderBox = null;
            _customer = null;
        }

        internal void Init(CardReaderBox cardReaderBox, IMessageController messageController, CustomerSearchService customerSearchService)
        {
            this._cardReaderBox = cardReaderBox;
            this._customerSearchService = customerSearchService;
            this._messageController = messageController;
            if (cardReaderBox != null && cardReaderBox.AutoReadCard)
            {
                this.StartNfc();
            }
        }

        public void StopNfc()
        {
            if (!scanCodeEnd)
            {
                // The stop request runs on a background task, so the caller does not wait for it.
                Task.Factory.StartNew(() => {
                    IAlipayCustomerPaymentService alipayCustomerPaymentService = Core.InstanceFactory.Current.GetInstance<IAlipayCustomerPaymentService>();
                    alipayCustomerPaymentService.StopNFCCustomer();
                });
            }
        }
        
        public void StartNfc()
        {
            // With no box or dispatcher nothing happens. A call from another thread re-enters
            // StartNfc through the dispatcher and returns, so the rest always runs on the box's
            // thread.
            if (_cardReaderBox?.Dispatcher is System.Windows.Threading.Dispatcher dispatcher)
            {
                if (!dispatcher.CheckAccess())
                {
                    UIKit.Extensions.Invoke(dispatcher, StartNfc);
                    return;
                }
                if (Keyboard.FocusedElement != _cardReaderBox && _cardReaderBox != null)
                {
                    _cardReaderBox.Focus();
                }
                IAlipayCustomerPaymentService alipayCustomerPaymentService = Core.InstanceFactory.Current.GetInstance<IAlipayCustomerPaymentService>();
                // When the service does not allow NFC customers, no read starts and scanCodeEnd
                // keeps its previous value.
                if (!alipayCustomerPaymentService.EnableUseNFCCustomer())
                {
                    return;
                }
                // The read and the lookups run on this task; Alerts and SetCustomer are called
                // from it, and only the box text update is dispatched back to the UI thread.
                Task.Factory.StartNew(() => {

                    // Reset at the start of each read, so StopNfc can stop this one.
                    scanCodeEnd = false;
                    string content, userId, cardCode, msg;
                    bool result = alipayCustomerPaymentService.GetNFCCustomer(out userId, out content, out cardCode, out msg);
                    if (!result)
                    {
                        scanCodeEnd = true;
                        return;
                    }
                    // 会员有支付宝会员码
                    Customer customer = null;
                    // A user id takes precedence; a card code is used only when no user id came
                    // back.
                    if (!string.IsNullOrEmpty(userId))
                    {
                        scanCodeEnd = true;
                        ICustomerServices customerServices = Core.InstanceFactory.Current.GetInstance<ICustomerServices>();
                        if (!customerServices.QueryCustomerByAliUserId(userId,content, out customer, out msg))
                        {
                            _messageController.Alert(msg);
                            return;
                        }
                        // The customer is stored before validation, so one that fails
                        // ValidCustomer stays in _customer but is not reported to the search
                        // service.
                        _customer = customer;
                        if (!_customerSearchService.ValidCustomer(customer, out msg))
                        {
                            _messageController.Alert(msg);
                            return;
                        }
                        _customerSearchService.SetCustomer(this);
                    }
                    else if (!string.IsNullOrEmpty(cardCode))
                    {
                        scanCodeEnd = true;
                        if (_cardReaderBox?.Dispatcher != null)
                        {
                            UIKit.Extensions.Invoke(_cardReaderBox.Dispatcher, () => { _cardReaderBox.Text = cardCode; });
                        }
                        // The card-code path looks up the customer by number and reports it
                        // without a ValidCustomer check.
                        if (!CustomerManagerEx.QueryCustomerByNumber(SecurityContext.Account, cardCode, out customer, out msg))
                        {
                            _messageController.Alert(msg);
                            return;
                        }
                        _customer = customer;
                        _customerSearchService.SetCustomer(this);
                    }

                });
            }
        }
    }
}
