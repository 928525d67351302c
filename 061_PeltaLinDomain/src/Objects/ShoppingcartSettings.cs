/*
 * Two switches for the shopping cart: exchange product checking and customer points.
 */
namespace PeltaLin.Domain.Objects;

public class ShoppingcartSettings
{
    public bool IsCheckExchangeProduct
    {
        get; set;
    }

    public bool ApplyCustomerPoint
    {
        get; set;
    }

}
