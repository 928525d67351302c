/*
 * Represents one product category in the kitchen-print settings window and holds the
 * SetKitchenPrintItem objects of that category. Its three header flags show whether every item is
 * delayed, immediate or kitchen-printed. Each header command toggles its flag and pushes the new
 * value onto all items, applying the same exclusions an item applies to itself. It then calls
 * UpdateAllSelectedState, which recomputes the three flags from the items. Items must be assigned
 * before any command runs, because the commands enumerate it directly.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PosTouch.ViewModels.Products.KitchenPrint
{
    /// <summary>
    /// 厨打设置 - 商品分类分组
    /// </summary>
    public class SetKitchenPrintCategoryGroup : Bindable
    {
        #region Item Properties

        /// <summary>
        /// 分类Uid
        /// </summary>
        public long CategoryUId { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        private string categoryName;

        public string CategoryName
        {
            get => categoryName;
            set => RaiseNotifyPropertyChanged(ref categoryName, value);
        }

        /// <summary>
        /// 是否展开
        /// </summary>
        private bool isExpanded = true;

        /// <summary>
        /// Groups start expanded, and SetKitchenPrintViewModel also sets this to true explicitly
        /// when it builds a group.
        /// </summary>
        public bool IsExpanded
        {
            get => isExpanded;
            set => RaiseNotifyPropertyChanged(ref isExpanded, value);
        }

        /// <summary>
        /// 该分类下的商品项
        /// </summary>
        private ObservableCollection<SetKitchenPrintItem> items;

        public ObservableCollection<SetKitchenPrintItem> Items
        {
            get => items;
            set => RaiseNotifyPropertyChanged(ref items, value);
        }

        /// <summary>
        /// 该分类下延后打印全体选择状态
        /// </summary>
        private bool isCategoryAllDelayedPrint;

        public bool IsCategoryAllDelayedPrint
        {
            get => isCategoryAllDelayedPrint;
            set => RaiseNotifyPropertyChanged(ref isCategoryAllDelayedPrint, value);
        }

        /// <summary>
        /// 该分类下立刻全体选择状态
        /// </summary>
        private bool isCategoryAllImmediately;

        public bool IsCategoryAllImmediately
        {
            get => isCategoryAllImmediately;
            set => RaiseNotifyPropertyChanged(ref isCategoryAllImmediately, value);
        }

        /// <summary>
        /// 该分类下厨打全体选择状态
        /// </summary>
        private bool isCategoryAllKitchenPrint;

        public bool IsCategoryAllKitchenPrint
        {
            get => isCategoryAllKitchenPrint;
            set => RaiseNotifyPropertyChanged(ref isCategoryAllKitchenPrint, value);
        }

        /// <summary>
        /// 展开/收起命令
        /// </summary>
        public IViewCommand ToggleExpandCommand => new ActionCommand((obj) =>
        {
            // Each read of a command property builds a new ActionCommand. All state lives in the
            // group's fields, so separate instances behave alike.
            IsExpanded = !IsExpanded;
        });

        /// <summary>
        /// 该分类全部延后打印命令
        /// </summary>
        public IViewCommand CategoryAllDelayedPrintCommand => new ActionCommand((obj) =>
        {
            IsCategoryAllDelayedPrint = !IsCategoryAllDelayedPrint;
            // The setting is read on each run of the command. When it reads "0", turning delayed
            // print on also turns kitchen print off for every item. Any other value, including the
            // default "1" when the setting is unset, leaves kitchen print as it was.
            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            foreach (var item in Items)
            {
                item.IsDelayedPrint = IsCategoryAllDelayedPrint;
                if (IsCategoryAllDelayedPrint)
                {
                    item.IsImmediately = false;
                }
                if (settingRepository.GetValue(SystemSettingKey.ShowCallAndKitchenPrintConfigButton, "1") == "0" && IsCategoryAllDelayedPrint)
                {
                    item.IsKitchenPrint = false;
                }
            }
            // Delayed and immediate exclude each other, so turning delayed on clears the immediate
            // header. Turning delayed off leaves the immediate state of the items and the header
            // unchanged.
            if (IsCategoryAllDelayedPrint)
            {
                IsCategoryAllImmediately = false;
            }
            // With a non-empty list, this also recomputes the kitchen-print header, which turns
            // false if the setting has just cleared kitchen print on every item.
            UpdateAllSelectedState();
        });

        /// <summary>
        /// 该分类全部立刻命令
        /// </summary>
        public IViewCommand CategoryAllImmediatelyCommand => new ActionCommand((obj) =>
        {
            IsCategoryAllImmediately = !IsCategoryAllImmediately;
            foreach (var item in Items)
            {
                item.IsImmediately = IsCategoryAllImmediately;
                if (IsCategoryAllImmediately)
                {
                    item.IsDelayedPrint = false;
                    // Immediate production implies kitchen printing, so the kitchen-print header
                    // ends up true after the recompute below.
                    item.IsKitchenPrint = true;
                }
            }
            if (IsCategoryAllImmediately)
            {
                IsCategoryAllDelayedPrint = false;
            }
            UpdateAllSelectedState();
        });

        /// <summary>
        /// 该分类全部厨打命令
        /// </summary>
        public IViewCommand CategoryAllKitchenPrintCommand => new ActionCommand((obj) =>
        {
            IsCategoryAllKitchenPrint = !IsCategoryAllKitchenPrint;
            foreach (var item in Items)
            {
                item.IsKitchenPrint = IsCategoryAllKitchenPrint;
            }
            UpdateAllSelectedState();
        });

        #endregion Item Properties

        /// <summary>
        /// 批量更新该分类下商品的状态
        /// </summary>
        public void UpdateAllSelectedState()
        {
            // A null or empty list leaves the header flags unchanged. Without this check, All
            // would return true on an empty list and tick all three headers.
            if (Items == null || Items.Count == 0) return;

            // Each header is the AND of its items. For example, with three items of which two are
            // kitchen-printed, IsCategoryAllKitchenPrint becomes false.
            IsCategoryAllDelayedPrint = Items.All(i => i.IsDelayedPrint);
            IsCategoryAllImmediately = Items.All(i => i.IsImmediately);
            IsCategoryAllKitchenPrint = Items.All(i => i.IsKitchenPrint);
        }
    }
}
