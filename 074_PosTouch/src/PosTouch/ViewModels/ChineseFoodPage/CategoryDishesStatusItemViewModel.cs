/*
 * Holds one category's dishes for a dish-status board, split into waiting and called lists, plus
 * two mutually exclusive "all" toggles. Each toggle command sets both flags through the public
 * properties, so both raise change notifications. The property setters alone clear the opposite
 * backing field without notifying for it. DishTagItemViewModel supplies each dish's label text.
 */
using PeltaLin.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 出菜看板出品部分类下菜品状态项视图模型。
    /// </summary>
    public class CategoryDishesStatusItemViewModel : Bindable
    {
        /// <summary>
        /// 分类名称。
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 分组名称。
        /// </summary>
        public string GroupName { get; set; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// 等出菜品列表
        /// </summary>
        public ObservableCollection<DishTagItemViewModel> WaitItems { get; set; } = new ObservableCollection<DishTagItemViewModel>();

        /// <summary>
        /// 叫起菜品列表
        /// </summary>
        public ObservableCollection<DishTagItemViewModel> CallItems { get; set; } = new ObservableCollection<DishTagItemViewModel>();

        /// <summary>
        /// 当前分类下所有菜品集合（等出菜品+叫起菜品）。
        /// </summary>
        public List<DishTagItemViewModel> AllItems = new List<DishTagItemViewModel>();

        /// <summary>
        /// Also written directly by the AllCallChecked setter, which skips this property's
        /// notification.
        /// </summary>
        private bool allWaitChecked;

        /// <summary>
        /// “全部等出”按钮选中状态。选中时取消“全部叫起”。
        /// </summary>
        public bool AllWaitChecked
        {
            get { return allWaitChecked; }
            set
            {
                allWaitChecked = value;
                // The opposite flag is cleared only on true, so both can be false but never both
                // true.
                if (value) allCallChecked = false;
                RaiseNotifyPropertyChanged(nameof(AllWaitChecked));
            }
        }

        private bool allCallChecked;

        /// <summary>
        /// “全部叫起”按钮选中状态。与“全部等出”保持互斥。
        /// </summary>
        public bool AllCallChecked
        {
            get { return allCallChecked; }
            set
            {
                allCallChecked = value;
                if (value) allWaitChecked = false;
                RaiseNotifyPropertyChanged(nameof(AllCallChecked));
            }
        }

        /// <summary>
        /// 切换“全部等出”。再次点击时取消等出和叫起的选中状态。
        /// </summary>
        public IViewCommand ToggleWaitCommand
        {
            get
            {
                // A new ActionCommand is built on every read of this property, and its parameter
                // is ignored.
                return new ActionCommand(obj =>
                {
                    // Example: wait true makes both false; wait false makes wait true and call
                    // false, whatever call was before.
                    if (AllWaitChecked)
                    {
                        AllWaitChecked = false;
                        // Going through the property rather than the field raises the
                        // AllCallChecked notification that the AllWaitChecked setter does not.
                        AllCallChecked = false;
                    }
                    else
                    {
                        AllWaitChecked = true;
                        AllCallChecked = false;
                    }
                });
            }
        }

        /// <summary>
        /// 切换“全部叫起”。再次点击时取消等出和叫起的选中状态。
        /// </summary>
        public IViewCommand ToggleCallCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Same as ToggleWaitCommand with roles swapped: a second press clears both,
                    // otherwise call is selected and wait cleared.
                    if (AllCallChecked)
                    {
                        AllCallChecked = false;
                        AllWaitChecked = false;
                    }
                    else
                    {
                        AllCallChecked = true;
                        AllWaitChecked = false;
                    }
                });
            }
        }
    }

    /// <summary>
    /// 单个菜品标签项。
    /// </summary>
    public class DishTagItemViewModel
    {
        /// <summary>
        /// 未出菜品详情的唯一标识。
        /// </summary>
        public long PendingOrderItemUid { get; set; }

        /// <summary>
        /// 菜品名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 菜品数量。
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 菜品显示标签：有菜品名称时显示“菜品名称 × 数量”，无菜品名称则显示空串。
        /// </summary>
        public string Caption
        {
            // Example: Name "Soup" with Quantity 1.50 gives "Soup × 1.50", since decimal keeps its
            // scale when formatted. A null or empty Name gives an empty string whatever the
            // Quantity.
            get { return !String.IsNullOrEmpty(Name) ? $"{Name} × {Quantity}" : String.Empty; }
        }
    }
}
