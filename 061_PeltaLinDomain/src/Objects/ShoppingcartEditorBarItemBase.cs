/*
 * This is the base class for buttons on the cart editor bar. It stores the current cart instance,
 * the ticket and the selected item, and it decides from them whether the button is visible and
 * enabled. UpdateShoppingcartInstance sets all three at once, while OnShoppingcartItemSelected
 * only refreshes the ticket and the selected item. Subclasses supply OnClick and can override the
 * layout rectangle, the industry display rule, the default sort number and the shortcuts.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using cn.dalrerio.peltalin.checkout;
using System;
using System.Windows;
using System.Windows.Markup;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物车操作栏上的功能按钮
    /// </summary>
    public abstract class ShoppingcartEditorBarItemBase : Bindable, IShoppingcartEditorBarItem
    {
        /// <summary>
        /// This has the same 9999 value as GetIndustryDefaultSortNumber, but the two are separate:
        /// setting one does not change the other.
        /// </summary>
        public int DefaultSortNumber { get; set; } = 9999;

        public ShoppingcartEditorBarItemBase(int id, string caption)
		{
            Id = id;
            Caption = caption;
            // Every button starts with the shared button template. Because the setter is public, a
            // subclass or a caller can swap in another template.
            DataTemplateKey = "DataTemplate.ShoppingcartModule.EditorBar.EditorBarButton";
        }

        /// <summary>
        /// 去获取当前购物车中选中的商品项
        /// </summary>
		public V_TicketItem SelectedItem { get; private set; }
		
        /// <summary>
        /// 当前购物车
        /// </summary>
		public V_Ticket Shoppingcart { get; private set; }

        /// <summary>
        /// 当前购物车实例
        /// </summary>
		public IShoppingcart ShoppingcartInstance { get; private set; }

        /// <summary>
        /// 标识
        /// </summary>
		public int Id { get; private set; }

        /// <summary>
        /// 标题
        /// </summary>
		public string Caption { get; protected set; }

        /// <summary>
        /// 数据模板Key
        /// </summary>
        public string DataTemplateKey { get; set; }

        /// <summary>
        /// 拥有者
        /// </summary>
        public IntPtr Owner { get; set; }

        /// <summary>
        /// 某个购物车项被选中时触发
        /// </summary>
        /// <param name="shoppingcart"></param>
        /// <param name="selectedItem"></param>
        public virtual void OnShoppingcartItemSelected(V_Ticket shoppingcart, V_TicketItem selectedItem)
        {
            // ShoppingcartInstance is left as it is, so Enable and IsVisible still depend on an
            // earlier call to UpdateShoppingcartInstance.
            SelectedItem = selectedItem;
			Shoppingcart = shoppingcart;
        }

        /// <summary>
        /// 更新购物车实例
        /// </summary>
        /// <param name="instance"></param>
        public virtual void UpdateShoppingcartInstance(IShoppingcart instance)
        {
            ShoppingcartInstance = instance;
			// A null instance sets the ticket and the selected item to null as well, so Enable and
			// IsVisible both then return false.
			var ticket = instance?.Shoppingcart;
			Shoppingcart = ticket;
            SelectedItem = ticket?.SelectedItem;
        }

        /// <summary>
        /// 当前功能按钮点击
        /// </summary>
        public abstract void OnClick();

        /// <summary>
        /// 当前的按钮是否可用
        /// </summary>
        public virtual bool Enable()
        {
			// Both values are required. If only a cart instance is set and no item is selected,
			// the method returns false.
			return ShoppingcartInstance != null && SelectedItem != null;
        }

        /// <summary>
        /// 按钮默认的区域：宽96，高44
        /// </summary>
        public virtual Rect GetDesignRect() 
        {
            // The arguments are x = 0, y = 8, width = 96 and height 44, so the button sits 8 units
            // below the top of its slot.
            return new Rect(0, 8, 96, 44);
        }

        /// <summary>
        /// 行业上是否允许显示
        /// </summary>
        public virtual bool IndustryDisplay() 
        {
            return true;
        }

        /// <summary>
        /// 行业的默认排序
        /// </summary>
        /// <returns></returns>
        public virtual int GetIndustryDefaultSortNumber() { return 9999; }
        
        /// <summary>
        /// 行业默认的按钮快捷键
        /// </summary>
        /// <returns></returns>
        public virtual PeltaLinShortcutKeyInfo[] GetShortcutKeyInfos() { return null; }

        /// <summary>
        /// 是否可见
        /// </summary>
        public virtual bool IsVisible()
        {
            // Visibility does not depend on a selected item, so a button can be shown and still be
            // disabled. After the instance check, the industry rule decides.
            if (ShoppingcartInstance == null)
                return false;
            if (!IndustryDisplay())
                return false;
            return true;
        }
    }
}
