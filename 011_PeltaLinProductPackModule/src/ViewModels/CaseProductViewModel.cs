/*
 * Models a case product whose quantity counts cases, and multiplies it by ratio to drive a linked
 * CaseItemProductViewModel's item count. The constructor's qty parameter is the items-per-case
 * ratio, not a quantity. The case quantity always starts at 1. Propagation only happens after
 * CurrentCaseItemProduct has been assigned. Name labels follow the same rule as the pack item view
 * model: a non-empty attribute5 shows separate name and spec lines, otherwise one name line.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ProductPackModule.ViewModels
{
    public class CaseProductViewModel : Bindable
    {
        public CaseProductViewModel(Product p, decimal qty)
        {
            IsCaseProductHasSpecs = !string.IsNullOrEmpty(p.attribute5);
            if (IsCaseProductHasSpecs)
            {
                CaseProductName = string.Format(LocalizeExtensions.Localize("品名：{0}"), p.name);
                CaseProductSepcName = string.Format(LocalizeExtensions.Localize("规格：{0}"), p.attribute6);
            }
            else
            {
                CaseProductSepcName = string.Format(LocalizeExtensions.Localize("品名：{0}"), p.name);
            }

            CaseProductStockInfo = string.Format("{0}{1}", p.stock, p.baseUnitName);
            // Runs before ratio is assigned, but no item is linked yet, so the zero ratio is never
            // used here.
            CaseProductQuantity = 1;
            // qty is kept as ratio, so a case of 12 starts with quantity 1 and ratio 12.
            ratio = qty;
            CaseProductUid = p.uId;
            CaseProductUnit = p.baseUnitName;
            ProductName = p.name;
            Product = p;
        }

        public Product Product { get; set; }
        public string ProductName { get; set; }
        public string CaseProductUnit { get; set; }
        /// <summary>
        /// Holds the items per case that the case quantity setter multiplies by.
        /// </summary>
        public decimal ratio { get; set; }

        private string caseProductName;
        public string CaseProductName
        {
            get
            {
                return caseProductName;
            }
            set
            {
                caseProductName = value;
                RaiseNotifyPropertyChanged("CaseProductName");
            }
        }

        private string caseProductSepcName;
        public string CaseProductSepcName
        {
            get
            {
                return caseProductSepcName;
            }
            set
            {
                caseProductSepcName = value;
                RaiseNotifyPropertyChanged("caseProductSepcName");
            }
        }

        private string caseProductStockInfo;
        public string CaseProductStockInfo
        {
            get
            {
                return caseProductStockInfo;
            }
            set
            {
                caseProductStockInfo = value;
                RaiseNotifyPropertyChanged("CaseProductStockInfo");
            }
        }

        private bool isCaseProductHasSpecs;
        public bool IsCaseProductHasSpecs
        {
            get
            {
                return isCaseProductHasSpecs;
            }
            set
            {
                isCaseProductHasSpecs = value;
                RaiseNotifyPropertyChanged("IsCaseProductHasSpecs");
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

        public long CaseProductUid { get; set; }

        private decimal caseProductQuantity;
        public decimal CaseProductQuantity
        {
            get
            {
                return caseProductQuantity;
            }
            set
            {
                caseProductQuantity = value;
                if (CurrentCaseItemProduct != null)
                {
                    // Example: 3 cases at ratio 12 set the linked item's quantity to 36. Assigning
                    // the link later does not copy the current quantity across. That only happens
                    // on the next quantity set.
                    CurrentCaseItemProduct.CaseItemProductQuantity = caseProductQuantity * ratio;
                }
                RaiseNotifyPropertyChanged("CaseProductQuantity");
            }
        }

        private CaseItemProductViewModel currentCaseItemProduct;
        /// <summary>
        /// When this is null, case quantity changes update only this view model.
        /// </summary>
        public CaseItemProductViewModel CurrentCaseItemProduct
        {
            get
            {
                return currentCaseItemProduct;
            }
            set
            {
                currentCaseItemProduct = value;
                RaiseNotifyPropertyChanged("CurrentCaseItemProduct");
            }
        }
    }
}
