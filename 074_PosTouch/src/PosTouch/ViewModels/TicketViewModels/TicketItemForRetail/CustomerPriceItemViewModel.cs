/*
 * Presents one customer category's price for a product, copied from a ProductCustomerPrice when
 * the view model is constructed.
 */
namespace PosTouch.ViewModels.TicketViewModels.TicketItemForRetail
{
    using PeltaLin.Domain.Objects;

    public class CustomerPriceItemViewModel : BaseWinFormViewModel<CustomerPriceItemViewModel>
    {
        public string CustomerCategoryName { get; set; }

        public decimal CustomerPrice { get; set; }

        public decimal CustomerDiscount { get; set; }

        public CustomerPriceItemViewModel(ProductCustomerPrice productCustomerPrice)
        {
            // A null source leaves CustomerPrice at 0 and CustomerCategoryName null.
            // CustomerDiscount is never set here.
            if (productCustomerPrice != null)
            {
                this.CustomerPrice = productCustomerPrice.Price;
                this.CustomerCategoryName = productCustomerPrice.CategoryName;
            }
        }


    }


}
