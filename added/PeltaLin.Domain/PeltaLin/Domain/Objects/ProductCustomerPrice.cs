namespace PeltaLin.Domain.Objects
{
    public class ProductCustomerPrice
    {
    }
}
