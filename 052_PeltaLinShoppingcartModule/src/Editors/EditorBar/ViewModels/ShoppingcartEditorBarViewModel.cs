/*
 * Drives the editor bar shown on the cashier screen. It holds the item view models, the setting
 * entries, the current cart and the owner window handle. LoadDatas rebuilds the items from
 * registered bar items and saved configs. UpdateShoppingcartInstance swaps the cart and its event
 * subscriptions. Cart and selection events fan out to every item, so each recomputes its caption,
 * visibility and enabled state. The bar also reloads on config-changed events and reapplies the
 * current cart on system-setting changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.ViewModels
{
    public class ShoppingcartEditorBarViewModel : Bindable
    {
        private readonly ObservableCollection<ShoppingcartEditorBarItemViewModel> _items = new ObservableCollection<ShoppingcartEditorBarItemViewModel>();
        private readonly ObservableCollection<ShoppingcartEditorBarSettingItemViewModel> _settings = new ObservableCollection<ShoppingcartEditorBarSettingItemViewModel>();
        public ShoppingcartEditorBarViewModel()
        {
            // A system setting change re-runs UpdateShoppingcartInstance with the same cart, so
            // every item re-evaluates IsVisible and Enable against the new settings.
            new SystenSettingChangedEvent().AddEventHandler((args) =>
            {
                this.UpdateShoppingcartInstance(ShoppingcartInstance);
            }, ThreadOption.PublisherThread, false);

            new ShoppingcartBarItemConfigChangedEvent().AddEventHandler((args) =>
            {
                // Config changes can arrive from the save worker thread, so the reload runs
                // through PeltalinApplication.Invoke because it changes a bound collection.
                PeltalinApplication.Invoke(()=>
                {
                    // BarOwner is reused, so reloaded items keep the handle from the last
                    // LoadDatas call made by the view.
                    LoadDatas(BarOwner);
                });
            }, ThreadOption.PublisherThread, false);
            // Settings are built once, here, from the IsChineseFood flag as it stands at
            // construction.
            LoadSettings();
        }

        public ObservableCollection<ShoppingcartEditorBarSettingItemViewModel> Settings
        {
            get { return this._settings; }
        }

        public ObservableCollection<ShoppingcartEditorBarItemViewModel> Items
        {
            get { return this._items; }
        }

        public IShoppingcart ShoppingcartInstance
        {
            get;
            private set;
        }

		public IntPtr BarOwner
		{
			get;
			private set;
		}

        internal void LoadSettings()
        {
            // Cleared first so repeated calls don't duplicate entries; outside ChineseFood the
            // list ends up empty.
            _settings.Clear();
            if (PosClientContext.IsChineseFood)
            {
                _settings.Add(new ShoppingcartEditorBarSettingItemViewModel()
                {
                    SettingKey = SystemSettingKey.CreatedTicketDoning,
                    DefaultValue = "",
                    EqualsValue = "0",
                    Caption = "压桌单"
                });
            }
        }

        internal void LoadDatas(IntPtr owner)
        {
			// Stored so a config-changed reload can rebuild the items with the same handle.
			this.BarOwner = owner;

            var barItems = InstanceFactory.Current.GetInstances<IShoppingcartEditorBarItem>();
            // The old view models are dropped and new ones are created, so any per-item state is
            // rebuilt from the items themselves.
            _items.Clear();
            var rep = InstanceFactory.Current.GetInstance<PeltaLin.Domain.Repositories.IShoppingcartBarItemConfigRepositoy>();
            var configs = rep.GetAll();
            // Same ordering rule as the sort page, so the bar follows the order saved there.
            foreach (var item in barItems.OrderBy(o => { return LoadSortNumber(o, configs.FirstOrDefault(p => p.Key == o.Id.ToString())); }).ToList())
            {
                var config = configs.FirstOrDefault(o => o.Key == item.Id.ToString());
                //控制此功能是否显示
                if (config != null && config.IsDisplay != 1)
                    continue;
                if (PosClientContext.IsChineseFood && config == null && item.Id == 24)
                {
                    //中餐的老用户没有配置“堂食消费”
                    continue;
                }
                var viewModel = new ShoppingcartEditorBarItemViewModel(item, this);
                // Each new view model gets the current cart at once, so IsVisible and IsEnabled
                // are set before display; with a null cart, items such as the coupon button report
                // disabled.
                viewModel.UpdateShoppingcartInstance(this.ShoppingcartInstance);
                // The handle is set on the underlying item; the coupon item, for one, sends it as
                // OwnerHandle in its event.
                viewModel.EditorBarItem.Owner = owner;
                _items.Add(viewModel);
            }
        }

        private int LoadSortNumber(IShoppingcartEditorBarItem editorBarItem, ShoppingcartBarItemConfig shoppingcartBarItemConfig)
        {
            if (shoppingcartBarItemConfig != null && shoppingcartBarItemConfig.SortNum > 0)
                return shoppingcartBarItemConfig.SortNum;
            return editorBarItem.DefaultSortNumber;
        }

        internal void UpdateShoppingcartInstance(IShoppingcart instance)
        {
            // The previous cart is kept so its handlers can be detached after the new one is
            // wired.
            var shoppingcart = ShoppingcartInstance;
            this.ShoppingcartInstance = instance;
            if (this.ShoppingcartInstance != null)
            {
                // New handlers are attached before the old ones are removed, so passing the same
                // cart again takes the count from 1 to 2 and back to 1, leaving it subscribed
                // exactly once.
                this.ShoppingcartInstance.ShoppingcartChanged += ShoppingcartInstance_ShoppingcartChanged;
                this.ShoppingcartInstance.SelectedItemChanged += ShoppingcartInstance_SelectedItemChanged;
            }

            foreach (var item in _items)
            {
                // Every item receives the instance, null included, and recomputes its visibility
                // and enabled state.
                item.UpdateShoppingcartInstance(instance);
            }

            if (shoppingcart != null)
            {
                shoppingcart.ShoppingcartChanged -= ShoppingcartInstance_ShoppingcartChanged;
                shoppingcart.SelectedItemChanged -= ShoppingcartInstance_SelectedItemChanged;
            }
        }

        void ShoppingcartInstance_ShoppingcartChanged(object sender, ShoppingcartChangedEventArgs e)
        {
            // Ignores events without args or without a cart, since there is nothing to recompute
            // from.
            if (e == null || e.Shoppingcart == null)
                return;
            // A cart change is handled as a reselection of the cart's current SelectedItem, so
            // items refresh through the same path as a selection.
            OnShoppingcartItemSelected(e.Shoppingcart, e.Shoppingcart.SelectedItem);
        }

        void ShoppingcartInstance_SelectedItemChanged(object sender, ShoppingcartItemSelectedEventArgs e)
        {
            OnShoppingcartItemSelected(e.Shoppingcart, e.SelectedItem);
        }

        private void OnShoppingcartItemSelected(V_Ticket shoppingcart, V_TicketItem selectedItem)
        {
            foreach (var item in _items)
            {
                item.OnShoppingcartItemSelected(shoppingcart, selectedItem);
            }
        }
    }
}
