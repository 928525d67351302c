/*
 * Builds one specification string from up to three attributes and a showType.
 */
namespace PeltaLin.Domain.Services
{
    public interface IProductSpecificationServices
    {
        string GetProductSpecification(string attrubute1, string attrubute2, string attrubute3 = "", int showType = 0);
    }
}
