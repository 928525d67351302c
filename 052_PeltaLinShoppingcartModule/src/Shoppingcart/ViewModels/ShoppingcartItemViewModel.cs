/*
 * Presents one cart ticket item as a bindable row. Init copies product and item values into
 * notifying properties, builds the spec text and a discount category, and wraps tags, guiders and
 * batch costs in child view models. User actions such as editing, removing and adding or removing
 * one unit are passed to the IShoppingcart. Only a successful edit refreshes this row in place, by
 * taking the returned item and running Init again. Selection goes both ways: setting IsSelected
 * tells the parent view model and the cart, while UpdateIsSelected changes only the displayed
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels
{
    /// <summary>
    /// 购物车项ViewModel
    /// </summary>
    public class ShoppingcartItemViewModel : Bindable
    {
        /// <summary>
        /// The item currently shown. A successful edit replaces it, and Init then runs again from
        /// the new item.
        /// </summary>
        protected internal V_TicketItem shoppingcartItem;
        protected IShoppingcart shoppingcart;

        /// <summary>
        /// Null when the two-argument item constructor is used; IsSelected then skips telling a
        /// parent.
        /// </summary>
        protected ShoppingcartViewModel shoppingcartViewModel; //反向关系

        //是否正在增加数量
        private bool isAddingOneUnit = false;

        
        /// <summary>
        /// Leaves shoppingcartItem unset and does not call Init, so every display property keeps
        /// its default and cart calls made from this object pass a null item.
        /// </summary>
        public ShoppingcartItemViewModel(IShoppingcart shoppingcart, ShoppingcartViewModel shoppingcartViewModel)
        {
            this.shoppingcartViewModel = shoppingcartViewModel;
            this.shoppingcart = shoppingcart;
        }
        /// <summary>
        /// Builds the row with no parent link, so selection changes reach the cart but no parent
        /// view model.
        /// </summary>
        public ShoppingcartItemViewModel(V_TicketItem shoppingcartItem, IShoppingcart shoppingcart)
        {
            this.shoppingcartItem = shoppingcartItem;
            this.shoppingcart = shoppingcart;
            Init(shoppingcartItem);
        }
        /// <summary>
        /// Sets both fields before Init, because Init reads this.shoppingcartItem for tags and
        /// batch costs.
        /// </summary>
        public ShoppingcartItemViewModel(V_TicketItem shoppingcartItem, IShoppingcart shoppingcart,ShoppingcartViewModel shoppingcartViewModel)
        {
            this.shoppingcartViewModel = shoppingcartViewModel;
            this.shoppingcartItem = shoppingcartItem;
            this.shoppingcart = shoppingcart;
            Init(shoppingcartItem);
        }

        /// <summary>
        /// 打开商品修改编辑器
        /// </summary>
        /// <returns></returns>
        public virtual void OpenItemEditor()
        {
            // UNKNOWN is passed as the checkout mode when the caller gives none.
            this.OpenItemEditor(ShoppingcartCheckoutMode.UNKNOWN);
        }


        /// <summary>
        /// 打开商品修改编辑器
        /// </summary>
        /// <returns></returns>
        public virtual void OpenItemEditor(ShoppingcartCheckoutMode checkoutMode)
        {
            V_TicketItem changeItem;
            // The cart returns true together with a replacement item; on false this row keeps its
            // current item and values.
            if (shoppingcart.OpenItemEditor(shoppingcartItem, false, checkoutMode, out changeItem))
            {
                this.shoppingcartItem = changeItem;
                this.Init(changeItem);
            }
        }

        /// <summary>
        /// 票据项移除
        /// </summary>
        public virtual void Remove()
        {
            // Only the cart is asked to remove the item; this object's fields and properties are
            // not changed here.
            shoppingcart.ItemRemove(shoppingcartItem);
        }

        private void Init(V_TicketItem shoppingcartItem)
        {
            // BelongProduct is dereferenced without a check, so the item must carry its product
            // before Init runs.
            Product itemProduct = shoppingcartItem.BelongProduct;

            // All values are assigned through their setters and raise change notifications, so
            // bindings refresh whenever the item is re-read.
            Name = itemProduct.name;
            SystemPrice = itemProduct.sellPrice;
            SalePrice = shoppingcartItem.PromotionalPrice;
            Quantity = shoppingcartItem.Quantity;
            Subtotal = shoppingcartItem.Subtotal;
            // Uses the fields just filled by SystemPrice and Quantity, so it must come after them:
            // a sellPrice of 12.50 with a quantity of 3 gives 37.50, whatever the promoted
            // Subtotal is.
            OriginalSubtotal = systemPrice * quantity;
            Remark = shoppingcartItem.Remark;
            this.ImagePath = itemProduct.path;

            // Reset to COMMON on each Init, so an edited item whose GroupUId is no longer positive
            // drops back from GROUPON.
            this.ProductType = ProductType.COMMON;
            if (shoppingcartItem.GroupUId > 0)
                this.ProductType = ProductType.GROUPON;

            // 规格赋值，attribute6为优先级最高，其次是attribute1、attribute2
            if (!String.IsNullOrEmpty(itemProduct.attribute6))
            {
                // A non-empty attribute6 is used as is and the other attributes are ignored.
                this.Spec = itemProduct.attribute6;
            }
            else if (itemProduct.attribute8 == "1")
            {
                // Reached only when attribute8 is "1". Empty values and the flag values "y" or "n"
                // are skipped, so "Red","n" gives "Red" and "Red","XL" gives "Red XL". When
                // neither branch applies, Spec is not assigned and keeps its earlier value.
                List<String> attributes = new List<string>();
                if (!String.IsNullOrEmpty(itemProduct.attribute1) 
                    && itemProduct.attribute1 != "y" && itemProduct.attribute1 != "n")
                {
                    attributes.Add(itemProduct.attribute1);
                }
                if (!String.IsNullOrEmpty(itemProduct.attribute2)
                    && itemProduct.attribute2 != "y" && itemProduct.attribute2 != "n")
                {
                    attributes.Add(itemProduct.attribute2);
                }
                this.Spec = String.Join(" ", attributes);
            }
            // A null source collection becomes an empty list, so bindings always get a list.
            this.ProductAttributes = this.shoppingcartItem.Tags?.Select(t => new ShoppingcartItemProductAttributeViewModel(t)).ToList() 
                ?? new List<ShoppingcartItemProductAttributeViewModel>();
            this.Guiders = shoppingcartItem.GuiderList?.Select(g => new ShoppingcartItemGuiderViewModel(g)).ToList()
                ?? new List<ShoppingcartItemGuiderViewModel>();

            this.BatchList = this.shoppingcartItem.batchCosts?.Select(b => new ShoppingcartItemBatchViewModel(b)).ToList()
             ?? new List<ShoppingcartItemBatchViewModel>();

            this.DiscountType = this.GetDiscountType(shoppingcartItem);
        }

        /// <summary>
        /// The order of the checks sets the priority. NONE is returned for no details or only
        /// ROUNDING entries, then product coupon, manual gift and promotion gift, and PROMOTION for
        /// anything else. For example ROUNDING plus PROMOTION_GIFT gives GIFT, and ROUNDING plus
        /// any other type gives PROMOTION.
        /// </summary>
        private DiscountType GetDiscountType(V_TicketItem item)
        {
            if (item.DiscountDetails == null || item.DiscountDetails.Count == 0 || item.DiscountDetails.All(o => o.discountType == "ROUNDING"))
                return DiscountType.NONE;

            if (item.DiscountDetails.Any(o => o.discountType == "CUSTOMER_PASS_PRODUCT_DISCOUNT"))
                return DiscountType.PRODUCT_COUPON;

            if (item.DiscountDetails.Any(o => o.discountType == "ITEM_MANUAL_GIFT"))
                return DiscountType.ITEM_MANUAL_GIFT;

            if (item.DiscountDetails.Any(o => o.discountType == "PROMOTION_GIFT"))
                return DiscountType.GIFT;

            return DiscountType.PROMOTION;
        }

        /// <summary>
        /// 是否选中的，获取和设置属性操作会同时影响界面上和数据上本项是不是选中状态
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// Both the parent notice and the cart update run on every set, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                this.RaiseNotifyPropertyChanged(ref isSelected, value, "IsSelected");
                if (shoppingcartViewModel != null)
                    shoppingcartViewModel.OnSelectedItem(this);

                SetShoppingcartSelectedItem(); // 如果CheckStandPage页面多次切换到购物车
            }
        }

        /// <summary>
        /// Virtual so derived rows can change how selection reaches the cart; it does nothing when
        /// no cart is attached.
        /// </summary>
        protected virtual void SetShoppingcartSelectedItem()
        {
            if (shoppingcart != null)
                shoppingcart.SetSelectedItem(this.shoppingcartItem);
        }
        /// <summary>
        /// 更新是否选中的状态但更新后不影响数据上本项是不是选中的状态
        /// </summary>
        /// <param name="isSelected"></param>
        internal void UpdateIsSelected(bool isSelected)
        {
            // Changes only the displayed flag. It does not call OnSelectedItem or the cart, so a
            // parent can sync the rows without being called back.
            this.RaiseNotifyPropertyChanged(ref this.isSelected, isSelected, "IsSelected");
        }

        /// <summary>
        /// 更新购物车信息
        /// </summary>
        /// <param name="shoppingcart"></param>
        protected internal virtual void UpdateShoppingcart(IShoppingcart shoppingcart)
        {
            // Only the reference is swapped; the item and the displayed values are not read again.
            this.shoppingcart = shoppingcart;
        }

        //属性
        private IEnumerable<ShoppingcartItemProductAttributeViewModel> productAttributes;
        private IEnumerable<ShoppingcartItemGuiderViewModel> guiders;
        private IEnumerable<ShoppingcartItemBatchViewModel> batchList;
        private string name;
        private decimal quantity;
        /// <summary>
        /// Init never sets Pieces; it changes only through its setter.
        /// </summary>
        private int pieces;
        private decimal salePrice;
        private decimal systemPrice;
        private decimal subtotal;
        private decimal originalSubtotal;
        private string spec;
        private string remark;
        private string imagePath;
        private DiscountType discountType;
        private ProductType productType;

        public IEnumerable<ShoppingcartItemProductAttributeViewModel> ProductAttributes
        {
            get { return productAttributes; }
            // Raises the change notice on every assignment, unlike the ref-based setters used by
            // Guiders and BatchList.
            set { 
                productAttributes = value;
                RaiseNotifyPropertyChanged("ProductAttributes");
            }
        }

        public IEnumerable<ShoppingcartItemGuiderViewModel> Guiders
        {
            get { return guiders; }
            set
            {
                this.RaiseNotifyPropertyChanged(ref guiders, value, "Guiders");
            }
        }


        public IEnumerable<ShoppingcartItemBatchViewModel> BatchList
        {
            get { return batchList; }
            set
            {
                this.RaiseNotifyPropertyChanged(ref batchList, value, "BatchList");
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        public virtual decimal Quantity
        {
            get { return quantity; }
            set 
            {
                quantity = value;
                RaiseNotifyPropertyChanged("Quantity");
            }
        }

        public int Pieces
        {
            get { return pieces; }
            set
            {
                pieces = value;
                RaiseNotifyPropertyChanged("Pieces");
            }        
        }

        public decimal SalePrice
        {
            get { return salePrice; }
            set
            {
                salePrice = value;
                RaiseNotifyPropertyChanged("SalePrice");
            }
        }

        public decimal SystemPrice
        {
            get { return systemPrice; }
            set
            {
                systemPrice = value;
                RaiseNotifyPropertyChanged("SystemPrice");
            }
        }

        public decimal Subtotal
        {
            get { return subtotal; }
            set
            {
                subtotal = value;
                RaiseNotifyPropertyChanged("Subtotal");
            }
        }

        public decimal OriginalSubtotal
        {
            get { return this.originalSubtotal; }
            set
            {
                this.RaiseNotifyPropertyChanged(ref this.originalSubtotal, value, "OriginalSubtotal");
            }
        }

        public string Spec
        {
            get { return spec; }
            set
            {
                this.RaiseNotifyPropertyChanged(ref this.spec, value, "Spec");
            }
        }

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                imagePath = value;
                RaiseNotifyPropertyChanged("ImagePath");
            }
        }

        public DiscountType DiscountType
        {
            get { return this.discountType; }
            set
            {
                this.discountType = value;
                this.RaiseNotifyPropertyChanged("DiscountType");
            }
        }

        public ProductType ProductType
        {
            get
            {
                return this.productType;
            }
            set
            {
                this.productType = value;
                RaiseNotifyPropertyChanged("ProductType");
            }
        }

        /// <summary>
        /// 移除一个件数
        /// </summary>
        /// <param name="owner"></param>
        public virtual void OnRemoveOneUnit(IntPtr owner)
        {
            // Marks this item as the cart's selected item before the cart is asked to change its
            // quantity.
            SetShoppingcartSelectedItem(); // 如果CheckStandPage页面多次切换到购物车

            if(shoppingcart!=null)
            {
                String msg;
                // Always uses NORMAL mode. A failure that comes with a message is shown through
                // the IMessageController from InstanceFactory, and a failure without a message is
                // silent.
                bool result = shoppingcart.RemoveOneUnitProduct(shoppingcartItem, ShoppingcartCheckoutMode.NORMAL, out msg);
                if (!result && !String.IsNullOrEmpty(msg))
                {
                    IMessageController mc = InstanceFactory.Current.GetInstance<IMessageController>();
                    mc.Alert(msg);
                }

            }
        }


        /// <summary>
        /// 增加一个件数
        /// </summary>
        /// <param name="owner"></param>
        public virtual void OnAddOneUnit(IntPtr owner)
        {
            // Guards against re-entry on this object: a call that comes in while an earlier one is
            // still running returns at once, without selecting the item or calling the cart.
            if (isAddingOneUnit)
                return;

            isAddingOneUnit = true;
            try
            {
                SetShoppingcartSelectedItem(); // 如果CheckStandPage页面多次切换到购物车


                if (shoppingcart != null)
                {
                    String msg;
                    // Uses the same NORMAL mode and alert handling as removing one unit.
                    bool result = shoppingcart.AddOneUnitProduct(shoppingcartItem, ShoppingcartCheckoutMode.NORMAL, out msg);
                    if (!result && !String.IsNullOrEmpty(msg))
                    {
                        IMessageController mc = InstanceFactory.Current.GetInstance<IMessageController>();
                        mc.Alert(msg);
                    }

                }
            }
            finally
            {
                // Cleared in finally, so an exception from the cart or the alert does not leave
                // adding blocked for this row.
                isAddingOneUnit = false;
            }
        }

    }
}
