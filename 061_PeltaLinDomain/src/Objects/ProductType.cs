namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// CreateProduct stands for a product with sale records but no library entry yet, expected to
    /// arrive by a later sync.
    /// </summary>
    public enum ProductType
    {
        //在销售过程中使用
        Product = 0,

        //在销售过程中使用
        PassProduct = 1,

        //在销售过程中使用
        PromotionComboGroup = 2,

        //（有些商品库里实在不存在该商品的数据，但是有销售的记录，那么就需要创建这个，
        //这种商品的意思是这是一个新产品，今后会同步过来，现在只是记录下来）
        CreateProduct = 3,

        //温度商品标识用
        TempProduct = 4,
        Group = 5,
        Normal = 6,
        Combo = 7,
        PackageTicket = 8,
        None = 9,
        PromotionProduct = 10,

        // Names the shoppingcart module (052) gives a cart line: a plain product, a combo group line.
        COMMON = Product,
        GROUPON = PromotionComboGroup,
    }
}
