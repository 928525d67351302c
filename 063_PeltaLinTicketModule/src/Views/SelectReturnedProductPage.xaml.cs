/*
 * Shows the returned products of a ticket for selection, using a TicketReplaceProductViewModel
 * supplied by SetPageData as its DataContext. As each product row loads, the handler rebuilds that
 * row's description tags from the ticket item's sale guiders and a fixed set of product
 * attributes. Confirm closes the window with an OK result.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// SelectReturnedProductPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectReturnedProductPage
    {
        /// <summary>
        /// Kept only to give it a MessageController and make it the DataContext.
        /// </summary>
        private TicketReplaceProductViewModel _ticketReplaceProductViewModel;
        public SelectReturnedProductPage()
        {
            InitializeComponent();
        }

        internal void SetPageData(TicketReplaceProductViewModel ticketReplaceProductViewModel)
        {
            // A null argument is ignored, leaving any earlier view model and DataContext in place.
            if (ticketReplaceProductViewModel != null)
            {
                _ticketReplaceProductViewModel = ticketReplaceProductViewModel;
                // The controller has no OwnerWindow, unlike the one set up in the search view.
                _ticketReplaceProductViewModel.MessageController = new MessageController();
                DataContext = _ticketReplaceProductViewModel;
            }
        }

        private void ProductItemLoadedHandler(object sender, RoutedEventArgs e)
        {
            var productColumnView = sender as ProductColumnView;
            // Tags are cleared before they are rebuilt, so a row that loads again does not collect
            // duplicates; a sender that is not a ProductColumnView yields no view model and
            // nothing is added.
            productColumnView?.ProductDescriptionTags.Clear();
            var viewModel = productColumnView?.DataContext as ReturnedProductInfoViewModel;
            var selectedTicketItem = viewModel?.TicketItemViewModel;
            if (selectedTicketItem != null)
            {
                var item = selectedTicketItem.TicketItem;
                if (item != null && item.saleGuiderList != null && item.saleGuiderList.Any())
                {
                    var guiders = new StringBuilder();
                    foreach (var saleGuider in item.saleGuiderList)
                    {
                        // Only guiders with both a name and a job number are kept; each is written
                        // as name, space, job number, and entries are appended back to back.
                        if (!string.IsNullOrEmpty(saleGuider.GuiderName) && !string.IsNullOrEmpty(saleGuider.GuiderJobNumber))
                        {
                            guiders.Append($"{saleGuider.GuiderName} {saleGuider.GuiderJobNumber}");
                        }
                    }

                    // The guider tag is added only if at least one guider qualified.
                    if (!string.IsNullOrEmpty(guiders.ToString()))
                    {
                        productColumnView.ProductDescriptionTags.Add(new ProductDescriptionTag
                        {
                            TagName = "导购",
                            Content = guiders.ToString()
                        });
                    }
                }

                if (selectedTicketItem.ProductViewModel != null)
                {
                    var product = selectedTicketItem.ProductViewModel.Product;
                    if (product != null)
                    {
                        // attribute1 is shown unless it is empty or one of the literal values "y"
                        // and "n".
                        if (!string.IsNullOrEmpty(product.attribute1) && product.attribute1 != "y" && product.attribute1 != "n")
                        {
                            productColumnView.ProductDescriptionTags.Add(new ProductDescriptionTag
                            {
                                Content = product.attribute1
                            });
                        }
                        if (!string.IsNullOrEmpty(product.attribute2))
                        {
                            productColumnView.ProductDescriptionTags.Add(new ProductDescriptionTag
                            {
                                Content = product.attribute2
                            });
                        }
                        if (!string.IsNullOrEmpty(product.attribute3))
                        {
                            productColumnView.ProductDescriptionTags.Add(new ProductDescriptionTag
                            {
                                Content = product.attribute3
                            });
                        }
                        // attribute5 is shown only when attribute8 is exactly "1".
                        if (!string.IsNullOrEmpty(product.attribute5)
                            && product.attribute8 == "1")
                        {
                            productColumnView.ProductDescriptionTags.Add(new ProductDescriptionTag
                            {
                                Content = product.attribute5
                            });
                        }

                        if (!string.IsNullOrEmpty(product.attribute6))
                        {
                            productColumnView.ProductDescriptionTags.Add(new ProductDescriptionTag
                            {
                                Content = product.attribute6
                            });
                        }
                    }
                }
            }
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            // The result is set before closing, so whoever opened the window sees OK once it
            // closes.
            DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
            CloseWindow();
        }
    }
}
