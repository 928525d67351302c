namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 添菜规则商品集合表示类
    /// </summary>
    public class OpenTableProductDTO
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public OpenTableProductDTO()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="product">当前商品</param>
        /// <param name="copy">当前份数</param>
        public OpenTableProductDTO(Product product, decimal copy)
        {
            Product = product;
            // A null product is accepted; ProductUid then stays 0, so callers must not treat 0 as
            // a real product.
            if (product != null)
                ProductUid = product.uId;

            // Copy is stored as given, with no check for zero or negative portions.
            Copy = copy;
        }

        /// <summary>
        /// 商品
        /// </summary>
        public Product Product { get; set; }
        /// <summary>
        /// 商品Id
        /// </summary>
        public long ProductUid { get; set; }
        /// <summary>
        /// 份数
        /// </summary>
        public decimal Copy { get; set; }
    }
}
