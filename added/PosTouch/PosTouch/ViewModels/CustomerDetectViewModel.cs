using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.Customers;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The member search panel of the cart (CustomersSearchWPFLayout, CustomerSearchResultView(ForWPF),
    /// CustomerSearchPromotionView). Search asks the store for the members matching a number, phone or name
    /// (CustomerManagerEx.QueryCustomer) and keeps them (SearchResult) with their rows for the result list
    /// (SearchResultStr: empty, name, balance, uid, the uid being the row key); without results the panel shows the
    /// mini-app banner instead (CustomerDetectSearchTemplateSelector), whose picture RefreshMiniAppImage asks the
    /// store for (ICRM_MiniAppServices). CustomerDetailShow opens the detail tab of a found member (DetailViewModel),
    /// with the member's attached info loaded first when asked. GotoAddCustomer and SearchCustomerGetFocus are set by
    /// the screen that hosts the panel.
    /// </summary>
    public class CustomerDetectViewModel : BaseWinFormViewModel<CustomerDetectViewModel>
    {
        private List<Customer> searchResult;
        private List<string[]> searchResultStr;
        private string miniAppImagePath;
        private CustomerDetectDetailViewModel detailViewModel;
        private string message;

        public List<Customer> SearchResult
        {
            get { return searchResult; }
            private set
            {
                searchResult = value;
                NotifyPropertyChanged(o => o.SearchResult);
            }
        }

        public List<string[]> SearchResultStr
        {
            get { return searchResultStr; }
            private set
            {
                searchResultStr = value;
                NotifyPropertyChanged(o => o.SearchResultStr);
            }
        }

        /// <summary>Why the last search found nobody (the store's answer).</summary>
        public string Message
        {
            get { return message; }
            private set
            {
                message = value;
                NotifyPropertyChanged(o => o.Message);
            }
        }

        public string MiniAppImagePath
        {
            get { return miniAppImagePath; }
            private set
            {
                miniAppImagePath = value;
                NotifyPropertyChanged(o => o.MiniAppImagePath);
            }
        }

        public bool IsExistMiniAppImage { get; private set; }

        public CustomerDetectDetailViewModel DetailViewModel
        {
            get { return detailViewModel; }
            private set
            {
                detailViewModel = value;
                NotifyPropertyChanged(o => o.DetailViewModel);
            }
        }

        public Action GotoAddCustomer { get; set; }

        public Action SearchCustomerGetFocus { get; set; }

        /// <summary>
        /// Searches the members matching keyword; returns whether any was found. An empty keyword clears the results.
        /// </summary>
        public bool Search(string keyword)
        {
            var key = keyword?.Trim();
            if (string.IsNullOrEmpty(key))
            {
                SetResult(new List<Customer>());
                Message = string.Empty;
                return false;
            }
            string msg;
            var page = CustomerManagerEx.QueryCustomer(SecurityContext.Account, key, out msg);
            var found = page?.result ?? new List<Customer>();
            SetResult(found);
            Message = found.Count > 0 ? string.Empty : (string.IsNullOrEmpty(msg) ? "没有找到对应会员".Localize() : msg);
            return found.Count > 0;
        }

        private void SetResult(List<Customer> customers)
        {
            SearchResult = customers;
            SearchResultStr = customers.Select(o => new[] { string.Empty, o.Name, o.Money.ToString("0.##"), o.UId.ToString() }).ToList();
        }

        /// <summary>
        /// Shows a found member in the detail tab; with queryFullInfo the member is loaded again with its attached
        /// info (consumption figures, guiders), keeping the found one when that fails.
        /// </summary>
        public void CustomerDetailShow(Customer customer, bool queryFullInfo)
        {
            if (customer == null)
            {
                return;
            }
            if (queryFullInfo)
            {
                customer = CustomerManagerEx.QueryFullCustomerInfo(customer.UId) ?? customer;
            }
            DetailViewModel = new CustomerDetectDetailViewModel(customer);
        }

        /// <summary>
        /// Asks the store for the mini-app code picture shown to members and shows it when there is one.
        /// </summary>
        public void RefreshMiniAppImage()
        {
            var services = ObjectsContainer.GetObject<ICRM_MiniAppServices>(false) ?? new CRM_MiniAppServices();
            var path = services.GetCRM_MiniAppImagePathLinkToCustomer();
            IsExistMiniAppImage = !string.IsNullOrEmpty(path);
            MiniAppImagePath = path;
        }
    }
}
