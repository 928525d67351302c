namespace PeltaLin.Domain.Objects
{
    public class ProductImage
    {
    }
}
