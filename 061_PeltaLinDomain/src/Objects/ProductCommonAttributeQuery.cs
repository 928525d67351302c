/*
 * Query carrying only the product uid whose common attributes are wanted.
 */
namespace PeltaLin.Domain.Objects
{
    public class ProductCommonAttributeQuery
    {
        public long productUid { get; set; }
    }
}
