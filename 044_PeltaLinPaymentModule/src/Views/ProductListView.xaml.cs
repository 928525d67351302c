/*
 * Fills the description tags of each ProductItemView in the list as the item loads. The data comes
 * from the ticket item's sales guides and from product attributes looked up in IProductRepository.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ProductListView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductListView : UserControlEx
    {
        public ProductListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only acts when the item's DataContext is a TicketItemViewModel with a non-null
        /// TicketItem. Clearing the tags first keeps repeated Loaded events from adding duplicates.
        /// </summary>
        private void ProductItemLoadedHandler(object sender, RoutedEventArgs e)
        {
            var v = sender as ProductItemView;
            var ticketItem = (v?.DataContext as TicketItemViewModel)?.TicketItem;

            if (ticketItem != null)
            {
                v.ProductDescriptionTags.Clear();

                if (ticketItem.saleGuiderList != null && ticketItem.saleGuiderList.Any())
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in ticketItem.saleGuiderList)
                    {
                        // Guides lacking either a name or a job number are skipped. Entries are
                        // appended with no separator between them: guides "A 01" and "B 02" give
                        // "A 01B 02".
                        if (!string.IsNullOrEmpty(item.GuiderName) && !string.IsNullOrEmpty(item.GuiderJobNumber))
                        {
                            sb.Append(string.Format("{0} {1}", item.GuiderName, item.GuiderJobNumber));
                        }
                    }

                    if (!string.IsNullOrEmpty(sb.ToString()))
                    {
                        // A guide tag is added only if at least one guide qualified.
                        v.ProductDescriptionTags.Add(new ProductDescriptionTag() { TagName = "导购".Localize(), Content = sb.ToString() });
                    }
                }

                // Ids of 0 or below skip the repository lookup, so such items get no attribute
                // tags.
                if (ticketItem.ProductUId > 0)
                {
                    var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                    var product = productRepository.GetProductByUId(ticketItem.ProductUId);
                    if (product != null)
                    {
                        // Adds attribute tags in a fixed order: 1, 2, 3, 5, 6. Attribute1 is left
                        // out when it is exactly "y" or "n".
                        if (!string.IsNullOrEmpty(product.attribute1)
                            && product.attribute1 != "y"
                            && product.attribute1 != "n")
                        {
                            v.ProductDescriptionTags.Add(new ProductDescriptionTag() { Content = product.attribute1 });
                        }

                        if (!string.IsNullOrEmpty(product.attribute2))
                        {
                            v.ProductDescriptionTags.Add(new ProductDescriptionTag() { Content = product.attribute2 });
                        }

                        if (!string.IsNullOrEmpty(product.attribute3))
                        {
                            v.ProductDescriptionTags.Add(new ProductDescriptionTag() { Content = product.attribute3 });
                        }

                        // Attribute5 is shown only when attribute8 is exactly "1".
                        if (!string.IsNullOrEmpty(product.attribute5)
                            && product.attribute8 == "1")
                        {
                            v.ProductDescriptionTags.Add(new ProductDescriptionTag() { Content = product.attribute5 });
                        }

                        if (!string.IsNullOrEmpty(product.attribute6))
                        {
                            v.ProductDescriptionTags.Add(new ProductDescriptionTag() { Content = product.attribute6 });
                        }
                    }
                }
            }
        }
    }
}
