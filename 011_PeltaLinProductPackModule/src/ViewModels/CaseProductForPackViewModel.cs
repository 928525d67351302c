/*
 * Represents a case product in the pack view, with labels built from the Product and a Ratio that
 * gives how many items make one case. CaseItemProductForPackViewModel writes CaseProductQuantity
 * as its item quantity divided by Ratio. This class does not push changes back, so the link runs
 * one way. Selection is passed out through the SelectAction callback, keyed by the product's uId.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.ProductPackModule.ViewModels
{
    public class CaseProductForPackViewModel : Bindable
    {
        public CaseProductForPackViewModel(Product p, decimal qty, Action<long> action, decimal ratio)
        {
            CaseProductName = string.Format(LocalizeExtensions.Localize("品名：{0}"), p.name);
            CaseProductStockInfo = string.Format("{0}{1}", p.stock, p.baseUnitName);
            CaseProductQuantity = qty;
            CaseProductUid = p.uId;
            SelectAction = action;
            Ratio = ratio;
            ProductName = p.name;
            CaseProductUnit = p.baseUnitName;
            // Copies attribute6 whether or not the product has specs, so it may be null or empty.
            ProductSpecName = p.attribute6;
            Product = p;
        }

        public Product Product { get; set; }
        /// <summary>
        /// Used as the divisor by linked item view models. 12 means 12 items fill one case.
        /// </summary>
        public decimal Ratio { get; set; }

        /// <summary>
        /// Receives CaseProductUid when the select command runs. If it is null, the command does
        /// nothing.
        /// </summary>
        public Action<long> SelectAction { get; set; }

        public long CaseProductUid { get; set; }

        private string productName;
        public string ProductName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
                RaiseNotifyPropertyChanged("ProductName");
            }
        }

        private string productSpecName;
        public string ProductSpecName
        {
            get
            {
                return productSpecName;
            }
            set
            {
                productSpecName = value;
                RaiseNotifyPropertyChanged("ProductSpecName");
            }
        }


        private string caseProductUnit;
        public string CaseProductUnit
        {
            get
            {
                return caseProductUnit;
            }
            set
            {
                caseProductUnit = value;
                RaiseNotifyPropertyChanged("CaseProductUnit");
            }
        }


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

        private decimal caseProductQuantity;
        /// <summary>
        /// Set both by the constructor and by linked item quantity changes. Its setter does not
        /// propagate any further.
        /// </summary>
        public decimal CaseProductQuantity
        {
            get
            {
                return caseProductQuantity;
            }
            set
            {
                caseProductQuantity = value;
                RaiseNotifyPropertyChanged("CaseProductQuantity");
            }
        }

        /// <summary>
        /// Each read of this property builds a new ActionCommand. The command ignores its parameter
        /// and sends this case's uid to SelectAction.
        /// </summary>
        public IViewCommand SelectProductCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    SelectAction?.Invoke(CaseProductUid);
                });
            }
        }
    }
}
