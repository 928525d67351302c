/*
 * Builds the view model for an item product that is packed from one or more case products, filling
 * display text from the Product and the case list. With exactly one case product it picks that
 * case right away; with several it builds a selectable list and shows the picker. Each case in the
 * list gets SelectCaseProdcut as its select action, so choosing one sets
 * CurrentCaseProductForPack, hides the picker and runs the RefreshButton callback. Setting
 * CaseItemProductQuantity also rescales the current case's quantity through its Ratio.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

using System.Linq;
using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.Products
{
    public class CaseItemProductForPackViewModel : BaseWinFormViewModel<CaseItemProductForPackViewModel>
    {
        string caseItemProductUnit;
        public string CaseItemProductUnit
        {
            get { return caseItemProductUnit; }
            set { caseItemProductUnit = value;
            NotifyPropertyChanged(o => o.CaseItemProductUnit);
            }
        }
        public string ProductName { get; set; }
        /// <summary>
        /// Callback run after a case is selected or when RefreshParent is called; it may be null,
        /// and every call checks for that first.
        /// </summary>
        public Action RefreshButton { get; set; }
        bool isShowSpecSelectControl;

        /// <summary>
        /// Becomes true only in the constructor when more than one case product is given, and false
        /// again once one of them is selected.
        /// </summary>
        public bool IsShowSpecSelectControl
        {
            get { return isShowSpecSelectControl; }
            set { isShowSpecSelectControl = value;
            NotifyPropertyChanged(o => o.IsShowSpecSelectControl); 
            }
        }


        /// <summary>
        /// The constructor's case list, kept so SelectCaseProdcut can find the quantity for a
        /// chosen uid.
        /// </summary>
        List<CaseProductItemForRetail> caseProductItemForRetails { get; set; }
        public CaseItemProductForPackViewModel(Product p, List<CaseProductItemForRetail> caseProducts, Action action)
        {
            caseProductItemForRetails = caseProducts;
            RefreshButton = action;
            // A non-empty attribute5 means the item has specs: the name and attribute6 then go
            // into separate properties. Otherwise the name goes into the spec-name property and
            // CaseItemProductName stays null.
            IsCaseItemProductHasSpecs = !string.IsNullOrEmpty(p.attribute5);
            if (IsCaseItemProductHasSpecs)
            {
                CaseItemProductName = string.Format("品名：{0}".Localize(),p.name);
                CaseItemProductSepcName = string.Format("规格：{0}".Localize(), p.attribute6);
            }
            else
            {
                CaseItemProductSepcName = string.Format("品名：{0}".Localize(), p.name) ;
            }
            CaseItemProductStockInfo = string.Format("库存：{0} {1}".Localize(), p.stock, p.baseUnitName);
            CaseItemProductUid = p.uId;

            // An empty list takes neither branch, so CurrentCaseProductForPack and
            // CaseProductsForPack stay null and the quantity stays 0.
            if (caseProducts.Count == 1)
            {
                // The single case gets no select action, and its ratio is the item quantity per
                // case.
                CurrentCaseProductForPack = new CaseProductForPackViewModel(
                    ProductManager.GetProductByUId(caseProducts[0].caseProductUid),
                    1,
                      null,
                    caseProducts[0].caseItemProductQuantity);
                // CurrentCaseProductForPack is already set, so the setter divides by its ratio.
                // With a quantity of 12 the ratio is also 12, and the case quantity becomes 12 /
                // 12 = 1. The int cast drops any fraction first.
                CaseItemProductQuantity = (int)caseProducts[0].caseItemProductQuantity;
            }
            else if (caseProducts.Count > 1)
            {
                ObservableCollection<CaseProductForPackViewModel> CaseProductsForPackNew = new ObservableCollection<CaseProductForPackViewModel>();
                foreach (var item in caseProducts)
                {
                    // Each choice starts at case quantity 1 and calls back into SelectCaseProdcut
                    // with its own uid. No current case is set until the user picks one.
                    CaseProductsForPackNew.Add(new CaseProductForPackViewModel(
                    ProductManager.GetProductByUId(item.caseProductUid),
                    1,
                    SelectCaseProdcut,
                    item.caseItemProductQuantity));
                }
                CaseProductsForPack = CaseProductsForPackNew;
                IsShowSpecSelectControl = true;
            }

            CaseItemProductUnit = p.baseUnitName;
            ProductName = p.name;
        }

        /// <summary>
        /// Runs when a listed case's select command fires. It looks up the matching list entry by
        /// uid, makes a fresh current case view model for it, hides the picker and refreshes.
        /// </summary>
        void SelectCaseProdcut(long uid)
        {
           CaseProductItemForRetail  caseProductItemForRetail = caseProductItemForRetails.FirstOrDefault(T => T.caseProductUid == uid);
           // This runs before the new current case exists, so the setter's division applies to the
           // previous current case, if there is one. The new one keeps the quantity 1 given to its
           // constructor.
           CaseItemProductQuantity = caseProductItemForRetail.caseItemProductQuantity;
           CurrentCaseProductForPack = new CaseProductForPackViewModel(
                    ProductManager.GetProductByUId(caseProductItemForRetail.caseProductUid),
                    1,
                      null,
                    caseProductItemForRetail.caseItemProductQuantity);
           IsShowSpecSelectControl = false;
           if (RefreshButton != null)
           {
               RefreshButton();
           }
        }
        /// <summary>
        /// Lets other code trigger the same callback that runs after a selection.
        /// </summary>
        public void RefreshParent()
        {
            if (RefreshButton != null)
            {
                RefreshButton();
            }
        }
        long caseItemProductUid;
        /// <summary>
        /// Plain property with no change notification, unlike the others.
        /// </summary>
        public long CaseItemProductUid
        {
            get { return caseItemProductUid; }
            set { caseItemProductUid = value; }
        }

        string caseItemProductName;
        public string CaseItemProductName
        {
            get { return caseItemProductName; }
            set { caseItemProductName = value;
            NotifyPropertyChanged(o => o.CaseItemProductName);
            }
        }

        string caseItemProductSepcName;
        public string CaseItemProductSepcName
        {
            get { return caseItemProductSepcName; }
            set { caseItemProductSepcName = value;
            NotifyPropertyChanged(o => o.CaseItemProductSepcName);
            }
        }

        string caseItemProductStockInfo;
        public string CaseItemProductStockInfo
        {
            get { return caseItemProductStockInfo; }
            set { caseItemProductStockInfo = value;
            NotifyPropertyChanged(o => o.CaseItemProductStockInfo);
            }
        }

        bool isCaseItemProductHasSpecs;
        public bool IsCaseItemProductHasSpecs
        {
            get { return isCaseItemProductHasSpecs; }
            set { isCaseItemProductHasSpecs = value;
            NotifyPropertyChanged(o => o.IsCaseItemProductHasSpecs);
            }
        }

        decimal caseItemProductQuantity;
        /// <summary>
        /// Keeps the current case's quantity equal to this item quantity divided by the case's
        /// Ratio. For example, 24 items with a ratio of 12 give 2 cases. Nothing is rescaled while
        /// no case is current.
        /// </summary>
        public decimal CaseItemProductQuantity
        {
            get { return caseItemProductQuantity; }
            set { caseItemProductQuantity = value;
            if (CurrentCaseProductForPack!=null)
            {
                CurrentCaseProductForPack.CaseProductQuantity = caseItemProductQuantity / CurrentCaseProductForPack.Ratio;
            }

            
            NotifyPropertyChanged(o => o.CaseItemProductQuantity);
            }
        }

        CaseProductForPackViewModel currentCaseProductForPack;
        public CaseProductForPackViewModel CurrentCaseProductForPack
        {
            get { return currentCaseProductForPack; }
            set { currentCaseProductForPack = value;
            NotifyPropertyChanged(o => o.CurrentCaseProductForPack); 
            } 
        }

        ObservableCollection<CaseProductForPackViewModel> caseProductsForPack;
        /// <summary>
        /// Filled only when several case products are given; otherwise it stays null.
        /// </summary>
        public ObservableCollection<CaseProductForPackViewModel> CaseProductsForPack
        {
            get { return caseProductsForPack; }
            set { caseProductsForPack = value; 
            NotifyPropertyChanged(o => o.CaseProductsForPack); 
            }
        }
        

    }
}
