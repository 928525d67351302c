/*
 * Loads a customer by uid and reports it to the search service, guarding the lookup with the
 * service's query-in-progress flag. SetCustomer takes the flag and gives up if another query holds
 * it, runs the uid query under a loading window, and on success stores the customer and calls
 * SetCustomer(this) on the service; its finally block hands the flag back. OnClosePage also clears
 * the flag before dropping its references.
 */
using PeltaLin.CustomerModule.CustomerSelector.Views;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using System.Windows;

namespace PeltaLin.CustomerModule.CustomerSelector.Models
{
    public class SearchByCustomerUidCustomerInput : ICustomerInput
    {
        private CustomerSearchService _customerSearchService;
        private IMessageController _messageController;
        private CardReaderBox _cardReaderBox;
        private Customer _customer;
        
        public Customer GetUsedCustomer()
        {
            return _customer;
        }

        internal void Init(CardReaderBox cardReaderBox, IMessageController messageController, CustomerSearchService customerSearchService)
        {
            this._cardReaderBox = cardReaderBox;
            this._customerSearchService = customerSearchService;
            this._messageController = messageController;
        }

        /// <summary>
        /// Returns false when another query is running, when the uid is 0, or when the query fails
        /// with a message; returns true on success and also when the query fails with an empty
        /// message.
        /// </summary>
        public bool SetCustomer(long customerUid)
        {
            bool queryStarted = false;
            try
            {
                //开启会员查询或者新增会员查询中
                if (!_customerSearchService.SetIsCustomerQuering(true))
                {
                    return false;
                }
                // Set only once the flag is taken, so the finally block never releases a flag
                // owned by another caller.
                queryStarted = true;
                // A uid of 0 returns false after the flag was taken; the finally block releases
                // it.
                if (customerUid == 0)
                {
                    return false;
                }
                string msg = string.Empty;
                Customer customer = null;
                // The lambda's result is compared with true, so any other result counts as a
                // failed lookup; customer and msg come back through the captured locals.
                var loadingResult = _messageController.LoadingWindow("系统正在进行会员查询，请稍后...".Localize(), () =>
                {
                    ICustomerServices customerServices = Core.InstanceFactory.Current.GetInstance<ICustomerServices>();
                    if (!customerServices.QueryCustomerByUid(customerUid, 1, out customer, out msg))
                    {
                        _messageController.Alert(msg);
                        return false;
                    }
                    return true;
                });
                if (loadingResult == true)
                {
                    this._customer = customer;
                    this._customerSearchService.SetCustomer(this);
                    return true;
                }
                if (string.IsNullOrEmpty(msg))
                {
                    return true;
                }
                _messageController?.Alert(msg);
                return false;
            }
            finally
            {
                // The finally block releases the flag this call took, on every path. It checks for
                // null because OnClosePage clears the service.
                if (queryStarted && _customerSearchService != null)
                {
                    _customerSearchService.SetIsCustomerQuering(false);
                }
            }
        }

        public void OnClosePage()
        {
            // Clears the flag even if this input did not take it.
            if (_customerSearchService != null)
            {
                _customerSearchService.SetIsCustomerQuering(false);
            }
            _customerSearchService = null;
            _messageController = null;
            _cardReaderBox = null;
            _customer = null;
        }
    }
}
