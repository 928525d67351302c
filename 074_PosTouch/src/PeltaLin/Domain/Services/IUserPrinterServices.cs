/*
 * Backs up and restores user printer data.
 */
namespace PeltaLin.Domain.Services
{
    public interface IUserPrinterServices
    {
        void Backup();
        void Restore();
    }
}
