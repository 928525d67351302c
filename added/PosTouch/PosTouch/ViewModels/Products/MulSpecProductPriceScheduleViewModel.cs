using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The price change of a product of several specifications (MulSpecProductPriceScheduleWindow): one price
    /// row per specification (PriceScheduleViewModel: name, barcode, selling price, new price). Confirming takes
    /// the new prices when each is a number of 0 or more (NewPrices, by product uid) and closes the window with
    /// true; closing leaves it with false.
    /// </summary>
    public class MulSpecProductPriceScheduleViewModel : Bindable
    {
        public MulSpecProductPriceScheduleViewModel(IEnumerable<Product> products)
        {
            ProductItems = (products ?? Enumerable.Empty<Product>()).Select(p => new PriceScheduleViewModel(p)).ToList();
            NewPrices = new Dictionary<long, decimal>();
        }

        /// <summary>The window showing the rows (set by the window).</summary>
        public WindowEx MulSpecProductWindow { get; set; }

        public List<PriceScheduleViewModel> ProductItems { get; private set; }

        /// <summary>The confirmed new selling price of each specification's product.</summary>
        public Dictionary<long, decimal> NewPrices { get; private set; }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var prices = new Dictionary<long, decimal>();
                    foreach (var item in ProductItems)
                    {
                        decimal price;
                        if (!decimal.TryParse(item.NewSellPrice, out price) || price < 0)
                        {
                            AppMessageBox.Show(string.Format("【{0}】的价格输入错误，请确认！", item.Name));
                            return;
                        }
                        prices[item.Product.uId] = price;
                    }
                    NewPrices = prices;
                    Close(true);
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => Close(false)); }
        }

        private void Close(bool result)
        {
            if (MulSpecProductWindow != null)
            {
                MulSpecProductWindow.DialogResult = result;
                MulSpecProductWindow.Close();
            }
        }
    }
}
