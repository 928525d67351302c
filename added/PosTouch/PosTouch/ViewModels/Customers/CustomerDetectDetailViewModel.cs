using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.Views;

namespace PosTouch.ViewModels.Customers
{
    /// <summary>
    /// The detail tab of the member panel (CustomerHeardInformationView; TabControlTemplateSelector picks the detail
    /// template for it): the member's photo, name, card number, phone, balance and points, and the consumption
    /// figures and follow-up guiders of the member's attached info (CunsumeStatistics: total and average amount,
    /// number of visits, the recharge totals, the last follow-up). CustomerDetailCommand opens the member's details.
    /// </summary>
    public class CustomerDetectDetailViewModel : BaseWinFormViewModel<CustomerDetectDetailViewModel>
    {
        public CustomerDetectDetailViewModel(Customer customer)
        {
            Customer = customer;
            PhotoPath = customer.PhotoPath;
            CustomerName = customer.Name;
            CustomerCardNO = customer.Number;
            CustomerTel = customer.Tel;
            CustomerAmount = customer.Money;
            CustomerPoints = customer.Point;
            var info = customer.AttachedInfoResult;
            var statistics = info?.cunsumeStatistics;
            if (statistics != null)
            {
                SaleTotalAmount = statistics.totalTicketAmount;
                AverageAmount = statistics.averageAmount;
                ShowConsumeTimes = statistics.consumeTimes.ToString();
                TotalRecharge = statistics.totalRecharge;
                UsedRecharge = statistics.usedRecharge;
                LastVisit = statistics.latestFollowUpTime?.ToString("yyyy-MM-dd") ?? string.Empty;
            }
            else
            {
                ShowConsumeTimes = "0";
                LastVisit = string.Empty;
            }
            FllowupGuiders = info?.fllowupGuiders ?? new List<CustomerFllowupGuiders>();
        }

        public Customer Customer { get; private set; }

        public string PhotoPath { get; private set; }

        public string CustomerName { get; private set; }

        public string CustomerCardNO { get; private set; }

        public string CustomerTel { get; private set; }

        public decimal CustomerAmount { get; private set; }

        public decimal CustomerPoints { get; private set; }

        public decimal SaleTotalAmount { get; private set; }

        public decimal AverageAmount { get; private set; }

        public string ShowConsumeTimes { get; private set; }

        public decimal TotalRecharge { get; private set; }

        public decimal UsedRecharge { get; private set; }

        public string LastVisit { get; private set; }

        public List<CustomerFllowupGuiders> FllowupGuiders { get; private set; }

        /// <summary>Runs when the cashier asks for the member's details (the member panel opens them).</summary>
        public System.Action<Customer> ShowCustomerDetail { get; set; }

        public IViewCommand CustomerDetailCommand
        {
            get { return new ActionCommand(o => ShowCustomerDetail?.Invoke(Customer)); }
        }
    }
}
