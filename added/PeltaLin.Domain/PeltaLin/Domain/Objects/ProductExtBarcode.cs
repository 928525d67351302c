namespace PeltaLin.Domain.Objects
{
    public class ProductExtBarcode
    {
    }
}
