/*
 * Wraps one Product as a bindable item of a case pack and builds its display labels from the
 * product's name, spec, stock and base unit. The constructor reads the item count from a
 * CaseProductItemForRetail. Once CurrentCaseProductForPack links this item to its case view model,
 * every quantity change also sets that case's quantity to the item quantity divided by the case
 * Ratio. Each notifying setter raises a change event under its own property name.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch;

namespace PeltaLin.ProductPackModule.ViewModels
{
    public class CaseItemProductForPackViewModel : Bindable
    {
        public CaseItemProductForPackViewModel(Product p, CaseProductItemForRetail caseProducts)
        {
            // A non-empty attribute5 decides whether the product has specs, but the spec label is
            // built from attribute6.
            IsCaseItemProductHasSpecs = !string.IsNullOrEmpty(p.attribute5);
            if (IsCaseItemProductHasSpecs)
            {
                CaseItemProductName = string.Format(LocalizeExtensions.Localize("品名：{0}"), p.name);
                CaseItemProductSepcName = string.Format(LocalizeExtensions.Localize("规格：{0}"), p.attribute6);
            }
            else
            {
                // Without specs, the name label goes into the spec-name property and
                // CaseItemProductName stays null, so the view can show a single line.
                CaseItemProductSepcName = string.Format(LocalizeExtensions.Localize("品名：{0}"), p.name);
            }

            // Stock and unit are joined with no separator, so stock 30 with unit "pcs" gives
            // "30pcs".
            CaseItemProductStockInfo = string.Format("{0}{1}", p.stock, p.baseUnitName);
            CaseItemProductUid = p.uId;
            // The int cast truncates toward zero, so 2.7 becomes 2 before it is stored as a
            // decimal. No case is linked yet, so nothing propagates here.
            CaseItemProductQuantity = (int)caseProducts.caseItemProductQuantity;
            CaseItemProductUnit = p.baseUnitName;
            ProductName = p.name;
            Product = p;
        }

        public Product Product { get; set; }
        public string ProductName { get; set; }


        private string caseItemProductUnit;
        public string CaseItemProductUnit
        {
            get
            {
                return caseItemProductUnit;
            }
            set
            {
                caseItemProductUnit = value;
                RaiseNotifyPropertyChanged("CaseItemProductUnit");
            }
        }

        private bool isShowSpecSelectControl;
        public bool IsShowSpecSelectControl
        {
            get
            {
                return isShowSpecSelectControl;
            }
            set
            {
                isShowSpecSelectControl = value;
                RaiseNotifyPropertyChanged("IsShowSpecSelectControl");
            }
        }

        private bool isSelect;

        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }
        }

        public long CaseItemProductUid { get; set; }

        private string caseItemProductName;
        public string CaseItemProductName
        {
            get
            {
                return caseItemProductName;
            }
            set
            {
                caseItemProductName = value;
                RaiseNotifyPropertyChanged("CaseItemProductName");
            }
        }

        private string caseItemProductSepcName;
        public string CaseItemProductSepcName
        {
            get
            {
                return caseItemProductSepcName;
            }
            set
            {
                caseItemProductSepcName = value;
                RaiseNotifyPropertyChanged("CaseItemProductSepcName");
            }
        }

        private string caseItemProductStockInfo;
        public string CaseItemProductStockInfo
        {
            get
            {
                return caseItemProductStockInfo;
            }
            set
            {
                caseItemProductStockInfo = value;
                RaiseNotifyPropertyChanged("CaseItemProductStockInfo");
            }
        }

        private bool isCaseItemProductHasSpecs;
        public bool IsCaseItemProductHasSpecs
        {
            get
            {
                return isCaseItemProductHasSpecs;
            }
            set
            {
                isCaseItemProductHasSpecs = value;
                RaiseNotifyPropertyChanged("IsCaseItemProductHasSpecs");
            }
        }

        private decimal caseItemProductQuantity;
        /// <summary>
        /// Stores the item count and keeps the linked case quantity in step with it.
        /// </summary>
        public decimal CaseItemProductQuantity
        {
            get
            {
                return caseItemProductQuantity;
            }
            set
            {
                caseItemProductQuantity = value;
                if (CurrentCaseProductForPack != null)
                {
                    // Decimal division keeps fractions, so 18 items at Ratio 12 give 1.5 cases and
                    // 24 give 2. A Ratio of 0 makes this division throw DivideByZeroException.
                    CurrentCaseProductForPack.CaseProductQuantity = caseItemProductQuantity / CurrentCaseProductForPack.Ratio;
                }
                RaiseNotifyPropertyChanged("CaseItemProductQuantity");
            }
        }

        private CaseProductForPackViewModel currentCaseProductForPack;
        /// <summary>
        /// Stays null until another object assigns it. Only then do item quantity changes reach the
        /// case quantity.
        /// </summary>
        public CaseProductForPackViewModel CurrentCaseProductForPack
        {
            get
            {
                return currentCaseProductForPack;
            }
            set
            {
                currentCaseProductForPack = value;
                RaiseNotifyPropertyChanged("CurrentCaseProductForPack");
            }
        }
    }
}
