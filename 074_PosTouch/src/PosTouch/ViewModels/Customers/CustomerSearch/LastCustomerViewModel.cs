/*
 * Shows the customer number from the most recent ticket and, on command, looks that customer up
 * and opens the customer form. The constructor reads the latest ticket from a repository taken
 * from the object container. The command runs the lookup through a waiting dialog, then either
 * opens the form and refreshes the shopping cart's customer display, or shows the returned
 * message.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using System.Windows.Forms;
using PeltaLin.Core;
using PosTouch.Views;
using System.Linq.Expressions;
using PosTouch.Views.Pages;
using PeltaLin;
using PosTouch.Member;

namespace PosTouch.ViewModels.Customers.CustomerSearch
{
    public class LastCustomerViewModel:BaseWinFormViewModel<LastCustomerViewModel>
    {
        public LastCustomerViewModel()
        {
            ITicketRepository _ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
            PeltaLin.Domain.Objects.Ticket ticket = _ticketRepository.GetLastestTicket();
            // With no ticket the name stays null and the info text shows only the label.
            LastCustomerName = ticket?.CustomerNumber;
        }
        private string lastCustomerName;
        public string LastCustomerName
        {
            get { return lastCustomerName; }
            set
            {
                lastCustomerName = value;
                NotifyPropertyChanged(o => o.LastCustomerName);
                // The info text is derived from the same field, so bound views must be told it
                // changed too.
                NotifyPropertyChanged(o => o.LastCustomerNameInfo);
            }
        }
        public string LastCustomerNameInfo
        {
            // For number "A12" this yields the localized label plus "：A12"; an empty or null
            // number yields the label alone.
            get { return "上一单会员".Localize() + (string.IsNullOrEmpty(lastCustomerName) ? "" : "：" + lastCustomerName); }
        }
        private bool isShow;
        public bool IsShow
        {
            get
            {
                return isShow;
            }
            set
            {
                isShow = value;
                NotifyPropertyChanged(o => o.IsShow);
            }
        }
        public IViewCommand LastCustomerCommand
        {
            get
            {
                // Each read of the property builds a new command instance.
                return new ActionCommand((obj) => {
                    SearchLastCustomer(lastCustomerName);
                    NotifyPropertyChanged(o => o.LastCustomerName);
                    NotifyPropertyChanged(o => o.LastCustomerNameInfo);
                });
            }
        }
        private void SearchLastCustomer(string customerNumber)
        {
            // Nothing is queried when there is no previous customer.
            if (string.IsNullOrEmpty(customerNumber))
                return;
            string message = null;
            List<Customer> customers = null;
            // The lambda fills customers and message through captured variables and returns true
            // only when the query produced a result list.
            if (WaitingWorkerThread.Lock("正在查询会员".Localize(), "系统正在查询会员信息，请稍后！".Localize(), () =>
             {
                 var result = CustomerManagerEx.QueryCustomer(SecurityContext.Account, customerNumber, out message, false);
                 if (result != null && result.result != null)
                 {
                     customers = result.result;
                     return true;
                 }
                 else
                 {
                     return false;
                 }
             }, 0, false, true))
            {
                // The list may be empty, leaving SelectedCustomer null; the form is disposed once
                // its dialog closes.
                using (frmCustomer frm = new frmCustomer() { SelectedCustomer = customers?.FirstOrDefault() })
                {
                    frm.ShowDialogEx();
                    // Runs after the dialog closes, so the cart shows any customer chosen in the
                    // form.
                    ShoppingcartPage.rvfrm.refreshCustomer(true, true);
                }
            }
            else if (!string.IsNullOrEmpty(message))
            {
                // Only reached when the lookup failed and left a non-empty message.
                AppMessageBox.Show(message, FormStartPosition.CenterScreen);
            }
        }
    }
}
