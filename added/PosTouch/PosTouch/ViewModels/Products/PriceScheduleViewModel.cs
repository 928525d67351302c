using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Keyboards;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The price change panel of one product (PriceScheduleLayout): its name, barcode, selling
    /// price and unit, the new price typed with the number keyboard. Confirming takes a new price
    /// that is a number of 0 or more (NewPrice) and closes the page with OK; closing leaves it
    /// with Cancel.
    /// </summary>
    public class PriceScheduleViewModel : BaseWinFormViewModel<PriceScheduleViewModel>
    {
        private string newSellPrice;

        public PriceScheduleViewModel(Product product)
        {
            Product = product;
            KeybordViewModel = new NumberboardViewModel();
            NewSellPrice = SellPrice;
        }

        public Product Product { get; private set; }

        public NumberboardViewModel KeybordViewModel { get; private set; }

        public string Name
        {
            get { return Product?.name; }
        }

        public string Barcode
        {
            get { return Product?.barcode; }
        }

        public string SellPrice
        {
            get { return (Product?.sellPrice ?? 0m).ToString("0.##"); }
        }

        /// <summary>
        /// "元 / unit", the unit the prices are for (the product's base unit).
        /// </summary>
        public string UnitInfo
        {
            get { return string.IsNullOrEmpty(Product?.baseUnitName) ? "元" : "元 / " + Product.baseUnitName; }
        }

        public string NewSellPrice
        {
            get { return newSellPrice; }
            set
            {
                newSellPrice = value;
                NotifyPropertyChanged(o => o.NewSellPrice);
            }
        }

        /// <summary>
        /// The price confirmed; null until a valid one is confirmed.
        /// </summary>
        public decimal? NewPrice { get; private set; }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    decimal price;
                    if (!decimal.TryParse(NewSellPrice, out price) || price < 0)
                    {
                        return;
                    }
                    NewPrice = price;
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                        CurrentPage.Back();
                    }
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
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
