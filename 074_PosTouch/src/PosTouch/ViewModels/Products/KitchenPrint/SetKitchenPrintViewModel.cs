/*
 * Backs the window where the items of a ticket are set to delayed, immediate or kitchen-printed.
 * The constructor turns each ticket item into a SetKitchenPrintItem and then files those same
 * objects into category groups. A change made through a group row or through the flat list is
 * therefore visible in both views. The window-wide commands apply their rules to the flat list and
 * then ask each group to recompute its header flags, while the window-wide flags are set only by
 * the commands. The chosen sort mode is read from a system setting and written back to it.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PosTouch.ViewModels.Products.KitchenPrint
{
    /// <summary>
    /// 设置等叫和厨打窗口 - ViewModel
    /// 如果前端需要什么字段，在ViewModel这里增加就可以。
    /// </summary>
    public class SetKitchenPrintViewModel : Bindable
    {
        #region Private Fields

        private ICategoryRepository _categoryRepository;
        /// <summary>
        /// Loaded once in the constructor and used to name category groups. It is empty when the
        /// repository or its result is null.
        /// </summary>
        private List<Category> _allCategories;

        #endregion Private Fields

        #region Item Properties

        private List<SetKitchenPrintItem> setKitchenPrintItems;
        private ObservableCollection<SetKitchenPrintCategoryGroup> categoryGroupItems;
        /// <summary>
        /// The constructor sets this field directly from the setting, bypassing the CurrentSortMode
        /// setter, so loading does not write the setting back.
        /// </summary>
        private SortMode currentSortMode;

        /// <summary>
        /// 从系统设置加载排序方式
        /// </summary>
        private SortMode LoadSortModeFromSettings()
        {
            try
            {
                var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                string value = settingRepository.GetValue(SystemSettingKey.SetKitchenPrintSortMode, "0");
                // Only the stored value "1" selects ByCategory. The default "0" for an unset
                // setting, any other value and any exception while reading all give ByOrder.
                return value == "1" ? SortMode.ByCategory : SortMode.ByOrder;
            }
            catch
            {
                return SortMode.ByOrder;
            }
        }

        /// <summary>
        /// 保存排序方式到系统设置
        /// </summary>
        private void SaveSortModeToSettings(SortMode sortMode)
        {
            try
            {
                var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // The mode is stored as "0" or "1", the same encoding LoadSortModeFromSettings
                // reads. Failures while writing are swallowed, so the mode still changes for this
                // window even if it is not saved.
                string value = sortMode == SortMode.ByCategory ? "1" : "0";
                settingRepository.Set(SystemSettingKey.SetKitchenPrintSortMode, value, "设置等叫和厨打窗口排序方式（0=按点单，1=按分类）");
            }
            catch
            {
                // 保存失败时静默处理
            }
        }

        /// <summary>
        /// 构造函数 - 根据点单生成设置等叫与厨打的商品项
        /// </summary>
        /// <param name="v_Ticket">点单</param>
        public SetKitchenPrintViewModel(V_Ticket v_Ticket)
        {
            // 从系统设置加载保存的排序方式
            currentSortMode = LoadSortModeFromSettings();

            _categoryRepository = ObjectsContainer.GetObject<ICategoryRepository>();
            _allCategories = _categoryRepository?.GetALLCategorys()?.ToList() ?? new List<Category>();
            SetKitchenPrintItems = new List<SetKitchenPrintItem>();
            CategoryGroupItems = new ObservableCollection<SetKitchenPrintCategoryGroup>();
            // A null ticket, or one without items, leaves both collections empty and creates no
            // groups.
            if (v_Ticket != null)
            {
                if (v_Ticket.Items?.Any() == true)
                {
                    foreach (var item in v_Ticket.Items)
                    {
                        // The cast of AdditionalInfo throws InvalidCastException if it holds a
                        // non-null value of another type. With no additional info, the item
                        // defaults to kitchen-printed. Delayed and immediate both come from the
                        // single dish status, so at most one of them is true.
                        var setKitchenPrintItem = new SetKitchenPrintItem
                        {
                            TicketItem = item,
                            ProductName = item.Name,
                            ProductUId = item.ProductUId,
                            TableUId = v_Ticket.TableUId,
                            IsKitchenPrint = ((PendingOrderItemAdditionalInfo)item.AdditionalInfo)?.IsKitchenPrint ?? true,  // 优先使用前端传来的值
                            IsDelayedPrint = (item.DishesStatus == DishesStatus.DelayedProduction),
                            IsImmediately = (item.DishesStatus == DishesStatus.UrgentProduction),
                            IsPrintDelayedProductsEnabled = IsPrintDelayedProductsEnabled
                        };

                        // When additional info exists, this assigns the same value the initializer
                        // already read from it.
                        if (item.AdditionalInfo != null)
                            setKitchenPrintItem.IsKitchenPrint = ((PendingOrderItemAdditionalInfo)item.AdditionalInfo).IsKitchenPrint;

                        SetKitchenPrintItems.Add(setKitchenPrintItem);
                    }

                    // This call must come after the loop, because it looks up the
                    // SetKitchenPrintItem objects built there instead of creating new ones.
                    InitCategoryGroupItems(v_Ticket);
                }
            }
        }

        /// <summary>
        /// 初始化分类分组数据
        /// </summary>
        private void InitCategoryGroupItems(V_Ticket v_Ticket)
        {
            // Items whose BelongProduct is null fall under key 0, and the groups are ordered by
            // ascending category uid.
            var groups = v_Ticket.Items.GroupBy(item => item.BelongProduct?.categoryUId ?? 0)
                                       .OrderBy(g => g.Key);

            foreach (var group in groups)
            {
                var category = _allCategories.FirstOrDefault(c => c.uid == group.Key);
                // A key with no matching category is shown under the fallback name.
                string categoryName = category?.name ?? "未分类";

                var categoryGroup = new SetKitchenPrintCategoryGroup
                {
                    CategoryUId = group.Key,
                    CategoryName = categoryName,
                    IsExpanded = true,
                    Items = new ObservableCollection<SetKitchenPrintItem>()
                };

                foreach (var item in group)
                {
                    // Matching on TicketItem as well as ProductUId keeps two ticket lines of the
                    // same product as two separate rows in the group.
                    var printItem = SetKitchenPrintItems.FirstOrDefault(p => p.ProductUId == item.ProductUId && p.TicketItem == item);
                    if (printItem != null)
                    {
                        categoryGroup.Items.Add(printItem);
                    }
                }

                // Header flags are derived from the items' initial state. For example, a group
                // whose items all came with UrgentProduction starts with its immediate header
                // ticked.
                categoryGroup.UpdateAllSelectedState();
                CategoryGroupItems.Add(categoryGroup);
            }
        }

        /// <summary>
        /// 设置厨打商品列表
        /// </summary>
        public List<SetKitchenPrintItem> SetKitchenPrintItems
        {
            get => setKitchenPrintItems;
            set => RaiseNotifyPropertyChanged(ref setKitchenPrintItems, value);
        }

        /// <summary>
        /// 分类分组集合
        /// </summary>
        public ObservableCollection<SetKitchenPrintCategoryGroup> CategoryGroupItems
        {
            get => categoryGroupItems;
            set => RaiseNotifyPropertyChanged(ref categoryGroupItems, value);
        }

        /// <summary>
        /// 当前排序模式
        /// </summary>
        public SortMode CurrentSortMode
        {
            get => currentSortMode;
            set
            {
                // Assigning the current mode does nothing: nothing is saved and no notifications
                // are raised. A real change is saved at once, and then the two radio-button
                // properties, which derive from this value, are notified.
                if (currentSortMode != value)
                {
                    RaiseNotifyPropertyChanged(ref currentSortMode, value);
                    // 用户选择排序方式后，自动保存为系统默认设置
                    SaveSortModeToSettings(currentSortMode);
                    // 通知绑定刷新单选按钮状态
                    RaiseNotifyPropertyChanged(nameof(IsSortByOrder));
                    RaiseNotifyPropertyChanged(nameof(IsSortByCategory));
                }
            }
        }

        /// <summary>
        /// 按点单排序是否选中
        /// </summary>
        public bool IsSortByOrder
        {
            get => CurrentSortMode == SortMode.ByOrder;
            // Assigning false is ignored, so unchecking a radio button does not change the mode;
            // only checking the other button does.
            set { if (value) CurrentSortMode = SortMode.ByOrder; }
        }

        /// <summary>
        /// 按分类统计排序是否选中
        /// </summary>
        public bool IsSortByCategory
        {
            get => CurrentSortMode == SortMode.ByCategory;
            set { if (value) CurrentSortMode = SortMode.ByCategory; }
        }

        /// <summary>
        /// 切换到按点单排序命令
        /// </summary>
        public IViewCommand SwitchToOrderSortCommand =>
            new ActionCommand(_ => { CurrentSortMode = SortMode.ByOrder; });

        /// <summary>
        /// 切换到按分类统计排序命令
        /// </summary>
        public IViewCommand SwitchToCategorySortCommand =>
            new ActionCommand(_ => { CurrentSortMode = SortMode.ByCategory; });

        /// <summary>
        /// 更新所有商品分类分组的全体状态
        /// </summary>
        private void UpdateAllCategoryGroupState()
        {
            if (CategoryGroupItems == null) return;
            foreach (var group in CategoryGroupItems)
            {
                group.UpdateAllSelectedState();
            }
        }
        /// <summary>
        /// 全体延后打印选择状态
        /// </summary>
        private bool isAllDelayedPrint;

        public bool IsAllDelayedPrint
        {
            get => isAllDelayedPrint;
            set
            {
                // Any assignment to this property rewrites every item's delayed flag, and turning
                // it on also clears each item's immediate flag. AllImmediatelyCommand relies on
                // this when it sets the property to false.
                RaiseNotifyPropertyChanged(ref isAllDelayedPrint, value);

                SetKitchenPrintItems.ForEach(t =>
                {
                    t.IsDelayedPrint = isAllDelayedPrint;
                    if (isAllDelayedPrint)
                    {
                        t.IsImmediately = false;
                    }
                });
            }
        }

        /// <summary>
        /// This is always true, and its value is copied into each item at construction.
        /// </summary>
        public bool IsPrintDelayedProductsEnabled => true;

        /// <summary>
        /// 全体延后打印命令
        /// </summary>
        public IViewCommand AllDelayedPrintCommand => new ActionCommand((obj) =>
        {
            IsAllDelayedPrint = !IsAllDelayedPrint;
            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // The loop repeats what the setter has just done and adds the kitchen-print rule: when
            // the setting reads "0", turning delayed on clears kitchen print on every item.
            SetKitchenPrintItems.ForEach(t =>
            {
                t.IsDelayedPrint = IsAllDelayedPrint;
                if (IsAllDelayedPrint)
                {
                    t.IsImmediately = false;
                }
                if (settingRepository.GetValue(SystemSettingKey.ShowCallAndKitchenPrintConfigButton, "1") == "0" && IsAllDelayedPrint)
                {
                    t.IsKitchenPrint = false;
                }
            });
            // The window-wide kitchen-print flag is cleared whenever delayed is turned on, whether
            // or not the setting cleared the items' kitchen print.
            if (IsAllDelayedPrint)
            {
                IsAllKitchenPrint = false;
            }
            if (IsAllDelayedPrint)
            {
                IsAllImmediately = false;
            }
            // Only the group headers are recomputed from the items. The window-wide flags keep the
            // values assigned above.
            UpdateAllCategoryGroupState();
        });

        /// <summary>
        /// 全体厨打打印选择状态
        /// </summary>
        private bool isAllKitchenPrint;

        public bool IsAllKitchenPrint
        {
            get => isAllKitchenPrint;
            set => RaiseNotifyPropertyChanged(ref isAllKitchenPrint, value);
        }

        /// <summary>
        /// 全体厨打打印命令
        /// </summary>
        public IViewCommand AllKitchenPrintCommand => new ActionCommand((obj) =>
        {
            IsAllKitchenPrint = !IsAllKitchenPrint;

            // Sets kitchen print on every item to the new flag without changing delayed or
            // immediate.
            SetKitchenPrintItems.ForEach(t => t.IsKitchenPrint = IsAllKitchenPrint);
            UpdateAllCategoryGroupState();
        });

        /// <summary>
        /// 是否立刻
        /// </summary>
        private bool isAllImmediately;

        public bool IsAllImmediately
        {
            get => isAllImmediately;
            set => RaiseNotifyPropertyChanged(ref isAllImmediately, value);
        }

        /// <summary>
        /// 立刻命令
        /// </summary>
        public IViewCommand AllImmediatelyCommand => new ActionCommand((obj) =>
        {
            IsAllImmediately = !IsAllImmediately;

            SetKitchenPrintItems.ForEach(t =>
            {
                t.IsImmediately = IsAllImmediately;
                if (IsAllImmediately)
                {
                    t.IsDelayedPrint = false;
                    // Immediate implies kitchen printing, so every item's kitchen print is forced
                    // on. Turning immediate off changes only the immediate flag.
                    t.IsKitchenPrint = true;
                }
            });
            if (IsAllImmediately)
            {
                // Through the IsAllDelayedPrint setter, this also sets every item's delayed flag
                // to false.
                IsAllDelayedPrint = false;
            }
            UpdateAllCategoryGroupState();
        });

        #endregion Item Properties
    }
}
