/*
 * Builds a specification string from two or three attributes and a display type.
 */
namespace PeltaLin.Domain.Services
{
    public interface IProductSpecificationServices
    {
        string GetProductSpecification(string attrubute1, string attrubute2, string attrubute3 = "", int showType = 0);
    }
}
