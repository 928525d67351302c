/*
 * Checks for, makes and restores a backup, and performs a factory reset.
 */
namespace PeltaLin.Domain.Services
{
    public interface ISystemSettingServices
    {
        bool HasBackup();
        void Backup();
        void Restore();
        bool FactoryReset();
    }
}
