/*
 * Compares an order's status, found by order number, against an integer status.
 */
namespace PeltaLin.Domain.Services
{
    public interface IProductOrderStatusServices : IBaseServices
    {
        bool CompareOrderStatusIndex(string orderNo, int status);
    }
}
