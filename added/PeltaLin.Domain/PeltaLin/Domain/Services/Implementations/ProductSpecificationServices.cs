using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 商品规格: the text of a product's specification attributes (colour, size ...) shown after its
    /// name: the given attributes that are set, joined by "/"; the clothing form (showType 2, put
    /// straight after the name) in brackets.
    /// </summary>
    public class ProductSpecificationServices : IProductSpecificationServices
    {
        public string GetProductSpecification(string attrubute1, string attrubute2, string attrubute3 = "", int showType = 0)
        {
            var parts = new[] { attrubute1, attrubute2, attrubute3 }.Where(a => !string.IsNullOrWhiteSpace(a)).Select(a => a.Trim()).ToList();
            if (parts.Count == 0)
            {
                return string.Empty;
            }
            string text = string.Join("/", parts);
            return showType == 2 ? "(" + text + ")" : text;
        }
    }
}
