/*
 * Holds one on/off flag per label column so bound views can show or hide each column. Each setter
 * stores its value and then raises a change notification named after its own property. All
 * thirteen flags start false and have no other logic or links between them.
 */
using PeltaLin.Core;

namespace PeltaLin.LabelPriceTagModule
{
  public  class ColumnVisibleControl: Bindable
    {
        /// <summary>
        /// Backing fields should be changed only through their properties, because writing a field
        /// directly raises no notification and bound views would keep showing the old state.
        /// </summary>
        private bool productName;

        public bool ProductName
        {
            get { return productName; }
            // The notification is raised even when the new value equals the old one, so setting
            // the same value twice notifies twice.
            set
            {
                productName = value;
                // This text must match the property name exactly, since a mismatch leaves bindings
                // on this column unrefreshed without any error.
                RaiseNotifyPropertyChanged("ProductName");
            }
        }
        private bool color;

        public bool Color
        {
            get { return color; }
            set
            {
                color = value;
                RaiseNotifyPropertyChanged("Color");
            }
        }
        private bool size;

        public bool Size
        {
            get { return size; }
            set
            {
                size = value;
                RaiseNotifyPropertyChanged("Size");
            }
        }
        private bool barcode;

        public bool Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
                RaiseNotifyPropertyChanged("Barcode");
            }
        }
        private bool categoryName;

        public bool CategoryName
        {
            get { return categoryName; }
            set
            {
                categoryName = value;
                RaiseNotifyPropertyChanged("CategoryName");
            }
        }
        private bool spec;

        public bool Spec
        {
            get { return spec; }
            set
            {
                spec = value;
                RaiseNotifyPropertyChanged("Spec");
            }
        }
        private bool unitName;

        public bool UnitName
        {
            get { return unitName; }
            set
            {
                unitName = value;
                RaiseNotifyPropertyChanged("UnitName");
            }
        }
        private bool cataNum;

        public bool CataNum
        {
            get { return cataNum; }
            set
            {
                cataNum = value;
                RaiseNotifyPropertyChanged("CataNum");
            }
        }

        private bool sellPrice;

        /// <summary>
        /// Like the others, SellPrice is independent: turning it on does not change PromotionPrice
        /// or any other flag.
        /// </summary>
        public bool SellPrice
        {
            get { return sellPrice; }
            set
            {
                sellPrice = value;
                RaiseNotifyPropertyChanged("SellPrice");
            }
        }
        private bool promotionName;

        public bool PromotionName
        {
            get { return promotionName; }
            set
            {
                promotionName = value;
                RaiseNotifyPropertyChanged("PromotionName");
            }
        }
        private bool promotionPrice;

        public bool PromotionPrice
        {
            get { return promotionPrice; }
            set
            {
                promotionPrice = value;
                RaiseNotifyPropertyChanged("PromotionPrice");
            }
        }

        private bool promotionDate;

        public bool PromotionDate
        {
            get { return promotionDate; }
            set
            {
                promotionDate = value;
                RaiseNotifyPropertyChanged("PromotionDate");
            }
        }
        private bool printNumber;

        /// <summary>
        /// To add a column, add a field and property in this same pattern, with the notification
        /// text equal to the new property's name.
        /// </summary>
        public bool PrintNumber
        {
            get { return printNumber; }
            set
            {
                printNumber = value;
                RaiseNotifyPropertyChanged("PrintNumber");
            }
        }
    }
}
