/*
 * Shows a ticket found through ticket query and works out how much of each of its sale lines has
 * already been refunded. The constructor takes the ticket's items and payments, rejects any that
 * name another ticket, and tags package lines from the supplied id maps. LoadingDetail fills in
 * the payment totals, cashier and customer, then starts InitRefundInfoAsync. That method fetches
 * refund info on a background task and, back on the dispatcher, stores it and calls
 * UpdateReturnQuantity. ApplyRefundInfo turns that info into per-key refund totals from several
 * builder methods, merges them, and spreads each total over the sale lines sharing that key in
 * Number order.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PeltaLin.TicketModule.ViewModels.New2
{
    /// <summary>
    /// _ticketQueryRefundInfo backs both the exposed property and GetSaleTicketItemMatchKey, so the
    /// keys sale lines get depend on whether refund info has loaded and whether it carries item
    /// relations.
    /// </summary>
    public class TicketViewModel3FromTicketQuery : TicketViewModel3
    {
        #region Constants

        /// <summary>
        /// PayMethodCode values checked in LoadingDetail. This code adds to PayCardAmount, the four
        /// below add to CardPayAmount, and any other code adds to neither.
        /// </summary>
        private const int PassPaymentCode = 4;

        private const int StoreValueCardPaymentCode = 2;

        private const int WebStoreStoreValueCardPaymentCode = 7;

        private const int ShoppingCardPaymentCode = 19;

        private const int PrepaidCardPaymentCode = 48;

        #endregion

        #region Fields

        /// <summary>
        /// Null until InitRefundInfoAsync finishes, and still null if the fetch failed or returned
        /// nothing; with null refund info ApplyRefundInfo leaves every return quantity and amount
        /// at zero.
        /// </summary>
        private PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel _ticketQueryRefundInfo;

        /// <summary>
        /// Map sale TicketItem objects to a source item id and a source package item id. Lookups
        /// use the same TicketItem objects given to the constructor, and a missing entry reads as 0
        /// through GetSourceTicketItemId and GetSourcePackageItemId.
        /// </summary>
        private readonly Dictionary<PeltaLin.Domain.Objects.TicketItem, long> _sourceTicketItemIds;
        private readonly Dictionary<PeltaLin.Domain.Objects.TicketItem, long> _sourcePackageItemIds;

        /// <summary>
        /// Blocks a second fetch from starting while one is running; it is cleared on the
        /// dispatcher when the task completes.
        /// </summary>
        private bool _isInitializingRefundInfo;

        /// <summary>
        /// Set when a fetch completes, whether or not it returned data, so later calls to
        /// InitRefundInfoAsync return without fetching again.
        /// </summary>
        private bool _refundInfoInitialized;

        #endregion

        #region Properties

        /// <summary>
        /// Changes are announced through RaiseNotifyPropertyChanged when the background fetch
        /// stores its result.
        /// </summary>
        public override PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel TicketQueryRefundInfo => _ticketQueryRefundInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Null id maps become empty ones so later lookups need no null checks. Items or payments
        /// whose TicketUId differs from ticket.UId throw ArgumentException naming the parameter.
        /// Items are numbered from 1 in input order, and ApplyRefundInfo later hands out refunds in
        /// that order.
        /// </summary>
        public TicketViewModel3FromTicketQuery(PeltaLin.Domain.Objects.Ticket ticket, IEnumerable<PeltaLin.Domain.Objects.TicketItem> ticketItems, IEnumerable<PeltaLin.Domain.Objects.TicketPayment> ticketPayments, Dictionary<PeltaLin.Domain.Objects.TicketItem, long> sourceTicketItemIds = null, Dictionary<PeltaLin.Domain.Objects.TicketItem, long> sourcePackageItemIds = null)
            : base(ticket)
        {
            _sourceTicketItemIds = sourceTicketItemIds ?? new Dictionary<PeltaLin.Domain.Objects.TicketItem, long>();
            _sourcePackageItemIds = sourcePackageItemIds ?? new Dictionary<PeltaLin.Domain.Objects.TicketItem, long>();

            if (ticketItems != null)
            {
                int count = ticketItems.Count();
                for (int index = 0; index < count; index++)
                {
                    var item = ticketItems.ElementAt(index);
                    if (item.TicketUId != ticket.UId)
                        throw new ArgumentException("ticketItems");

                    var viewModel = new TicketItemViewModel3(this, item, EnableShowOrderAmount) { Number = index + 1 };
                    // A package id of 0 counts as no package. Only a nonzero id marks the line as
                    // a package item and lets GetSaleTicketItemMatchKey key it by packageid.
                    if (_sourcePackageItemIds.TryGetValue(item, out long packageItemId) && packageItemId != 0)
                    {
                        viewModel.IsPackageItem = true;
                        viewModel.SourcePackageItemId = packageItemId;
                    }

                    _ticketItemViewModels.Add(viewModel);
                }
            }

            if (ticketPayments != null)
            {
                foreach (var ticketPayment in ticketPayments)
                {
                    if (ticketPayment.TicketUId != ticket.UId)
                        throw new ArgumentException("ticketPayments");

                    _ticketPayments.Add(ticketPayment);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing once Initialized is set. Inside PeltalinApplication.Invoke it fills the
        /// detail fields, clears IsLoadingDetail, sets Initialized and calls onInitialized, and
        /// only after that starts the refund fetch.
        /// </summary>
        protected override void LoadingDetail(Action onInitialized = null)
        {
            if (Initialized)
                return;

            var ticket = Ticket;
            var ticketItems = TicketItems;
            var ticketPayments = TicketPayments;

            IsLoadingDetail = true;

            PeltalinApplication.Invoke(() =>
            {
                try
                {
                    Remark = Ticket.Remark;
                    Guiders = Ticket.saleGuiderList;

                    if (TicketPayments.Any())
                    {
                        // Sums payment amounts into two buckets by method code. Payments with
                        // other codes reach PayAmount only through the subtraction below.
                        foreach (var payment in TicketPayments)
                        {
                            if (payment.PayMethodCode == PassPaymentCode)
                            {
                                PayCardAmount += payment.Amount;
                            }
                            else if (payment.PayMethodCode == StoreValueCardPaymentCode
                                ||
                                payment.PayMethodCode == WebStoreStoreValueCardPaymentCode
                                ||
                                payment.PayMethodCode == ShoppingCardPaymentCode
                                ||
                                payment.PayMethodCode == PrepaidCardPaymentCode)
                            {
                                CardPayAmount += payment.Amount;
                            }
                        }
                    }

                    // Example: TotalAmount 100, a code-4 payment of 30 and a code-2 payment of 20
                    // give PayCardAmount 30, CardPayAmount 20 and PayAmount 50.
                    PayAmount = Ticket.TotalAmount - PayCardAmount - CardPayAmount;

                    //// 加载操作员
                    if (!(Ticket.SdkCashier is null) && Ticket.SdkCashier.UId > 0)
                    {
                        Cashier = Ticket.SdkCashier;
                    }
                    else if (Ticket.CashierId > 0)
                    {
                        // The repository is used only when the ticket carries no cashier object
                        // with a positive UId. Cashier ends up null if the repository or its list
                        // is missing, or if no cashier has a matching UId.
                        var cashierRepository = InstanceFactory.Current.GetInstance<ICashierRepository>();
                        Cashier = cashierRepository?.GetAllCashier()?.Find(o => o.UId == Ticket.CashierId);
                    }

                    // The customer is stored as JSON. An empty string, or JSON that parses to
                    // null, leaves CustomerViewModel as it was.
                    var customerJson = Ticket.Customer;
                    if (!string.IsNullOrEmpty(customerJson))
                    {
                        var customer = Infrastructure.Data.JsonHelper.ToObject<Customer>(customerJson);
                        if (customer is not null)
                        {
                            CustomerViewModel = new CustomerViewModel(customer);
                        }
                    }

                    InitTicketDescription();

                    // Detail is marked ready and the caller is notified before the background
                    // refund fetch starts, so the caller is not held up by that fetch.
                    IsLoadingDetail = false;
                    Initialized = true;
                    onInitialized?.Invoke();

                    InitRefundInfoAsync();
                }
                catch (Exception ex)
                {
                    // On any failure the detail is flagged with a localized error message and
                    // onInitialized still runs, so a waiting caller is released. Initialized stays
                    // false.
                    LoggerFactory.GetLogger().ErrorAsync($"ticketQuery/search load detail exception, ticketSn={Sn ?? string.Empty}: {ex}");
                    MarkLoadDetailError(LocalizeExtensions.Localize("数据加载异常，请重新查询后再试！"));
                    onInitialized?.Invoke();
                }
            });
        }

        /// <summary>
        /// Recomputes ReturnQuantity and ReturnTotalAmount from the stored refund info. Earlier
        /// values are replaced, because ApplyRefundInfo zeroes them first.
        /// </summary>
        protected override void UpdateReturnQuantity(IEnumerable<TicketItemViewModel3> ticketItemViewModels)
        {
            ApplyRefundInfo(ticketItemViewModels, TicketQueryRefundInfo);
        }

        /// <summary>
        /// Starts a one-time fetch of this sale ticket's refund info on Task.Factory. Exceptions
        /// and service messages are logged inside the task, which still returns a result holding
        /// whatever RefundInfo was set. The continuation runs through
        /// Application.Current.Dispatcher.Invoke, so the field update, the property notification
        /// and UpdateReturnQuantity all happen on the dispatcher thread.
        /// </summary>
        private void InitRefundInfoAsync()
        {
            if (_refundInfoInitialized || _isInitializingRefundInfo || !NeedInitRefundInfo())
            {
                return;
            }

            _isInitializingRefundInfo = true;

            Task.Factory
                .StartNew(() =>
                {
                    var result = new RefundInfoLoadResult();

                    try
                    {
                        // Without a ticket UId there is nothing to fetch, and the empty result
                        // makes the continuation store null refund info.
                        if (Ticket == null || Ticket.UId == 0L)
                        {
                            return result;
                        }

                        var ticketService = new TicketService();
                        result.RefundInfo = ticketService.GetTicketRefundInfoBySellTicket(Ticket.UId, out string message);
                        result.Message = message;

                        // A nonempty message is logged, but the refund info returned with it is
                        // still kept.
                        if (!string.IsNullOrEmpty(result.Message))
                        {
                            LoggerFactory.GetLogger().ErrorAsync($"查询单据补拉退货信息失败，ticketSn={Sn ?? string.Empty}：{result.Message}");
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync($"查询单据补拉退货信息失败，ticketSn={Sn ?? string.Empty}：{ex}");
                    }

                    return result;
                })
                .ContinueWith(task =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        _isInitializingRefundInfo = false;
                        _refundInfoInitialized = true;

                        // If the task is faulted or cancelled, only the flags change and the view
                        // models keep their current return values.
                        if (task.Status == TaskStatus.RanToCompletion)
                        {
                            _ticketQueryRefundInfo = task.Result?.RefundInfo;
                            RaiseNotifyPropertyChanged(nameof(TicketQueryRefundInfo));
                            UpdateReturnQuantity(_ticketItemViewModels);
                        }
                    }));
                });
        }

        private bool NeedInitRefundInfo()
        {
            // The fetch is keyed by Ticket.UId, so a missing ticket or a UId of 0 turns it off.
            if (Ticket == null || Ticket.UId == 0L)
            {
                return false;
            }

            // 退款单本身不是售票主单，不需要补拉售票退款信息。
            return Ticket.Reversed != 1
                   && Ticket.Refund != 1
                   && Ticket.Refund != 3;
        }

        /// <summary>
        /// Zeroes every line first, so stale values never survive. It then builds refund totals per
        /// match key from five maps: relation matches, unmatched refund items keyed by product or
        /// by name and price, packages, meal fees and service fees. Totals under the same key are
        /// added together. Sale lines are grouped by the same key, and each group's total is handed
        /// out in Number order, with lines that have no Number last.
        /// </summary>
        private void ApplyRefundInfo(IEnumerable<TicketItemViewModel3> ticketItemViewModels, PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel refundInfo)
        {
            var ticketItems = ticketItemViewModels?.ToList() ?? new List<TicketItemViewModel3>();
            foreach (var ticketItem in ticketItems)
            {
                if (ticketItem == null)
                {
                    continue;
                }

                ticketItem.ReturnQuantity = 0M;
                ticketItem.ReturnTotalAmount = 0M;
            }

            var relationRefundItemSummaryMap = BuildRelationRefundItemSummaryMap(ticketItems, refundInfo, out var matchedRefundItemUids);
            var refundItemSummaryMap = BuildRefundItemSummaryMap(refundInfo, matchedRefundItemUids);
            MergeRefundItemSummaryMap(relationRefundItemSummaryMap, refundItemSummaryMap);
            MergeRefundItemSummaryMap(relationRefundItemSummaryMap, BuildPackageRefundSummaryMap(ticketItems, refundInfo));
            MergeRefundItemSummaryMap(relationRefundItemSummaryMap, BuildMealFeeRefundSummaryMap(refundInfo));
            MergeRefundItemSummaryMap(relationRefundItemSummaryMap, BuildServiceFeeRefundSummaryMap(ticketItems, refundInfo));

            foreach (var groupedTicketItems in ticketItems
                         .Where(o => o != null)
                         .GroupBy(GetSaleTicketItemMatchKey))
            {
                if (!relationRefundItemSummaryMap.TryGetValue(groupedTicketItems.Key, out var summary))
                {
                    continue;
                }

                decimal restRefundQuantity = summary.RefundQuantity;
                decimal restRefundAmount = summary.RefundAmount;
                // Average refund price per unit for the group. It is used for every line except
                // the one that takes the last of the quantity.
                decimal refundUnitPrice = restRefundQuantity > 0M ? summary.RefundAmount / restRefundQuantity : 0M;

                foreach (var ticketItem in groupedTicketItems.OrderBy(o => o.Number ?? int.MaxValue))
                {
                    // Stops once both quantity and amount are used up. If only amount remains,
                    // each later line gets ReturnQuantity 0 and is skipped.
                    if (restRefundQuantity <= 0M && restRefundAmount <= 0M)
                    {
                        break;
                    }

                    // Sale quantities are taken as absolute values, and a line never gets more
                    // returned than it sold.
                    decimal saleQuantity = Math.Abs(ticketItem.TicketItem?.Quantity ?? 0M);
                    decimal returnQuantity = Math.Min(saleQuantity, restRefundQuantity);
                    ticketItem.ReturnQuantity = returnQuantity;

                    if (returnQuantity <= 0M)
                    {
                        continue;
                    }

                    // The line that takes all remaining quantity also gets all remaining amount,
                    // which absorbs rounding. Example: a summary of 3 units for 30 and two lines
                    // of 2 units each. The first line gets 2 units and round(10 × 2, 3) = 20,
                    // leaving 1 unit and 10. The second gets min(2, 1) = 1 unit and the remaining
                    // 10.
                    decimal returnTotalAmount = restRefundQuantity == returnQuantity
                        ? restRefundAmount
                        : Math.Round(refundUnitPrice * returnQuantity, 3);

                    // Capped so the amounts handed out never exceed the group's total, even when
                    // rounding goes up.
                    returnTotalAmount = Math.Min(returnTotalAmount, restRefundAmount);

                    ticketItem.ReturnTotalAmount = returnTotalAmount;

                    restRefundQuantity -= returnQuantity;
                    restRefundAmount -= returnTotalAmount;
                }
            }
        }

        /// <summary>
        /// Keys refund totals by the sale line each refund item relates to. matchedRefundItemUids
        /// collects the refund item UIds it accounted for, so BuildRefundItemSummaryMap skips them
        /// instead of counting them again by product.
        /// </summary>
        private Dictionary<string, RefundItemSummary> BuildRelationRefundItemSummaryMap(IEnumerable<TicketItemViewModel3> ticketItems, PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel refundInfo, out HashSet<long> matchedRefundItemUids)
        {
            var relationRefundItemSummaryMap = new Dictionary<string, RefundItemSummary>();
            matchedRefundItemUids = new HashSet<long>();
            var ticketItemRelations = refundInfo?.TicketItemRelationList ?? new List<PeltaLin.Domain.Objects.TicketQueryRefundItemRelationModel>();
            var refundTicketUids = GetRefundTicketUids(refundInfo);
            // Without relations, only a whole refund produces data. Every filtered refund item is
            // marked as matched, and each sale line's own absolute quantity and amount becomes its
            // refund total. A partial refund without relations returns an empty map and leaves
            // every refund item to the product-keyed map.
            if (!ticketItemRelations.Any())
            {
                if (refundInfo != null && refundInfo.IsWholeRefund)
                {
                    foreach (var refundItemUid in (refundInfo.TicketItemList ?? new List<PeltaLin.Domain.Objects.TicketQuerySearchTicketItemModel>())
                             .Where(o => o != null && o.Uid.GetValueOrDefault() != 0 && (!refundTicketUids.Any() || refundTicketUids.Contains(o.TicketUid.GetValueOrDefault())))
                             .Select(o => o.Uid.GetValueOrDefault()))
                    {
                        matchedRefundItemUids.Add(refundItemUid);
                    }

                    foreach (var ticketItemViewModel in ticketItems.Where(o => o?.TicketItem != null))
                    {
                        var matchKey = GetSaleTicketItemMatchKey(ticketItemViewModel);
                        if (string.IsNullOrEmpty(matchKey))
                        {
                            continue;
                        }

                        if (!relationRefundItemSummaryMap.TryGetValue(matchKey, out var currentSummary))
                        {
                            currentSummary = new RefundItemSummary();
                            relationRefundItemSummaryMap[matchKey] = currentSummary;
                        }

                        currentSummary.RefundQuantity += Math.Abs(ticketItemViewModel.TicketItem.Quantity);
                        currentSummary.RefundAmount += Math.Abs(ticketItemViewModel.TicketItem.TotalAmount);
                    }
                }

                return relationRefundItemSummaryMap;
            }

            // Refund items are indexed by UId after the refund-ticket filter, and the first item
            // wins for a duplicate UId. The two sale maps likewise keep the first line per UId and
            // per nonzero source item id.
            var refundItemMap = (refundInfo?.TicketItemList ?? new List<PeltaLin.Domain.Objects.TicketQuerySearchTicketItemModel>())
                .Where(o => o != null && o.Uid.GetValueOrDefault() != 0 && (!refundTicketUids.Any() || refundTicketUids.Contains(o.TicketUid.GetValueOrDefault())))
                .GroupBy(o => o.Uid.GetValueOrDefault())
                .ToDictionary(o => o.Key, o => o.First());

            var saleItemMap = ticketItems
                .Where(o => o?.TicketItem != null && o.TicketItem.UId != 0)
                .GroupBy(o => o.TicketItem.UId)
                .ToDictionary(o => o.Key, o => o.First());

            var saleItemBySourceIdMap = ticketItems
                .Where(o => o?.TicketItem != null)
                .Select(o => new { Item = o, SourceId = GetSourceTicketItemId(o.TicketItem) })
                .Where(o => o.SourceId != 0L)
                .GroupBy(o => o.SourceId)
                .ToDictionary(o => o.Key, o => o.First().Item);

            foreach (var ticketItemRelation in ticketItemRelations)
            {
                // A relation whose refund item is not in the filtered map is skipped and its
                // refund item is not marked as matched.
                if (ticketItemRelation == null || ticketItemRelation.TicketItemUid == 0 || !refundItemMap.TryGetValue(ticketItemRelation.TicketItemUid, out var refundItem))
                {
                    continue;
                }

                TicketItemViewModel3 matchedSaleItemViewModel = null;
                // A relation is matched by sale item UId first, then by the source item id from
                // the constructor's map. If neither matches, the refund item stays unmatched and
                // is counted by product key instead.
                if (ticketItemRelation.SellTicketItemUid.GetValueOrDefault() != 0)
                {
                    saleItemMap.TryGetValue(ticketItemRelation.SellTicketItemUid.GetValueOrDefault(), out matchedSaleItemViewModel);
                }

                if (matchedSaleItemViewModel == null && ticketItemRelation.SellTicketItemId.GetValueOrDefault() != 0)
                {
                    saleItemBySourceIdMap.TryGetValue(ticketItemRelation.SellTicketItemId.GetValueOrDefault(), out matchedSaleItemViewModel);
                }

                if (matchedSaleItemViewModel == null)
                {
                    continue;
                }

                matchedRefundItemUids.Add(ticketItemRelation.TicketItemUid);

                // The key comes from GetSaleTicketItemMatchKey, the same function ApplyRefundInfo
                // groups by. That function reads _ticketQueryRefundInfo, so the keys only agree
                // when refundInfo is that same object, as it is when passed in from
                // UpdateReturnQuantity.
                var matchKey = GetSaleTicketItemMatchKey(matchedSaleItemViewModel);
                if (!relationRefundItemSummaryMap.TryGetValue(matchKey, out var currentSummary))
                {
                    currentSummary = new RefundItemSummary();
                    relationRefundItemSummaryMap[matchKey] = currentSummary;
                }

                currentSummary.RefundQuantity += Math.Abs(refundItem.Quantity.GetValueOrDefault());
                currentSummary.RefundAmount += Math.Abs(refundItem.TotalAmount.GetValueOrDefault());
            }

            return relationRefundItemSummaryMap;
        }

        /// <summary>
        /// Builds package refund totals using the first of three ways that applies. In a whole
        /// refund without package relations, it sums the sale package lines themselves. Otherwise,
        /// relations map each refunded package item to a packageid key of its sale package item. If
        /// the relations yield no entry, every refund package item is keyed by product or by name
        /// and price.
        /// </summary>
        private Dictionary<string, RefundItemSummary> BuildPackageRefundSummaryMap(IEnumerable<TicketItemViewModel3> ticketItems, PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel refundInfo)
        {
            var packageRefundSummaryMap = new Dictionary<string, RefundItemSummary>();
            var packageItems = refundInfo?.TicketPackageItemList?.Where(o => o != null).ToList();
            var packageItemRelations = refundInfo?.TicketPackageItemSellReturnRelList ?? new List<PeltaLin.Domain.Objects.TicketQueryRefundPackageItemRelationModel>();
            if (!packageItemRelations.Any() && refundInfo != null && refundInfo.IsWholeRefund)
            {
                foreach (var ticketItemViewModel in ticketItems.Where(o => o != null && o.IsPackageItem && o.TicketItem != null))
                {
                    var matchKey = GetSaleTicketItemMatchKey(ticketItemViewModel);
                    if (string.IsNullOrEmpty(matchKey))
                    {
                        continue;
                    }

                    if (!packageRefundSummaryMap.TryGetValue(matchKey, out var currentSummary))
                    {
                        currentSummary = new RefundItemSummary();
                        packageRefundSummaryMap[matchKey] = currentSummary;
                    }

                    currentSummary.RefundQuantity += Math.Abs(ticketItemViewModel.TicketItem.Quantity);
                    currentSummary.RefundAmount += Math.Abs(ticketItemViewModel.TicketItem.TotalAmount);
                }

                return packageRefundSummaryMap;
            }

            if (packageItems == null || !packageItems.Any())
            {
                return packageRefundSummaryMap;
            }

            // Package items without an Id are left out here but still count in the fallback below;
            // for a duplicate Id the first item is kept.
            var packageItemMap = packageItems
                .Where(o => o.Id.GetValueOrDefault() != 0)
                .GroupBy(o => o.Id.GetValueOrDefault())
                .ToDictionary(o => o.Key, o => o.First());

            foreach (var packageItemRelation in packageItemRelations)
            {
                if (packageItemRelation == null)
                {
                    continue;
                }

                if (packageItemRelation.TicketPackageItemId.GetValueOrDefault() == 0)
                {
                    continue;
                }

                if (!packageItemMap.TryGetValue(packageItemRelation.TicketPackageItemId.GetValueOrDefault(), out var packageItem))
                {
                    continue;
                }

                // SellTicketPackageItemId is compared with the ids in _sourcePackageItemIds, which
                // GetSaleTicketItemMatchKey turns into the same packageid key for sale lines.
                var matchKey = GetPackageItemMatchKey(packageItemRelation.SellTicketPackageItemId.GetValueOrDefault());
                if (!packageRefundSummaryMap.TryGetValue(matchKey, out var currentSummary))
                {
                    currentSummary = new RefundItemSummary();
                    packageRefundSummaryMap[matchKey] = currentSummary;
                }

                currentSummary.RefundQuantity += Math.Abs(packageItem.Quantity.GetValueOrDefault());
                currentSummary.RefundAmount += Math.Abs(packageItem.TotalAmount.GetValueOrDefault());
            }

            if (packageRefundSummaryMap.Any())
            {
                return packageRefundSummaryMap;
            }

            foreach (var packageItem in packageItems)
            {
                var matchKey = BuildRefundMatchKey(
                    packageItem.ProductUid.GetValueOrDefault(),
                    packageItem.Name,
                    packageItem.SellPrice.GetValueOrDefault());

                if (!packageRefundSummaryMap.TryGetValue(matchKey, out var currentSummary))
                {
                    currentSummary = new RefundItemSummary();
                    packageRefundSummaryMap[matchKey] = currentSummary;
                }

                currentSummary.RefundQuantity += Math.Abs(packageItem.Quantity.GetValueOrDefault());
                currentSummary.RefundAmount += Math.Abs(packageItem.TotalAmount.GetValueOrDefault());
            }

            return packageRefundSummaryMap;
        }

        /// <summary>
        /// Puts every meal fee of the refund tickets into one summary under the key from
        /// GetSeatFeeMatchKey, the key GetSaleTicketItemMatchKey also gives the sale line with that
        /// product UId. In a whole refund without item relations it adds nothing, because
        /// BuildRelationRefundItemSummaryMap has already used each sale line's own totals.
        /// </summary>
        private Dictionary<string, RefundItemSummary> BuildMealFeeRefundSummaryMap(PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel refundInfo)
        {
            var mealFeeRefundSummaryMap = new Dictionary<string, RefundItemSummary>();
            if (refundInfo != null && refundInfo.IsWholeRefund && (refundInfo.TicketItemRelationList == null || !refundInfo.TicketItemRelationList.Any()))
            {
                return mealFeeRefundSummaryMap;
            }

            var refundTicketUids = GetRefundTicketUids(refundInfo);
            var mealFeeList = refundInfo?.TicketMealFeeList?.Where(o => o != null && (!refundTicketUids.Any() || refundTicketUids.Contains(o.TicketUid.GetValueOrDefault())));
            if (mealFeeList == null)
            {
                return mealFeeRefundSummaryMap;
            }

            foreach (var mealFee in mealFeeList)
            {
                var matchKey = GetSeatFeeMatchKey();
                if (!mealFeeRefundSummaryMap.TryGetValue(matchKey, out var currentSummary))
                {
                    currentSummary = new RefundItemSummary();
                    mealFeeRefundSummaryMap[matchKey] = currentSummary;
                }

                currentSummary.RefundQuantity += Math.Abs(mealFee.Quantity.GetValueOrDefault());
                currentSummary.RefundAmount += Math.Abs(mealFee.TotalMealFee.GetValueOrDefault());
            }

            return mealFeeRefundSummaryMap;
        }

        /// <summary>
        /// Adds a service fee summary only when the sale has a line with the service fee product
        /// UId and a positive amount, and the refund tickets' remarks carry service fees. The
        /// quantity is the refunded share of the sale fee. Example: a sale fee of 10 with remarks
        /// summing 4 gives amount 4 and quantity 0.4. Remarks summing 15 are capped at 10, giving
        /// quantity 1.
        /// </summary>
        private Dictionary<string, RefundItemSummary> BuildServiceFeeRefundSummaryMap(IEnumerable<TicketItemViewModel3> ticketItems, PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel refundInfo)
        {
            var serviceFeeRefundSummaryMap = new Dictionary<string, RefundItemSummary>();
            if (refundInfo != null && refundInfo.IsWholeRefund && (refundInfo.TicketItemRelationList == null || !refundInfo.TicketItemRelationList.Any()))
            {
                return serviceFeeRefundSummaryMap;
            }

            // Only the first line with this product UId counts as the sale service fee.
            var serviceFeeItem = ticketItems?.FirstOrDefault(o => o?.TicketItem?.ProductUId == 88881238886947888L);
            decimal saleServiceFeeAmount = Math.Abs(serviceFeeItem?.TicketItem?.TotalAmount ?? 0M);
            if (saleServiceFeeAmount <= 0M)
            {
                return serviceFeeRefundSummaryMap;
            }

            var refundTicketUids = GetRefundTicketUids(refundInfo);
            var refundServiceFeeAmount = (refundInfo?.TicketRemarkList ?? new List<PeltaLin.Domain.Objects.TicketQuerySearchTicketRemarkModel>())
                .Where(o => o != null && (!refundTicketUids.Any() || refundTicketUids.Contains(o.TicketUid.GetValueOrDefault())))
                .Sum(o => Math.Abs(o.ServiceFee.GetValueOrDefault()));

            if (refundServiceFeeAmount <= 0M)
            {
                return serviceFeeRefundSummaryMap;
            }

            refundServiceFeeAmount = Math.Min(refundServiceFeeAmount, saleServiceFeeAmount);
            serviceFeeRefundSummaryMap[GetServiceFeeMatchKey()] = new RefundItemSummary
            {
                RefundAmount = refundServiceFeeAmount,
                RefundQuantity = refundServiceFeeAmount / saleServiceFeeAmount
            };

            return serviceFeeRefundSummaryMap;
        }

        /// <summary>
        /// Adds append's totals into source key by key. A new key stores append's own summary
        /// object, so later merges change that object in place. ApplyRefundInfo builds fresh maps
        /// on each call, so no other holder of that object is affected.
        /// </summary>
        private void MergeRefundItemSummaryMap(Dictionary<string, RefundItemSummary> source, Dictionary<string, RefundItemSummary> append)
        {
            if (source == null || append == null)
            {
                return;
            }

            foreach (var pair in append)
            {
                if (!source.TryGetValue(pair.Key, out var currentSummary))
                {
                    source[pair.Key] = pair.Value;
                    continue;
                }

                currentSummary.RefundQuantity += pair.Value.RefundQuantity;
                currentSummary.RefundAmount += pair.Value.RefundAmount;
            }
        }

        /// <summary>
        /// Groups refund items by product UId, or by name and price when the product UId is not
        /// positive. It skips items belonging to other refund tickets and any UId in
        /// excludedRefundItemUids. These totals reach sale lines only through BuildRefundMatchKey
        /// keys. Sale lines get those keys when no relations exist, when a non-package line has
        /// neither a UId nor a source id, or when a package line has no package id.
        /// </summary>
        private Dictionary<string, RefundItemSummary> BuildRefundItemSummaryMap(PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel refundInfo, HashSet<long> excludedRefundItemUids = null)
        {
            var refundItemSummaryMap = new Dictionary<string, RefundItemSummary>();
            var refundTicketUids = GetRefundTicketUids(refundInfo);
            var refundItems = refundInfo?.TicketItemList?.Where(o =>
                o != null &&
                (!refundTicketUids.Any() || refundTicketUids.Contains(o.TicketUid.GetValueOrDefault())) &&
                !(excludedRefundItemUids?.Contains(o.Uid.GetValueOrDefault()) ?? false));

            if (refundItems == null)
            {
                return refundItemSummaryMap;
            }

            foreach (var refundItem in refundItems)
            {
                var matchKey = BuildRefundMatchKey(
                    refundItem.ProductUid.GetValueOrDefault(),
                    refundItem.Name,
                    refundItem.SellPrice.GetValueOrDefault());

                if (!refundItemSummaryMap.TryGetValue(matchKey, out var currentSummary))
                {
                    currentSummary = new RefundItemSummary();
                    refundItemSummaryMap[matchKey] = currentSummary;
                }

                currentSummary.RefundQuantity += Math.Abs(refundItem.Quantity.GetValueOrDefault());
                currentSummary.RefundAmount += Math.Abs(refundItem.TotalAmount.GetValueOrDefault());
            }

            return refundItemSummaryMap;
        }

        /// <summary>
        /// Chooses the key a sale line is grouped under, in this order. The two product UIds used
        /// by GetSeatFeeMatchKey and GetServiceFeeMatchKey get fixed product keys. Package lines
        /// use their package id, or else product or name and price. Other lines use their UId, then
        /// their source item id, then product or name and price. Every builder must key its totals
        /// the same way for them to reach a line.
        /// </summary>
        private string GetSaleTicketItemMatchKey(TicketItemViewModel3 ticketItemViewModel)
        {
            if (ticketItemViewModel?.TicketItem == null)
            {
                return string.Empty;
            }

            if (ticketItemViewModel.TicketItem.ProductUId == 999912388869479999L)
            {
                return GetSeatFeeMatchKey();
            }

            if (ticketItemViewModel.TicketItem.ProductUId == 88881238886947888L)
            {
                return GetServiceFeeMatchKey();
            }

            if (ticketItemViewModel.IsPackageItem)
            {
                var packageItemId = GetSourcePackageItemId(ticketItemViewModel.TicketItem);
                if (packageItemId != 0L)
                {
                    return GetPackageItemMatchKey(packageItemId);
                }

                return BuildRefundMatchKey(ticketItemViewModel.TicketItem.ProductUId, ticketItemViewModel.TicketItem.Name, ticketItemViewModel.TicketItem.SellPrice);
            }

            // When the refund info carries item relations, a non-package line with a UId is keyed
            // by it, and the relation map groups by the same key.
            if (ticketItemViewModel.TicketItem.UId != 0L && (_ticketQueryRefundInfo?.TicketItemRelationList?.Any() ?? false))
            {
                return "selluid:" + ticketItemViewModel.TicketItem.UId;
            }

            // Reached only for lines with UId 0 once relations exist, since a nonzero UId already
            // returned above.
            var sourceTicketItemId = GetSourceTicketItemId(ticketItemViewModel.TicketItem);
            if (sourceTicketItemId != 0L && (_ticketQueryRefundInfo?.TicketItemRelationList?.Any() ?? false))
            {
                return "sellid:" + sourceTicketItemId;
            }

            return BuildRefundMatchKey(ticketItemViewModel.TicketItem.ProductUId, ticketItemViewModel.TicketItem.Name, ticketItemViewModel.TicketItem.SellPrice);
        }

        /// <summary>
        /// Returns 0 for a null item or for one missing from the map, and 0 means no source id
        /// wherever it is read.
        /// </summary>
        private long GetSourceTicketItemId(PeltaLin.Domain.Objects.TicketItem ticketItem)
        {
            if (ticketItem == null)
            {
                return 0;
            }

            if (_sourceTicketItemIds != null && _sourceTicketItemIds.TryGetValue(ticketItem, out var sourceId))
            {
                return sourceId;
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 for a null item or for one missing from the map; the constructor and
        /// GetSaleTicketItemMatchKey treat 0 as no package.
        /// </summary>
        private long GetSourcePackageItemId(PeltaLin.Domain.Objects.TicketItem ticketItem)
        {
            if (ticketItem == null)
            {
                return 0;
            }

            if (_sourcePackageItemIds != null && _sourcePackageItemIds.TryGetValue(ticketItem, out var packageItemId))
            {
                return packageItemId;
            }

            return 0;
        }

        /// <summary>
        /// Returns the refund ticket UIds used to filter refund data: the nonzero entries of
        /// RefundTicketUidList or, when there are none, the nonzero UIds from TicketList. An empty
        /// set means no filter, because every caller accepts all items when the set is empty.
        /// </summary>
        private HashSet<long> GetRefundTicketUids(PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel refundInfo)
        {
            var refundTicketUids = new HashSet<long>();
            foreach (var ticketUid in refundInfo?.RefundTicketUidList ?? new List<long>())
            {
                if (ticketUid != 0L)
                {
                    refundTicketUids.Add(ticketUid);
                }
            }

            if (refundTicketUids.Any())
            {
                return refundTicketUids;
            }

            foreach (var ticket in refundInfo?.TicketList ?? new List<PeltaLin.Domain.Objects.TicketQuerySearchTicketModel>())
            {
                if (ticket != null && ticket.Uid != 0L)
                {
                    refundTicketUids.Add(ticket.Uid);
                }
            }

            return refundTicketUids;
        }

        /// <summary>
        /// Price is rounded to three places and printed without trailing zeros. Example: product
        /// UId 12 gives product:12. With UId 0, name " Tea " and price 12.5, the key is
        /// name:Tea|price:12.5, and a price of 3.14159 would print as 3.142.
        /// </summary>
        private string BuildRefundMatchKey(long productUid, string name, decimal sellPrice)
        {
            if (productUid > 0)
            {
                return "product:" + productUid;
            }

            return "name:" + (name ?? string.Empty).Trim() + "|price:" + Math.Round(sellPrice, 3).ToString("0.###");
        }

        /// <summary>
        /// This equals what BuildRefundMatchKey returns for this positive UId, so product-keyed
        /// refund items with it add into the same totals; the same holds for the service fee key
        /// below.
        /// </summary>
        private string GetSeatFeeMatchKey()
        {
            return "product:" + 999912388869479999L;
        }

        private string GetServiceFeeMatchKey()
        {
            return "product:" + 88881238886947888L;
        }

        private string GetPackageItemMatchKey(long packageItemId)
        {
            return "packageid:" + packageItemId;
        }

        /// <summary>
        /// True when GetRefundTicketUids finds at least one nonzero UId in either list.
        /// </summary>
        private bool HasRefundTicket(PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel refundInfo)
        {
            var refundTicketUids = GetRefundTicketUids(refundInfo);
            return refundTicketUids.Any();
        }

        #endregion

        /// <summary>
        /// Carries the fetch result from the background task to the continuation; Message is only
        /// logged, never shown.
        /// </summary>
        private sealed class RefundInfoLoadResult
        {
            public PeltaLin.Domain.Objects.TicketQueryRefundInfoResultModel RefundInfo { get; set; }

            public string Message { get; set; }
        }

        #region Nested Types

        /// <summary>
        /// Running totals for one match key. Builders add absolute values or positive amounts, so
        /// both stay non-negative.
        /// </summary>
        private sealed class RefundItemSummary
        {
            public decimal RefundQuantity { get; set; }

            public decimal RefundAmount { get; set; }
        }

        #endregion
    }
}
