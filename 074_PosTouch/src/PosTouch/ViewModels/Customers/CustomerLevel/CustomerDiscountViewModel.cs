/*
 * Lists one customer's discount tickets between a start date and an end date, in pages of twelve
 * rows. Each returned ticket becomes a CustomerDiscountDetailViewModel whose level name is looked
 * up from the customer categories. The constructor sets both dates to today and runs the first
 * search on a background task, and the search command reruns it after checking the date order.
 * Search loads page 1 into a fresh collection and resets the page counter, which SearchNext then
 * uses to append later pages to that same collection. Rows are added through the UI-thread
 * dispatcher because the fetch runs inside a waiting worker.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Threading;
using PosTouch.ViewModels.TicketViewModels;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.Pages;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Customers.CustomerLevel
{
    /// <summary>
    /// 畅博畅打优惠ViewModel
    /// </summary>
    public class CustomerDiscountViewModel : BaseWinFormViewModel<CustomerDiscountViewModel>
    {
        /// <summary>
        /// Rows per request. Both Search and SearchNext send this value, so the returned pages stay
        /// aligned with the page counter.
        /// </summary>
        private const int PageSize = 12;
        private Customer CurrentCustomer;

        public CustomerDiscountViewModel(Customer customer)
        {
            CurrentCustomer = customer;
            StartDate = DateTime.Now.Date;
            EndDate = DateTime.Now.Date;
            // The first search starts on a task pool thread instead of blocking the constructor,
            // and it uses the dates set just above.
            Task.Factory.StartNew(() => {
                Search();
            });
        }

        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Marks the page as cancelled before navigating back.
                    CurrentPage.PageDialogResult = DialogResult.Cancel;
                    ViewLocator.Back();
                });
            }
        }

        /// <summary>
        /// 查询方法
        /// </summary>
        private void Search()
        {
            var msg = "";
            var customerServices = ObjectsContainer.GetObject<ICustomerServices>();
            var model = new QueryCustomerDisctountTicketsRequestModel();
            model.startTime = StartDate.Value;
            // One day is added so the whole end day is covered. With both dates at today 00:00,
            // the range runs to tomorrow 00:00.
            model.endTime = EndDate.Value.AddDays(1);
            model.customerUid = CurrentCustomer.UId;
            model.currentPage = 1;
            model.pageSize = PageSize;
            var isFind = WaitingWorkerThread.LockForWPF("搜索中...".Localize(), () =>
            {
                // Search fetches page 1 itself, so the next page SearchNext asks for is 2.
                // Resetting the counter here restarts paging after each new search.
                CurrentPageNum = 2;
                var tickets = customerServices.QueryCustomerDisctountTickets(model, out msg);
                // A new collection replaces the old one, also when nothing is found, so rows from
                // an earlier search are dropped and bindings see the change notification.
                CustomerDiscountDetailViewModels = new ObservableCollection<CustomerDiscountDetailViewModel>();
                if (tickets != null && tickets.Any())
                {
                    var categories = customerServices.GetCustomerCategories().ToList();
                    foreach (var ticket in tickets)
                    {
                        var customerDiscountDetailViewModel = new CustomerDiscountDetailViewModel() { };
                        customerDiscountDetailViewModel.customer = CurrentCustomer;
                        customerDiscountDetailViewModel.Time = ticket.datetime;
                        customerDiscountDetailViewModel.DiscountTotalAmount = ticket.discountTotalAmount;
                        customerDiscountDetailViewModel.TicketUid = ticket.ticketUid;
                        customerDiscountDetailViewModel.UserId = ticket.userId;
                        // LevelName is null when no category uid matches the ticket's category
                        // uid.
                        customerDiscountDetailViewModel.LevelName = categories.FirstOrDefault(o => o.uid == ticket.customerCategoryUid)?.name;

                        // Adds are posted to the UI thread because this lambda runs on the worker
                        // thread and the collection raises change notifications.
                        ThreadManager.OnUiThread(() =>
                        {
                            CustomerDiscountDetailViewModels.Add(customerDiscountDetailViewModel);
                        });
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            });
            // The lambda returns false when the service returns null or no tickets, and the user
            // is then told nothing was found.
            if (!isFind)
            {
                AppMessageBox.Show("没有找到对应信息!".Localize());
            }
        }

        /// <summary>
        /// Next page number for SearchNext. It starts at 2 because Search loads page 1.
        /// </summary>
        private long CurrentPageNum = 2;

        /// <summary>
        /// Appends the next page of results to the current collection without clearing it. It
        /// depends on Search having created that collection first.
        /// </summary>
        public void SearchNext()
        {
            var msg = "";
            var customerServices = ObjectsContainer.GetObject<ICustomerServices>();
            var model = new QueryCustomerDisctountTicketsRequestModel();
            model.startTime = StartDate.Value;
            model.endTime = EndDate.Value.AddDays(1);
            model.customerUid = CurrentCustomer.UId;
            model.currentPage = CurrentPageNum;
            model.pageSize = PageSize;

            WaitingWorkerThread.LockForWPF("搜索中...".Localize(), () =>
            {
                var tickets = customerServices.QueryCustomerDisctountTickets(model, out msg);
                if (tickets != null && tickets.Any())
                {
                    var categories = customerServices.GetCustomerCategories().ToList();
                    foreach (var ticket in tickets)
                    {
                        var customerDiscountDetailViewModel = new CustomerDiscountDetailViewModel() { };
                        customerDiscountDetailViewModel.customer = CurrentCustomer;
                        customerDiscountDetailViewModel.Time = ticket.datetime;
                        customerDiscountDetailViewModel.DiscountTotalAmount = ticket.discountTotalAmount;
                        customerDiscountDetailViewModel.TicketUid = ticket.ticketUid;
                        customerDiscountDetailViewModel.UserId = ticket.userId;
                        customerDiscountDetailViewModel.LevelName = categories.FirstOrDefault(o => o.uid == ticket.customerCategoryUid)?.name;

                        ThreadManager.OnUiThread(() =>
                        {
                            CustomerDiscountDetailViewModels.Add(customerDiscountDetailViewModel);
                        });
                    }
                    // The counter moves on only when a page returned rows, so after an empty page
                    // the next call asks for the same page again. No message is shown in that
                    // case.
                    CurrentPageNum++;
                    return true;
                }
                else
                {
                    return false;
                }
            });
        }

        private DateTime? startDate;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                this.NotifyPropertyChanged(o => o.StartDate);
            }
        }

        private DateTime? endDate;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate
        {
            get { return endDate; }

            set
            {
                endDate = value;
                this.NotifyPropertyChanged(o => o.EndDate);
            }
        }

        private ObservableCollection<CustomerDiscountDetailViewModel> customerDiscountDetailViewModels;
        /// <summary>
        /// 畅博畅打优惠详情
        /// </summary>
        public ObservableCollection<CustomerDiscountDetailViewModel> CustomerDiscountDetailViewModels
        {
            get { return customerDiscountDetailViewModels; }
            set
            {
                customerDiscountDetailViewModels = value;
                this.NotifyPropertyChanged(o => o.CustomerDiscountDetailViewModels);
            }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // When the start date is later than the end date, the search is refused with a
                    // message and the current rows stay as they are.
                    if (startDate > endDate)
                    {
                        AppMessageBox.Show("开始日期大于结束日期,请重新选择!".Localize());
                        return;
                    }
                    else
                    {
                        Search();
                    }
                });
            }
        }

    }
}
