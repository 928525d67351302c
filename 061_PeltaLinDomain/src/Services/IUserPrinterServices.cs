/*
 * Declares parameterless Backup and Restore operations for user printers.
 */
namespace PeltaLin.Domain.Services
{
    public interface IUserPrinterServices
    {
        void Backup();

        void Restore();
    }
}
