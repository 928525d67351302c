/*
 * Builds the settings list used to order and show or hide editor bar items, and saves it back.
 * LoadDatas takes every registered IShoppingcartEditorBarItem and all saved configs, orders the
 * items by saved or default sort number, skips id 1 and items not shown for this industry, and
 * seeds IsDisplay. SaveChanged writes the list in its current order with new sort numbers, then
 * raises a config-changed event that the bar view model reloads on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using System.Data;
using PeltaLin.Domain.Events;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.ViewModels
{
    public class ShoppingcartEditorBarSortViewModel : Bindable
    {
        private readonly ObservableCollection<ShoppingcartEditorBarItemViewModel> _items;

        public ShoppingcartEditorBarSortViewModel()
        {
            this._items = new ObservableCollection<ShoppingcartEditorBarItemViewModel>();          
        }

        internal void LoadDatas()
        {
            var barItems = InstanceFactory.Current.GetInstances<IShoppingcartEditorBarItem>();
            var rep = InstanceFactory.Current.GetInstance<IShoppingcartBarItemConfigRepositoy>();
            var configs = rep.GetAll();
            // Sort key: a positive saved SortNum wins, otherwise DefaultSortNumber; configs match
            // on the item id as a string. OrderBy is stable, so equal keys keep registration
            // order.
            foreach (var item in barItems.OrderBy(o => { return  LoadSortNumber(o,configs.FirstOrDefault(p=>p.Key==o.Id.ToString())); }).ToList())
            {
                if (item.Id == 1)//此功能在设置界面忽略
                    continue;
                //控制此功能是否显示该行业版本中
                if (!item.IndustryDisplay())
                    continue;
                var config = configs.FirstOrDefault(o => o.Key == item.Id.ToString());
                var viewModel = new ShoppingcartEditorBarItemViewModel(item, null);
                if (config != null)
                {
                    // With a saved row, only IsDisplay == 1 counts as shown; any other stored
                    // value leaves the entry unchecked.
                    viewModel.IsDisplay = config.IsDisplay == 1;
                }
                else if (PosClientContext.IsChineseFood && item.Id == 24)
                {
                    // For ChineseFood with no saved row, item 24 starts unchecked, matching the
                    // bar, which also leaves it out in that case. Other items without a row keep
                    // the value from IndustryDisplay, which is true here.
                    viewModel.IsDisplay = false;
                }
                _items.Add(viewModel);
            }
        }

        private int LoadSortNumber(IShoppingcartEditorBarItem editorBarItem, ShoppingcartBarItemConfig shoppingcartBarItemConfig)
        {
            // A SortNum of zero or less counts as unset, so the item's default order applies.
            if (shoppingcartBarItemConfig != null && shoppingcartBarItemConfig.SortNum > 0)
                return shoppingcartBarItemConfig.SortNum;
            return editorBarItem.DefaultSortNumber;
        }

        public bool SaveChanged(out string msg)
        {
            //保存设置
            try
            {

                var rep = InstanceFactory.Current.GetInstance<IShoppingcartBarItemConfigRepositoy>();
                // Numbering starts at 10 and is pre-incremented, so the first listed item saves
                // 11, the second 12, and so on; list position alone decides the stored order.
                var sortNum = 10;
                rep.SaveItems(this.Items.Select(o =>
                {
                    var config = new ShoppingcartBarItemConfig()
                    {
                        IsDisplay = (o.IsDisplay ? 1 : 0),
                        Key = o.EditorBarItem.Id.ToString(),
                        SortNum = ++sortNum
                    };
                    return config;

                }));
                //保存成功之后，发出数据更改的消息
                var eventhandler = new ShoppingcartBarItemConfigChangedEvent();
                // Reached only when SaveItems returns without throwing, so listeners reload only
                // after a completed save.
                eventhandler.RaiseEvent(new ShoppingcartBarItemConfigChangedArgs());
            }
            catch (Exception ex)
            {
                // Any exception, from saving or from raising the event, turns into a false return
                // with this message instead of propagating.
                msg = string.Format("保存失败！消息：{0}", ex.Message);
                return false;
            }
            msg = string.Empty;
            return true;
        }

        public ObservableCollection<ShoppingcartEditorBarItemViewModel> Items
        {
            get { return this._items; }
        }
    }
}
