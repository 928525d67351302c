/*
 * Holds display data for one case product and, optionally, a callback that reports the case's uid
 * when the user selects it. The parent view model reads Ratio to turn its item quantity into a
 * case quantity, and may overwrite CaseProductQuantity later. SelectProductCommand is how the view
 * triggers the callback.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PosTouch.Views;
using System;


namespace PosTouch.ViewModels.Products
{
    public class CaseProductForPackViewModel : BaseWinFormViewModel<CaseProductForPackViewModel>
    {
        /// <summary>
        /// Number of item units per case. The parent divides its item quantity by this to get
        /// CaseProductQuantity.
        /// </summary>
        public decimal Ratio { get; set; }
        public Action<long> SelectAction { get; set; }
        /// <summary>
        /// Quantity and ratio are separate. The parent passes 1 as the starting quantity and the
        /// item quantity per case as the ratio.
        /// </summary>
        public CaseProductForPackViewModel(Product p, decimal qty, Action<long> action,decimal ratio)
        {
            CaseProductName = string.Format("品名：{0}".Localize(),p.name );
            CaseProductStockInfo = string.Format("库存：{0} {1}".Localize(),p.stock,p.baseUnitName) ;
            CaseProductQuantity = qty;
            CaseProductUid = p.uId;
            SelectAction = action;
            Ratio = ratio;
            ProductName = p.name;
            CaseProductUnit = p.baseUnitName;
            ProductSpecName = p.attribute6;
        }

        /// <summary>
        /// Passed to SelectAction when the select command runs, so the parent can find the matching
        /// case entry.
        /// </summary>
        public long CaseProductUid { get; set; }

        string productName;
        public string ProductName
        {
            get { return productName; }
            set { productName = value;
            NotifyPropertyChanged(o => o.productName);
            }
        }

        string productSpecName;

        public string ProductSpecName
        {
            get { return productSpecName; }
            set { productSpecName = value;
            NotifyPropertyChanged(o => o.ProductSpecName);
            }
        }
        string caseProductUnit;
        public string CaseProductUnit
        {
            get { return caseProductUnit; }
            set { caseProductUnit = value;
            NotifyPropertyChanged(o => o.CaseProductUnit);
            }
        }

        string caseProductName;
        public string CaseProductName
        {
            get { return caseProductName; }
            set { caseProductName = value;
            NotifyPropertyChanged(o => o.CaseProductName);
            }
        }

        string caseProductStockInfo;
        public string CaseProductStockInfo
        {
            get { return caseProductStockInfo; }
            set { caseProductStockInfo = value;
            NotifyPropertyChanged(o => o.CaseProductStockInfo);
            }
        }

        decimal caseProductQuantity;
        /// <summary>
        /// Starts at the constructor's qty; the parent's item-quantity setter may replace it.
        /// </summary>
        public decimal CaseProductQuantity
        {
            get { return caseProductQuantity; }
            set { caseProductQuantity = value;
            NotifyPropertyChanged(o => o.CaseProductQuantity);
            }
        }

        /// <summary>
        /// Returns a new ActionCommand on each read. When SelectAction is null, as it is for a case
        /// the parent made current directly, the command does nothing.
        /// </summary>
        public IViewCommand SelectProductCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (SelectAction != null)
                    {
                        SelectAction(CaseProductUid);
                    }
                });
            }
        }
    }
}
