/*
 * Page used when replacing products on a ticket. SetPageData must be called before the page loads,
 * because OnLoaded dereferences the stored view model to give it a MessageController owned by this
 * page's window. Each returned product column builds its description tags from the ticket item's
 * guider list and from the product carried by its view model.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Linq;
using System.Text;
using System.Windows;

using System.Windows.Controls;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// ReplaceProductPage.xaml 的交互逻辑
    /// </summary>
    public partial class ReplaceProductPage : WindowPage
    {
        /// <summary>
        /// Null until SetPageData runs; OnLoaded relies on it being set.
        /// </summary>
        private TicketReplaceProductViewModel _ticketReplaceProductViewModel;

        public ReplaceProductPage()
        {
            InitializeComponent();
        }

        internal void SetPageData(TicketReplaceProductViewModel ticketReplaceProductViewModel)
        {
            _ticketReplaceProductViewModel = ticketReplaceProductViewModel;
            // The same view model serves both as the XAML binding source and as the target of
            // OnLoaded.
            this.DataContext = _ticketReplaceProductViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            _ticketReplaceProductViewModel.MessageController = new MessageController();
            _ticketReplaceProductViewModel.MessageController.SetOwner(CurrentWindow);
        }

        /// <summary>
        /// The sender must be a ProductColumnView whose DataContext is a
        /// ReturnedProductInfoViewModel; otherwise its tags are cleared and nothing is added.
        /// </summary>
        private void ReturnedProductItemLoadedHandler(object sender, RoutedEventArgs e)
        {
            var productItemView = sender as ProductColumnView;
            productItemView?.ProductDescriptionTags.Clear();
            var ticketItem1 = (productItemView?.DataContext as ReturnedProductInfoViewModel)?.TicketItemViewModel;

            if (ticketItem1 != null)
            {
                var ticketItem = ticketItem1.TicketItem;
                // Only guiders that have both a name and a job number are included, and they are
                // appended with no separator, so {A,001}, {B,002} gives "A 001B 002". Guiders with
                // a single field are dropped.
                if (ticketItem != null && ticketItem.saleGuiderList != null && ticketItem.saleGuiderList.Any())
                {
                    var guider = new StringBuilder();
                    foreach (var item in ticketItem.saleGuiderList)
                    {
                        if (!string.IsNullOrEmpty(item.GuiderName) && !string.IsNullOrEmpty(item.GuiderJobNumber))
                        {
                            guider.Append($"{item.GuiderName} {item.GuiderJobNumber}");
                        }
                    }
                    if (!string.IsNullOrEmpty(guider.ToString()))
                    {
                        productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { TagName = "导购", Content = guider.ToString() });
                    }
                }

                // The product comes from the item's ProductViewModel rather than from a repository
                // lookup. The attribute rules are the same as the ticket product list: attribute1
                // is skipped when it is "y" or "n", and attribute5 needs attribute8 to be "1". No
                // remark tag is added here.
                if (ticketItem1.ProductViewModel != null)
                {
                    var product = ticketItem1.ProductViewModel.Product;
                    if (product != null)
                    {
                        if (!string.IsNullOrEmpty(product.attribute1) && product.attribute1 != "y" && product.attribute1 != "n")
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute1 });
                        }
                        if (!string.IsNullOrEmpty(product.attribute2))
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute2 });
                        }
                        if (!string.IsNullOrEmpty(product.attribute3))
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute3 });
                        }
                        if (!string.IsNullOrEmpty(product.attribute5) && product.attribute8 == "1")
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute5 });
                        }
                        if (!string.IsNullOrEmpty(product.attribute6))
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute6 });
                        }
                    }
                }
            }
        }
    }
}
