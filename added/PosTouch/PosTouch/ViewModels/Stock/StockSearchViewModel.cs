/*
 * Looks up the products that match a typed keyword and lists them, and offers a command that
 * closes the dialog as cancelled.
 */
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Stock
{
    /// <summary>
    /// The stock search dialog (StockSearchPage): the products a keyword matches
    /// (ProductService.GetProductMatching) with the stock the till has of each.
    /// </summary>
    public class StockSearchViewModel : BaseWinFormViewModel<StockSearchViewModel>
    {
        private string keyword;
        private List<Product> products = new List<Product>();

        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                NotifyPropertyChanged(o => o.Keyword);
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

        /// <summary>
        /// Looks the keyword up; an empty keyword clears the list.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // A null keyword counts as empty, and surrounding spaces are ignored.
                    var key = (Keyword ?? string.Empty).Trim();
                    // An empty key skips the lookup, and a null result becomes an empty list, so
                    // Products is never null after a search and each search raises its change
                    // notice.
                    Products = key.Length == 0 ? new List<Product>() : (PosTouch.DAL.ProductService.GetProductMatching(key, null, true, false, false) ?? new List<Product>());
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Without a page nothing happens; otherwise Cancel is set before Back, so the
                    // caller sees the dialog as cancelled.
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                        CurrentPage.Back();
                    }
                });
            }
        }
    }
}
