/*
 * Wraps one search hit, a table whose pending order holds the searched dish, for display and lets
 * the user jump to that table. The display properties read straight from the wrapped result and
 * use fixed fallbacks when it is null. DiningTimeText turns the open time into an elapsed-time
 * label. OpenTableCommand runs the optional close callback and then the open callback, which
 * defaults to OpenTableByDefault. That default re-reads the table and its status and opens the
 * order details only if they still match the result.
 */
using System;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class DishTableSearchResultViewModel : BaseWinFormViewModel<DishTableSearchResultViewModel>
    {
        private readonly PendingOrderProductTableSearchResult result;
        private readonly Action<PendingOrderProductTableSearchResult> openAction;
        private readonly Action closeAction;

        /// <summary>
        /// Used when no caller-specific behaviour is needed: opening goes through
        /// OpenTableByDefault and nothing is closed first.
        /// </summary>
        public DishTableSearchResultViewModel(PendingOrderProductTableSearchResult result)
            : this(result, OpenTableByDefault, null)
        {
        }

        public DishTableSearchResultViewModel(PendingOrderProductTableSearchResult result,
            Action<PendingOrderProductTableSearchResult> openAction)
            : this(result, openAction, null)
        {
        }

        public DishTableSearchResultViewModel(PendingOrderProductTableSearchResult result,
            Action<PendingOrderProductTableSearchResult> openAction, Action closeAction)
        {
            this.result = result;
            // A null open callback falls back to the default, so OpenTableCommand can invoke
            // openAction without a null check.
            this.openAction = openAction ?? OpenTableByDefault;
            // closeAction may stay null; the command checks it before calling.
            this.closeAction = closeAction;
        }

        public string AreaName
        {
            get
            {
                return result != null ? result.AreaName : string.Empty;
            }
        }

        public string TableName
        {
            get
            {
                return result != null ? result.TableName : string.Empty;
            }
        }

        public decimal Quantity
        {
            get
            {
                return result != null ? result.Quantity : 0m;
            }
        }

        /// <summary>
        /// Yields DateTime.MinValue without a result, which FormatDiningTime treats as no time and
        /// renders as an empty string.
        /// </summary>
        public DateTime OpenTableTime
        {
            get
            {
                return result != null ? result.OpenTableTime : DateTime.MinValue;
            }
        }

        public long TableStatusUid
        {
            get
            {
                return result != null ? result.TableStatusUid : 0L;
            }
        }

        public long TableUid
        {
            get
            {
                return result != null ? result.TableUid : 0L;
            }
        }

        public string DiningTimeText
        {
            get
            {
                return FormatDiningTime(OpenTableTime);
            }
        }

        /// <summary>
        /// Builds a new command on every read. Nothing happens for a null result; otherwise the
        /// close callback runs before the open callback, so whatever it dismisses is gone before
        /// the table is opened.
        /// </summary>
        public PeltaLin.Core.IViewCommand OpenTableCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand(obj =>
                {
                    if (result != null)
                    {
                        if (closeAction != null)
                        {
                            closeAction();
                        }

                        openAction(result);
                    }
                });
            }
        }

        /// <summary>
        /// Gives the time elapsed since the open time in the coarsest unit that fits: empty under
        /// one minute, rounded minutes under an hour, hours plus leftover minutes under a day,
        /// otherwise rounded days. Math.Round rounds halves to even, so 150 seconds (2.5 minutes)
        /// shows as 2 minutes.
        /// </summary>
        private static string FormatDiningTime(DateTime openTableTime)
        {
            if (openTableTime == DateTime.MinValue)
            {
                return string.Empty;
            }

            TimeSpan ts = DateTime.Now - openTableTime;
            if (ts.TotalSeconds < 60)
            {
                return string.Empty;
            }

            if (ts.TotalMinutes < 60)
            {
                return string.Format("{0}分钟", Math.Round(ts.TotalMinutes));
            }

            if (ts.TotalHours < 24)
            {
                // Minutes left over after the whole hours: for 2 h 30.4 min this gives round(150.4
                // - 120) = 30, shown as 2 hours 30 minutes.
                double minutes = Math.Round(ts.TotalMinutes - (int)ts.TotalHours * 60);
                if (minutes > 0 && minutes < 60)
                {
                    return string.Format("{0}小时 {1}分", (int)ts.TotalHours, minutes);
                }

                // Reached when the leftover rounds to 0 or to 60. For 2 h 0.2 min this prints 2
                // hours; for 2 h 59.7 min the leftover rounds to 60 and this prints round(2.995) =
                // 3 hours.
                return string.Format("{0}小时", Math.Round(ts.TotalHours));
            }

            // A day or more: 36 hours gives round(1.5) = 2 days.
            return string.Format("{0}天", Math.Round(ts.TotalDays));
        }

        /// <summary>
        /// Opens the table only if the live data still matches the snapshot taken at search time.
        /// </summary>
        private static void OpenTableByDefault(PendingOrderProductTableSearchResult result)
        {
            if (result == null)
            {
                return;
            }

            // The order-detail view is built on the current space-management view model and its
            // window state. Without one there is nothing to open onto, so the user is told to wait
            // for a refresh.
            if (ChineseFoodSpaceManageViewModel.Current == null)
            {
                AppMessageBox.Show("桌台状态已变化，请等待界面刷新！".Localize(), FormStartPosition.CenterScreen);
                return;
            }

            ITableStatusRepository tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>();
            IRestaurantTableRepository restaurantTableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            // Reloads both records by uid instead of trusting the search result, which can be
            // stale by the time the user taps.
            TableStatus tableStatus = tableStatusRepository.GetTableStatusByUid(result.TableStatusUid);
            RestaurantTable table = restaurantTableRepository.GetRestaurantTableByUId(result.TableUid);
            // Any difference means the table changed since the search: a missing or disabled table
            // (Enable other than 1), a status now pointing at another table or pending order, or a
            // changed status code.
            if (tableStatus == null || table == null || table.Enable != 1
                || tableStatus.TableUid != result.TableUid
                || tableStatus.PendingOrderUid != result.PendingOrderUid
                || (int)tableStatus.Status != result.Status)
            {
                AppMessageBox.Show("桌台状态已变化，请等待界面刷新！".Localize(), FormStartPosition.CenterScreen);
                return;
            }

            ChieseFoodTableViewModel viewModel = new ChieseFoodTableViewModel(
                table,
                ChineseFoodSpaceManageViewModel.Current,
                tableStatus);
            viewModel.DoOpenOrderDetails(ChineseFoodSpaceManageViewModel.Current.WindowState, false, true);
        }
    }
}
