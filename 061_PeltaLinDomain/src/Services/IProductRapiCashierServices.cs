/*
 * Paired parameterless Backup and Restore calls, with no result reported.
 */
namespace PeltaLin.Domain.Services
{
    public interface IProductRapiCashierServices
    {
        void Backup();
        void Restore();
    }
}
