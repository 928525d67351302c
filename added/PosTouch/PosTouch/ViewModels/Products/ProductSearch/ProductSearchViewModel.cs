using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Products.ProductSearch
{
    /// <summary>
    /// The product search dialog (ProductSearchPage): the keyword typed in the search box, the
    /// enabled products it matches (ProductService.GetProductMatching: the exact pass first, then
    /// the fuzzy one) and the product chosen; confirming closes the dialog with OK.
    /// </summary>
    public class ProductSearchViewModel : BaseWinFormViewModel<ProductSearchViewModel>
    {
        private string inputKey;
        private List<Product> products = new List<Product>();
        private Product selectedProduct;

        public string InputKey
        {
            get { return inputKey; }
            set
            {
                inputKey = value;
                NotifyPropertyChanged(o => o.InputKey);
            }
        }

        public List<Product> Products
        {
            get { return products; }
            private set
            {
                products = value;
                NotifyPropertyChanged(o => o.Products);
            }
        }

        public Product SelectedProduct
        {
            get { return selectedProduct; }
            set
            {
                selectedProduct = value;
                NotifyPropertyChanged(o => o.SelectedProduct);
            }
        }

        /// <summary>
        /// Looks the keyword up; an empty keyword clears the list. The first match is selected.
        /// </summary>
        public void Search()
        {
            var key = (InputKey ?? string.Empty).Trim();
            Products = key.Length == 0 ? new List<Product>() : (PosTouch.DAL.ProductService.GetProductMatching(key, null, true, false, false) ?? new List<Product>());
            SelectedProduct = Products.Count > 0 ? Products[0] : null;
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (SelectedProduct == null || CurrentPage == null)
                    {
                        return;
                    }
                    CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                    CurrentPage.Back();
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (CurrentPage == null)
                    {
                        return;
                    }
                    CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                    CurrentPage.Back();
                });
            }
        }
    }
}
