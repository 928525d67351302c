/*
 * Holds a bindable quantity of one Product, with name, stock and unit labels built once in the
 * constructor. Its setters only store values and raise change notifications. CaseProductViewModel
 * writes into CaseItemProductQuantity when its own case quantity changes.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Core;

namespace PeltaLin.ProductPackModule.ViewModels
{
    public class CaseItemProductViewModel : Bindable
    {
        public CaseItemProductViewModel(Product p, decimal qty)
        {
            CaseItemProductName = string.Format(LocalizeExtensions.Localize("品名：{0}"), p.name);
            CaseItemProductStockInfo = string.Format("{0}{1}", p.stock, p.baseUnitName);
            // Unlike the pack item view model, qty is stored as given, with no truncation to whole
            // units.
            CaseItemProductQuantity = qty;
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

        private decimal caseItemProductQuantity;
        public decimal CaseItemProductQuantity
        {
            get
            {
                return caseItemProductQuantity;
            }
            set
            {
                // Has no link back to a case, so a change made here does not flow back into any
                // case quantity.
                caseItemProductQuantity = value;
                RaiseNotifyPropertyChanged("CaseItemProductQuantity");
            }
        }
    }
}
