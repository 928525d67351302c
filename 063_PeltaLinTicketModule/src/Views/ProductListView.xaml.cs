/*
 * Builds the description tags shown under each ticket product row each time its ProductItemView
 * loads. The handler clears the row's tags and then adds them in a fixed order: a package tag, an
 * urge-meal button in the row's placeholder, one combined guider tag, one tag per attribute parsed
 * from the item's JSON attribute text, the product's own attribute fields looked up through the
 * repository, and finally the remark. Clearing first means a row that loads again rebuilds its
 * tags rather than doubling them.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// Interaction logic for ProductListView.xaml
    /// </summary>
    public partial class ProductListView : UserControlEx
    {
        public ProductListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF can raise Loaded more than once for the same row, for example when a virtualized
        /// item is realized again, so every step below must tolerate running repeatedly on one
        /// view.
        /// </summary>
        private void ProductItemLoadedHandler(object sender, RoutedEventArgs e)
        {
            var productItemView = sender as ProductItemView;
            productItemView?.ProductDescriptionTags.Clear();
            var ticketItemViewModel = productItemView?.DataContext as TicketItemViewModel3;
            var ticketItem1 = ticketItemViewModel?.TicketItem;

            // If the sender is not a ProductItemView, or its DataContext is not a
            // TicketItemViewModel3 with a TicketItem, the row is left with no tags at all.
            if (ticketItemViewModel != null && ticketItem1 != null)
            {
                if (ticketItemViewModel.IsPackageItem)
                {
                    productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = LocalizeExtensions.Localize("打包盒") });
                }

                // A fresh UrgeMealViewModel is built on every load, with its own MessageController
                // owned by the window that hosts this list so its dialogs open over it; the button
                // is placed only when CanExecute is true at this moment.
                var urgeMealViewModel = new UrgeMealViewModel(ticketItem1.UId, ticketItemViewModel.TicketViewModel);
                urgeMealViewModel.MessageController = new MessageController();
                urgeMealViewModel.MessageController.SetOwner(Window.GetWindow(this));
                if (urgeMealViewModel.CanExecute)
                {
                    var urgeMealButton = new UrgeMealButton();
                    urgeMealButton.SetData(urgeMealViewModel);
                    productItemView.Placeholder = urgeMealButton;
                }

                // Guiders are joined with "、" between entries: both fields give "name number", one
                // field gives that value alone, and null entries or entries with neither are
                // skipped. For example {A,001}, {B,""}, {"",""} gives "A 001、B".
                if (ticketItem1.saleGuiderList != null && ticketItem1.saleGuiderList.Any())
                {
                    var guider = new StringBuilder();
                    foreach (var item in ticketItem1.saleGuiderList)
                    {
                        if (item == null) continue;
                        if (!string.IsNullOrEmpty(item.GuiderName) && !string.IsNullOrEmpty(item.GuiderJobNumber))
                        {
                            if (guider.Length > 0)
                            {
                                guider.Append("、");
                            }
                            guider.Append($"{item.GuiderName} {item.GuiderJobNumber}");
                        }
                        else if (!string.IsNullOrEmpty(item.GuiderName) || !string.IsNullOrEmpty(item.GuiderJobNumber))
                        {
                            if (guider.Length > 0)
                            {
                                guider.Append("、");
                            }
                            guider.Append(!string.IsNullOrEmpty(item.GuiderName) ? item.GuiderName : item.GuiderJobNumber);
                        }
                    }
                    // The guider tag is added only when at least one guider contributed text.
                    if (guider.Length > 0)
                    {
                        productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { TagName = LocalizeExtensions.Localize("导购"), Content = guider.ToString() });
                    }
                }

               
                if (!string.IsNullOrWhiteSpace(ticketItem1.ProductAttribute))
                {
                    // ProductAttribute holds a JSON list of attributes, and each one becomes its
                    // own tag.
                    var attributes = JsonHelper.ToObject<List<PeltaLin.Domain.Objects.ProductAttribute>>(ticketItem1.ProductAttribute);
                    if (attributes != null && attributes.Any())
                    {
                        foreach (var attribute in attributes)
                        {
                           
                            // discountMoney takes precedence over discountPrice. A null amount
                            // compares as not greater than zero and falls through to the next
                            // branch. Amounts use "N2" in the current culture, so discountMoney
                            // 3.5 shows as "name（￥3.50）"; with neither amount set, only the name
                            // is shown.
                            if (attribute.discountMoney > 0)
                            {
                                productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag() { Content = $"{attribute.attributeName}（￥{attribute.discountMoney?.ToString("N2")}）" });
                            }
                            else if (attribute.discountPrice > 0)
                            {
                                productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag() { Content = $"{attribute.attributeName}（￥{attribute.discountPrice?.ToString("N2")}）" });
                            }
                            else
                            {
                                productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag() { Content = attribute.attributeName });
                            }
                        }
                    }
                }

                // Product tags and the remark are both inside this block, so an item whose
                // ProductUId is 0 or negative shows neither of them.
                if (ticketItem1.ProductUId > 0)
                {
                    var product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(ticketItem1.ProductUId);
                    if (product != null)
                    {
                        // attribute1 is skipped when it is exactly "y" or "n". attribute5 is shown
                        // only when attribute8 is "1". attribute2, attribute3 and attribute6 are
                        // shown whenever they are non-empty.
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
                    // Remarks that are empty or only whitespace are skipped; any other remark is
                    // shown behind a fixed label prefix.
                    if (!string.IsNullOrWhiteSpace(ticketItem1.Remark))
                    {
                        productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = $"备注：{ticketItem1.Remark}" });
                    }
                }
            }
        }
    }
}
