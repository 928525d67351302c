/*
 * Wraps one product as a selectable, bindable item for the label and price-tag screen. Name,
 * barcode, price and stock text are computed from CurrProduct on every read. Stock display also
 * depends on ParentModel, so both must be set before a view binds. ClickCommand toggles selection
 * through SetItemSelected, which raises the change notification; the picture properties notify
 * when assigned.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.LabelPriceTagModule
{
    public class SinglePItemViewModel : Core.Bindable
    {
        #region Public Properties
        public Product CurrProduct { get; set; }
        /// <summary>
        /// The derived getters use CurrProduct without a null check, so it must be assigned before
        /// any binding reads them.
        /// </summary>
        public long Uid { get { return CurrProduct.uId; } }
        public string Name 
        {
            get
            {
                // For catering or rice industry versions, attribute1 and attribute2 are appended
                // in parentheses when they are not empty, "y" or "n"; e.g. "Noodles" with
                // attributes "Spicy" and "y" gives "Noodles(Spicy)".
                string n = CurrProduct.name;
                //products of catering industry attached identifier which represent taste attribute and cooking method attribute
                if (PosClientContext.IndustryVersion == IndustryVersion.Catering||
                    PosClientContext.IndustryVersion == IndustryVersion.Rice)
                { 
                    List<string> l=new List<string>();
                    string s = "";
                    if(!string.IsNullOrEmpty(CurrProduct.attribute1)&&
                        CurrProduct.attribute1!="y"&&
                        CurrProduct.attribute1!="n")
                        {
                            l.Add(CurrProduct.attribute1);
                        }
                     if(!string.IsNullOrEmpty(CurrProduct.attribute2)&&
                        CurrProduct.attribute2!="y"&&
                        CurrProduct.attribute2!="n")
                    {
                        l.Add(CurrProduct.attribute2);
                    }
                     // Skipping the parentheses when nothing qualified keeps the name unchanged
                     // rather than appending "()".
                     if (l.Count > 0)
                     {
                         s = "(" + string.Join(",", l) + ")";
                     }
                     n += s;
                }
                return n; 
            }
        }
        /// <summary>
        /// The series follows a hyphen only when present, e.g. barcode 690123 with series 02 gives
        /// "690123-02".
        /// </summary>
        public string Barcode { get { return CurrProduct.barcode +(string.IsNullOrEmpty(CurrProduct.series)?"":("-"+CurrProduct.series)); } }
        public string Price { get { return PosTouch.AppConvert.ToMoney(CurrProduct.sellPrice,false); } }
        /// <summary>
        /// When the parent hides stock, "*" replaces the quantity after the localized label.
        /// </summary>
        public string Stock { get { return LocalizeExtensions.Localize("库存") + (ParentModel.IsShowStock?CurrProduct.stock.ToString():"*"); } }
        #endregion
        #region Properties
        public ScreenSinglePViewModel ParentModel { get; set; }
        private bool isProductPicNull;
        public bool IsProductPicNull
        {
            get { return isProductPicNull; }
            set
            {
                isProductPicNull = value;
                RaiseNotifyPropertyChanged("IsProductPicNull");
            }
        }
        private string productPicSource;
        public string ProductPicSource 
        { 
            get { return productPicSource; }
            set 
            {
                productPicSource = value;
                RaiseNotifyPropertyChanged("ProductPicSource");
            }
        }
        /// <summary>
        /// This setter raises no notification; change selection through SetItemSelected so bound
        /// views update.
        /// </summary>
        public bool IsSelected { get; set; }
        #endregion
        #region Commands
        public Core.IViewCommand ClickCommand
        {
            get
            {
                // A new command is built on each read, and each execution flips the current
                // selection.
                return new Core.ActionCommand(
                    p =>
                    {
                        SetItemSelected(!IsSelected);
                    }
                    );
            }
        }
        #endregion
        #region Public Methods
        internal void SetItemSelected(bool isSelected)
        {
            IsSelected = isSelected;
            RaiseNotifyPropertyChanged("IsSelected");
        }
        #endregion
    }
}
