/*
 * View-model classes for a third coupon editor. ThirdCouponViewModel holds a caption, a code, a
 * quantity with bounds (1 and 999 by default) and product groups, each of which has a caption and
 * a product list. Only the Quantity and Groups setters call RaiseNotifyPropertyChanged. Quantity
 * is stored as given and is not checked against MinQuantity or MaxQuantity.
 */
using PeltaLin.Core;
using System.Collections.Generic;

namespace PeltaLin.ShoppingcartModule.Editors.ThirdCouponEditor.ViewModels
{
    public class ThirdCouponProduct : Bindable
    {
        public ThirdCouponProduct()
        {
        }
    }

    public class ThirdCouponProductGroup : Bindable
    {
        public string Caption { get; set; }

        public IEnumerable<ThirdCouponProduct> Products { get; set; }
    }

    public class ThirdCouponViewModel : Bindable, IThirdCouponEditor
    {
        /// <summary>
        /// MinQuantity and MaxQuantity read and write these public fields, so a change through
        /// either the field or the property shows in both.
        /// </summary>
        public decimal minQuantity = 1;
        public decimal maxQuantity = 999;

        public ThirdCouponViewModel()
        {
        }

        public string Caption { get; set; }

        public string Code { get; set; }

        private decimal quantity;
        
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                RaiseNotifyPropertyChanged("Quantity");
            }
        }
        public decimal MinQuantity {
            get { return minQuantity; }
            set { minQuantity = value; }
        }

        public decimal MaxQuantity
        {
            get { return maxQuantity; }
            set { maxQuantity = value; }
        }
        private IEnumerable<ThirdCouponProductGroup> groups;

        public IEnumerable<ThirdCouponProductGroup> Groups
        {
            get { return groups; }
            set
            {
                groups = value;
                RaiseNotifyPropertyChanged("Groups");
            }
        }
    }
}
