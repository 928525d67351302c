/*
 * Backs a window that lists discard-inventory records from the last 90 days and prints the
 * selected record. The constructor starts a background task that queries the discard service while
 * a waiting message is shown. InitData then builds one item view model per record, newest first,
 * and runs the first item's SelectCommand. SelectItem marks the item whose Index matches and
 * exposes it as SelectedItem. PrintCommand turns that item's product rows into print rows with
 * GetDiscardInventoryItem, fills the shared DiscardTemp template and queues a ticket.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using PosCheckout;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.P;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.ViewModels.Auth;

namespace PosTouch.ViewModels.DiscardInventory
{
    public class DiscardInventoryHistoryViewModel :BaseWPFViewModel<DiscardInventoryHistoryViewModel>
    {
        /// <summary>
        /// Assigned from outside this class; CloseCommand does nothing while it is null.
        /// </summary>
        public Window discardInventoryHistoryWindow;

        private ObservableCollection<DiscardInventoryHistoryItemViewModel> historyItems;
        public ObservableCollection<DiscardInventoryHistoryItemViewModel> HistoryItems
        {
            get
            {
                return historyItems;
            }
            set
            {
                // The whole collection is replaced rather than edited, so this notification is
                // what refreshes the bound list.
                historyItems = value;
                this.NotifyPropertyChanged(T => this.HistoryItems);
            }
        }

        private DiscardInventoryHistoryItemViewModel selectedItem;
        public DiscardInventoryHistoryItemViewModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                this.NotifyPropertyChanged(T => this.SelectedItem);
            }
        }
        public IViewCommand CloseCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new ActionCommand(obj =>
               {
                   if (discardInventoryHistoryWindow != null)
                   {
                       // DialogResult is set to false before closing, so a caller waiting on
                       // ShowDialog sees false.
                       discardInventoryHistoryWindow.DialogResult = false;
                       discardInventoryHistoryWindow.Close();
                   }
               });
            }
        }

        public IViewCommand PrintCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Without a selection or product rows nothing is printed, but an empty
                    // ProductItems list still prints a ticket with no rows.
                    if (SelectedItem == null || SelectedItem.ProductItems == null) return;
                    List<IDiscardInventoryItem> discardInventoryItems = new List<IDiscardInventoryItem>();
                    foreach (var item in SelectedItem.ProductItems)
                    {
                        discardInventoryItems.Add(GetDiscardInventoryItem(item));
                    }

                    //增加打印报损记录；
                    var printContext = StringHelper.PushCenter(string.Format("{0}", SecurityContext.Account.Company + LocalizeExtensions.Localize("商品报损")), GlobalProperty.TicketPrintSize);

                    // DiscardTemp.Current is a shared template, so it is cleared before this
                    // print's values are set.
                    var reportTemp = DiscardTemp.Current;
                    reportTemp.ClearTemplate();
                    // The cashier is passed as "Name(JobNumber)". The last argument is the result
                    // of a cashier authentication check that uses the CloseAccount key.
                    reportTemp.SetParam(string.Format("{0}({1})", Cashier.Current.Name, Cashier.Current.JobNumber), SelectedItem.DateTimeInfo,
                        SelectedItem.Remark, discardInventoryItems,
                        Authenticator.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.CloseAccount, false)));
                    // The centered company-and-title header is queued together with the filled
                    // template.
                    AppPrinter.getAppPrinter().AddTicketItem(printContext, reportTemp);

                    AppMessageBox.Show(LocalizeExtensions.Localize("打印成功！"));

                });
            }
        }
        public DiscardInventoryHistoryViewModel()
        {
            // The query runs off the UI thread, and InitData runs on this same task after Lock
            // returns.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Starts as an empty response, which InitData receives if the lambda below does
                // not replace it.
                QueryDiscardInventoriesResponseModel historyModel = new QueryDiscardInventoriesResponseModel();
                WaitingWorkerThread.Lock(LocalizeExtensions.Localize("报损记录查询"), LocalizeExtensions.Localize("正在查询报损记录，请稍后..."), () =>
                {
                    var discardInventoryServices = ObjectsContainer.GetObject<IDiscardInventoryServices>(false);
                    // Covers the period from 90 days before now up to now.
                    historyModel = discardInventoryServices.QueryDiscardInventories(new QueryDiscardInventoriesRequestModel()
                    {
                        startTime = DateTime.Now.AddDays(-90),
                        endTime = DateTime.Now
                    });
                    return true;
                });
                InitData(historyModel);
            });
        }

         void InitData(QueryDiscardInventoriesResponseModel historyModel)
        {
            // Gives the DAL calls below a per-thread database connection, which is disposed when
            // the block ends.
            using (DBThreadConnection.GetThreadConnection())
            {
                var discardReason = DAL.DiscardInventoryService.GetDiscardReason();
                List<DiscardReason> discardReasonCache = new List<DiscardReason>();

                // With a null or empty reason list the loop is skipped, and the raw list is still
                // handed to every item.
                if (discardReason?.Count > 0)
                {
                    List<V_Item> discardReasonItems = new List<V_Item>();
                    discardReasonCache = new List<DiscardReason>();
                    foreach (var reason in discardReason)
                    {
                        discardReasonItems.Add(new V_Item(reason.Uid.ToString(), reason.Detail));
                        discardReasonCache.Add(new DiscardReason()
                        {
                            Uid = reason.Uid,
                            Detail = reason.Detail,
                            UserId = reason.UserId,
                            Enable = reason.Enable
                        });
                    }
                }
                // Indexes are handed out after sorting, so index 0 is always the newest record.
                int index = 0;
                if (historyModel != null && historyModel.data != null && historyModel.data.Any())
                {
                    // Sorts by createdDateTime, newest first, so the list and the index numbers
                    // follow that order.
                    historyModel.data = historyModel.data.OrderByDescending(T => T.createdDateTime).ToList();
                    List<DiscardInventoryHistoryItemViewModel> discardInventoryHistoryItemViewModels =
                        new List<DiscardInventoryHistoryItemViewModel>();
                    // Loaded once and shared by every item view model.
                    var commonAttributeForDiscardPriceType =
                        DAL.ProductCommonAttributeService.GetCommonAttributeForDiscardPriceType();
                    foreach (var discardInventory in historyModel.data)
                    {
                        discardInventoryHistoryItemViewModels.Add(
                            new DiscardInventoryHistoryItemViewModel(discardInventory, this, discardReason, index++,
                                commonAttributeForDiscardPriceType));
                    }

                    // Assigned in one step so bindings see a single change. If no records came
                    // back, HistoryItems keeps its previous value, which is null on first load.
                    HistoryItems =
                        new ObservableCollection<DiscardInventoryHistoryItemViewModel>(
                            discardInventoryHistoryItemViewModels);
                    // Indexing [0] is valid here because data.Any() was checked above.
                    ViewCommandExecutor.RunCommand(this.HistoryItems[0].SelectCommand);
                }
            }
        }
        /// <summary>
        /// Every item's IsSelect is rewritten, which clears the earlier selection. For example,
        /// index 2 selects the third item. An index that matches no item leaves SelectedItem null.
        /// </summary>
        public void SelectItem(long index)
        {
            if (HistoryItems != null && HistoryItems.Any())
            {
                foreach (var item in HistoryItems)
                {
                    item.IsSelect = item.Index == index;
                }
                SelectedItem = HistoryItems.FirstOrDefault(T => T.IsSelect);
            }
        }

        /// <summary>
        /// Maps one product row to a print row. Color comes from attribute1 and Rule from
        /// attribute2, while the reason and unit uids come from the underlying DiscardInventoryItem
        /// record.
        /// </summary>
        internal V_DiscardInventoryItem GetDiscardInventoryItem(
            DiscardInventoryHistoryProductItemViewModel item)
        {
            V_DiscardInventoryItem productItem = new V_DiscardInventoryItem()
            {
                Barcode = item.BelongProduct.barcode,
                Name = item.ProductName,
                Category = item.CategoryName,
                Color = item.BelongProduct.attribute1,
                Rule = item.BelongProduct.attribute2,
                Reason = item.Reason,
                Unit = item.UnitName,
                Attribute6 = item.BelongProduct.attribute6,
                BelongProduct = item.BelongProduct,
                productUid = item.BelongProduct.uId,
                quantity = item.Quantity,
                buyPrice = item.BuyPrice,
                sellPrice = item.SellPrice,
                reasonUid = item.DiscardInventoryItem.reasonUid,
                productUnitUid = item.DiscardInventoryItem.productUnitUid,
            };
            return productItem;
        }
    }
}
