/*
 * Turns one discard inventory record into a bindable row for the discard history screen, holding
 * the document totals, its product lines and an edit mode. The constructor resolves each line's
 * product, category and unit, builds DiscardHistoryProductItemViewModel children, and sums
 * quantity, line count and amount, masking the amount when any line hides its price. Editing
 * relies on an order of calls: ApplyApprovedEditGroup should run before InitializeEditState, since
 * edit quantities start from Quantity plus the reverse total. InitializeEditState also links the
 * children back to this row, and CommitEditState compares edits, asks for cashier authorization
 * and submits either a new corrective document (status 100) or an item update. The parent
 * DiscardHistoryViewModel supplies the price-type list, the search command that reloads results,
 * the message alert and row selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch;
using PosTouch.DAL;
using PeltaLin.Domain;
using System.Collections.ObjectModel;
using DiscardInventoryItem = PeltaLin.Domain.Objects.DiscardInventoryItem;
using DiscardInventoryRequestModel = PeltaLin.Domain.Objects.DiscardInventoryRequestModel;

namespace PeltaLin.ProductModule.ViewModels.DiscardInventory
{
    /// <summary>
    /// 报损单显示
    /// </summary>
    public class DiscardHistoryItemViewModel : Bindable
    {
        /// <summary>
        /// Reason list loaded once per row from DiscardReasonProvider and exposed through
        /// AvailableReasons for the group-level dropdowns.
        /// </summary>
        List<DiscardReason> availableReasons;

        private string editRemark;
        private long? editSelectedGlobalReasonUid;
        private long? selectedGlobalReasonUid;

        /// <summary>
        /// Index is the row's position used by SelectCommand; cashier may be null, which leaves
        /// CashierName empty. When the record has no items, ProductItems, TotalAmountInfo and
        /// Remark stay null and the totals stay zero.
        /// </summary>
        public DiscardHistoryItemViewModel(DiscardInventoryVo discardInventoryVo, DiscardHistoryViewModel discardInventoryHistoryViewModel, int index, Cashier cashier)
        {
            this.parentViewModel = discardInventoryHistoryViewModel;
            this.Id = discardInventoryVo.id;
            this.OriginalDiscardInventoryId = discardInventoryVo.originalDiscardInventoryId;
            this.Index = index;
            this.Status = discardInventoryVo.status;
            this.SubmitType = discardInventoryVo.submitType;
            this.DateTimeInfo = discardInventoryVo.createdDateTime.ToString("yyyy/MM/dd HH:mm:ss");
            this.CashierName = cashier == null ? "" : cashier.Name;
            this.CashierPrintName = DiscardHistoryViewModel.FormatCashier(cashier);
            this.availableReasons = DiscardReasonProvider.GetReasons();
            if (discardInventoryVo.items != null && discardInventoryVo.items.Any())
            {
                var categories = CategoryManager.GetAllCategories();
                var productUnits = ObjectsContainer.GetObject<IProductUnitRepository>().GetAllProductUnits()?.ToList();
                // Products are fetched in one call by uid strings; lines whose product is not
                // returned are skipped below, so they get no row and count toward no total.
                var productUids = discardInventoryVo.items.Select(T => T.productUid.ToString()).ToList();
                var products = ProductManager.GetProductByUIds(productUids);

                List<DiscardHistoryProductItemViewModel> items = new List<DiscardHistoryProductItemViewModel>();
                int itemIndex = 1;
                TotalQuantity = decimal.Zero;
                //能不能看见售价
                bool isShow = true;
                foreach (var item in discardInventoryVo.items)
                {
                    var found = products.FirstOrDefault(T => T.uId == item.productUid);
                    if (found != null)
                    {
                        var category = categories?.FirstOrDefault(T => found.categoryUId == T.uid);
                        var unit = productUnits?.FirstOrDefault(T => T.UId == item.productUnitUid);
                        // itemIndex only advances for lines that produce a row, so row numbers
                        // stay consecutive (1, 2, 3) even when a product is missing.
                        var discardHistoryProductItem = new DiscardHistoryProductItemViewModel(item, found, category, unit, itemIndex++, parentViewModel.DiscardPriceTypes);
                        items.Add(discardHistoryProductItem);
                        // TotalQuantity adds raw quantities regardless of unit, and TotalAmount
                        // adds each child's Subtotal, which is quantity times the price the child
                        // chose (sell price for products in DiscardPriceTypes, buy price
                        // otherwise).
                        TotalQuantity += AppConvert.ToDecimal(item.quantity);
                        ProductCount += 1;
                        TotalAmount += discardHistoryProductItem.Subtotal;
                        // A child marks its price hidden with "*"; one hidden line is enough to
                        // mask the whole document amount as "**".
                        if (discardHistoryProductItem.ShowSellPrice.Equals("*")) 
                        {
                            isShow = false;
                        }
                    }
                }
                TotalAmountInfo = isShow ? AppConvert.ToMoney(TotalAmount) : "**";
                this.ProductItems = new ObservableCollection<DiscardHistoryProductItemViewModel>(items);
                Remark = discardInventoryVo.remarks;
            }
        }

        private DiscardHistoryViewModel parentViewModel { get; set; }
        /// <summary>
        /// List of product uids whose discard value uses the sell price; read by the children and
        /// by CommitEditState when pricing new lines.
        /// </summary>
        internal List<long> DiscardPriceTypes => parentViewModel.DiscardPriceTypes;

        /// <summary>
        /// Bound to the group-level global reason dropdown.
        /// </summary>
        public List<DiscardReason> AvailableReasons => availableReasons;

        /// <summary>
        /// Selected uid from the group-level global reason dropdown.
        /// </summary>
        public long? SelectedGlobalReasonUid
        {
            get => selectedGlobalReasonUid;
            set
            {
                if (selectedGlobalReasonUid != value)
                {
                    selectedGlobalReasonUid = value;
                    RaiseNotifyPropertyChanged(nameof(SelectedGlobalReasonUid));

                    // Pushes a chosen reason onto every line's EditReasonUid; clearing to null
                    // leaves the lines unchanged, and a later per-line change still overrides it.
                    if (value.HasValue && ProductItems != null)
                    {
                        foreach (var item in ProductItems)
                        {
                            item.EditReasonUid = value.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edited remark, seeded from Remark by InitializeEditState; in the status-100 path it is
        /// put before the localized note and the original date to form the new document's remarks.
        /// </summary>
        public string EditRemark
        {
            get => editRemark;
            set
            {
                if (editRemark != value)
                {
                    editRemark = value;
                    RaiseNotifyPropertyChanged(nameof(EditRemark));
                }
            }
        }

        /// <summary>
        /// Selected uid from the group-level edit reason dropdown. When changed, applies to all items.
        /// </summary>
        public long? EditSelectedGlobalReasonUid
        {
            get => editSelectedGlobalReasonUid;
            set
            {
                if (editSelectedGlobalReasonUid != value)
                {
                    editSelectedGlobalReasonUid = value;
                    RaiseNotifyPropertyChanged(nameof(EditSelectedGlobalReasonUid));

                    // Same fan-out as SelectedGlobalReasonUid; both dropdowns write the same
                    // EditReasonUid on the lines, so whichever is set last wins.
                    if (value.HasValue && ProductItems != null)
                    {
                        foreach (var item in ProductItems)
                        {
                            item.EditReasonUid = value.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 报损日期
        /// </summary>
        public string DateTimeInfo { get; set; }

        public string CashierName { get; set; }
        /// <summary>  报损者：显示 userid-username 用于打印  </summary>
        public string CashierPrintName { get; set; }

        public long Id { get; set; }
        /// <summary> Original discard inventory id for revision groups; null if no original </summary>
        public long? OriginalDiscardInventoryId { get; private set; }
        public int Index { get; set; }
        /// <summary>
        /// 0默认，100已提交，200已审核
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 上传类型，0离线上传单据，1在线审核单据
        /// </summary>
        public int SubmitType { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 总品数
        /// </summary>
        public int ProductCount { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        public decimal TotalQuantity { get; set; }

        /// <summary>
        /// 总成本
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Computed on each read from the lines' EditQuantity with no backing field, so views
        /// refresh it only when NotifyEditTotalsChanged raises the change, which each line triggers
        /// from its EditQuantity setter.
        /// </summary>
        public decimal EditTotalQuantity
        {
            get
            {
                if (ProductItems == null || !ProductItems.Any())
                {
                    return decimal.Zero;
                }

                return ProductItems.Sum(i => i.EditQuantity);
            }
        }

        internal void NotifyEditTotalsChanged()
        {
            RaiseNotifyPropertyChanged(nameof(EditTotalQuantity));
        }

        /// <summary>
        /// Must run before edits are shown: it links each line's Parent to this row (lines need it
        /// to recompute their edit subtotal) and resets every line's edit values to Quantity plus
        /// TotalReverseQuantity and the current reason.
        /// </summary>
        public void InitializeEditState()
        {
            EditRemark = Remark;

            if (ProductItems != null)
            {
                foreach (var item in ProductItems)
                {
                    item.Parent = this;
                    item.InitializeEditState();
                }

                // Don't pre-select the global reason dropdown; user may not need it.
                editSelectedGlobalReasonUid = null;
                // The field is written directly and the change raised by hand, so the dropdown
                // clears without passing through the setter's fan-out to the lines.
                RaiseNotifyPropertyChanged(nameof(EditSelectedGlobalReasonUid));
            }

            NotifyEditTotalsChanged();
        }

        /// <summary>
        /// Collects changes per line and returns with no prompt when nothing differs, then needs
        /// cashier authorization for the DiscardInventoryEdit key before submitting; when the
        /// submit fails with a message, the parent's alert shows it and the edit values stay as
        /// they were.
        /// </summary>
        public void CommitEditState()
        {
            // Determine if anything actually changed before showing the approval dialog
            bool hasChanges = false;
            var updateDiscardItems = new List<UpdateDiscardItem>();
            var addDiscardItems = new List<DiscardInventoryItem>();
            if (ProductItems != null)
            {
                foreach (var item in ProductItems)
                {
                    // Status 100 records are corrected by a new document of delta lines; any other
                    // status sends in-place updates of quantity and reason.
                    if (Status == 100)
                    {
                        // 待审核单：数量有变化时新增一条报损明细
                        var originalQuantity = item.Quantity + item.TotalReverseQuantity;
                        // Compare against the quantity after earlier corrections. Example:
                        // Quantity 5 with TotalReverseQuantity -2 gives 3; an edit to 4 adds a
                        // line of quantity 1, an edit to 1 adds -2. A reason change alone does not
                        // count as a change in this branch.
                        if (item.EditQuantity != originalQuantity)
                        {
                            hasChanges = true;
                            var discardItem = item.DiscardInventoryItem;
                            // Product prices are scaled by the unit's exchange quantity; with no
                            // exchange record the factor stays 1. Example: buyPrice 2.5 with an
                            // exchange quantity of 12 gives 30.
                            var productUnitExchange = InstanceFactory.Current.GetInstance<IProductUnitExchangeRepository>().GetProductUnitExchange(discardItem.productUid, discardItem.productUnitUid);
                            decimal exchangeQuantity = 1;
                            if (productUnitExchange != null)
                            {
                                exchangeQuantity = productUnitExchange.ExchangeQuantity;
                            }

                            var newItem = new DiscardInventoryItem
                            {
                                productUid = discardItem.productUid,
                                quantity = item.EditQuantity - originalQuantity,
                                productUnitUid = discardItem.productUnitUid,
                                buyPrice = item.BelongProduct.buyPrice * exchangeQuantity,
                                sellPrice = item.BelongProduct.sellPrice * exchangeQuantity,
                                reasonUid = item.EditReasonUid,
                                originalItemId = item.DiscardInventoryItem.id
                            };
                            if (PosClientContext.IndustryVersion == IndustryVersion.Baking)
                            {
                                // Baking edition only: the discard price follows the same sell/buy
                                // rule as the display, and the total is rounded to 2 decimals with
                                // banker's rounding, so 0.125 becomes 0.12 and 0.135 becomes 0.14.
                                newItem.discardInventoryPrice = DiscardPriceTypes.Contains(newItem.productUid) ? newItem.sellPrice : newItem.buyPrice;
                                newItem.discardInventoryTotalAmount = Math.Round((newItem.discardInventoryPrice ?? 0m) * newItem.quantity, 2, MidpointRounding.ToEven);
                            }

                            addDiscardItems.Add(newItem);
                        }
                    }
                    else if (item.EditQuantity != item.Quantity || item.EditReasonUid != item.ReasonUid)
                    {
                        // 已审核单：检测数量或原因是否有变化
                        hasChanges = true;
                        // Sends the full edited quantity, not a delta, together with the edited
                        // reason, keyed by the line's item id.
                        updateDiscardItems.Add(new UpdateDiscardItem()
                        {
                            itemId = item.DiscardInventoryItem.id,
                            productUnitUid = item.DiscardInventoryItem.productUnitUid,
                            quantity = item.EditQuantity,
                            reasonUid = item.EditReasonUid
                        });
                    }
                }
            }

            // Checked before authorization so an unchanged edit never prompts for a cashier.
            if (!hasChanges)
            {
                return;
            }

            long? modifyCashierUid = null;
            // A false result cancels the submit; modifyCashierUid is passed by ref and is later
            // recorded as the confirming or updating cashier.
            if (!ModuleMainCommon.CashierAuthentication(true, ref modifyCashierUid, new CashierAuthVerify(CashierAuthKey.DiscardInventoryEdit, true)))
            {
                return;
            }

            string msg = string.Empty;

            if (Status == 100)
            {
                // The new document is sent with submitType 1 and linked to this one through
                // originalDiscardInventoryId; its creator is the current cashier while the
                // authorizing cashier is stored separately.
                var discardInventoryRequest = new DiscardInventoryRequestModel
                {
                    cashierUid = Cashier.Current.UId,
                    confirmCashierUid = modifyCashierUid,
                    createdDateTime = DateTime.Now,
                    items = addDiscardItems,
                    remarks = $"{EditRemark}{LocalizeExtensions.Localize("已审核报损修改，原审核单的报损时间为")}{DateTimeInfo}",
                    submitType = 1,
                    originalDiscardInventoryId = this.Id
                };

                if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在提交报损单"), () =>
                {
                    return ObjectsContainer.GetObject<IDiscardInventoryServices>().AddDiscardInventory(discardInventoryRequest, ref msg);
                }))
                {
                    // On success the whole search reruns instead of patching this row, since the
                    // results now include a new document.
                    parentViewModel.SearchCommand.Execute(null);
                }
                else if (!string.IsNullOrEmpty(msg))
                {
                    parentViewModel.MessageController.Alert(LocalizeExtensions.Localize("提交报损记录失败") + msg);
                }
            }
            else
            {
                // 已审核单：调用更新接口
                if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在提交报损更新"), () =>
                {
                    // Falls back to the current cashier when authorization left no uid; each
                    // update request gets a fresh uid from UIdGenerator.
                    var updateDto = new UpdateDiscardRequestDto
                    {
                        cashierUid = modifyCashierUid ?? Cashier.Current.UId,
                        discardInventoryId = this.Id,
                        uid = UIdGenerator.CreateNew(),
                        updateItems = updateDiscardItems
                    };
                    var updateRequest = new UpdateDiscardRequestModel
                    {
                        updateDto = updateDto
                    };

                    return ObjectsContainer.GetObject<IDiscardInventoryServices>().UpdateDiscardInventories(updateRequest, ref msg);
                }))
                {
                    // Only after the service reports success are the lines' edit values copied
                    // into their committed fields, so a failed update leaves the shown data
                    // untouched.
                    foreach (var item in ProductItems)
                    {
                        item.CommitEditState();
                    }
                    // Also commit group-level summary values for the shell
                    TotalQuantity = ProductItems == null ? decimal.Zero : ProductItems.Sum(i => i.Quantity);
                    RaiseNotifyPropertyChanged(nameof(TotalQuantity));
                    TotalAmount = ProductItems == null ? decimal.Zero : ProductItems.Sum(i => i.Subtotal);
                    RaiseNotifyPropertyChanged(nameof(TotalAmount));
                    // The total stays "**" when the constructor masked it.
                    TotalAmountInfo = TotalAmountInfo == "**" ? "**" : AppConvert.ToMoney(TotalAmount);
                }
                else if (!string.IsNullOrEmpty(msg))
                {
                    parentViewModel.MessageController.Alert(LocalizeExtensions.Localize("更新报损记录失败") + msg);
                }
            }
        }

        /// <summary>
        /// Recomputes every line's TotalReverseQuantity from the group's reverse documents; call it
        /// before InitializeEditState so edit quantities start from the corrected amounts. Returns
        /// early, leaving values as they are, on a null group or no lines.
        /// </summary>
        public void ApplyApprovedEditGroup(DiscardInventoryGroupDto group)
        {
            if (group == null || ProductItems == null || !ProductItems.Any())
            {
                return;
            }

            // Reset first so lines without any matching reverse item end at zero rather than
            // keeping an old value.
            foreach (var item in ProductItems)
            {
                if (item != null)
                {
                    item.TotalReverseQuantity = decimal.Zero;
                }
            }

            var aggregateReverseQuantityByOriginalItemId = new Dictionary<long, decimal>();
            if (group.reverseDiscardInventories != null && group.reverseDiscardInventories.Any())
            {
                foreach (var reverseDiscard in group.reverseDiscardInventories)
                {
                    if (reverseDiscard == null || reverseDiscard.items == null)
                    {
                        continue;
                    }

                    foreach (var reverseItem in reverseDiscard.items)
                    {
                        if (reverseItem == null)
                        {
                            continue;
                        }

                        // 市调修正：只统计原始报损明细的反向操作数量
                        if (reverseItem.originalItemId.HasValue && reverseItem.originalItemId.Value > 0)
                        {
                            // Sums quantities per original item id; TryGetValue leaves
                            // existingValue at zero for a first entry. Example: reverse items for
                            // id 7 of -1 and -2 in two documents total -3.
                            var originalItemId = reverseItem.originalItemId.Value;
                            decimal existingValue;
                            aggregateReverseQuantityByOriginalItemId.TryGetValue(originalItemId, out existingValue);
                            aggregateReverseQuantityByOriginalItemId[originalItemId] = existingValue + reverseItem.quantity;
                        }
                    }
                }
            }

            decimal approvedReverseQuantity;
            foreach (var item in ProductItems)
            {
                if (item == null || item.DiscardInventoryItem == null)
                {
                    continue;
                }

                // Matches by the line's own item id, which is what the reverse items carry as
                // originalItemId.
                if (aggregateReverseQuantityByOriginalItemId.TryGetValue(item.DiscardInventoryItem.id, out approvedReverseQuantity))
                {
                    item.TotalReverseQuantity = approvedReverseQuantity;
                }
            }
        }

        private string totalAmountInfo;
        /// <summary>
        /// 总成本，若没有权限，显示**
        /// </summary>
        public string TotalAmountInfo
        {
            get
            {
                return totalAmountInfo;
            }
            set
            {
                totalAmountInfo = value;
                RaiseNotifyPropertyChanged(nameof(TotalAmountInfo));
            }
        }

        private ObservableCollection<DiscardHistoryProductItemViewModel> productItems;
        public ObservableCollection<DiscardHistoryProductItemViewModel> ProductItems 
        {
            get
            {
                return productItems;
            }
            set
            {
                productItems = value;
                RaiseNotifyPropertyChanged(nameof(ProductItems));
            }
        }


        private bool isSelect;
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged(nameof(IsSelect));
            }
        }

        public IViewCommand SelectCommand
        {
            get
            {
                // A new command is built on each read; executing it asks the parent to select the
                // row by Index.
                return new ActionCommand((obj) =>
                {
                    parentViewModel.SelectItem(this.Index);
                });
            }
        }

    }
}
