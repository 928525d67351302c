/*
 * Repository contract returning the backup printer configuration that matches a port type and
 * source port value.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IUserPrinterBackupRepository
    {
        /// <summary>
        /// 根据源端口值获取备用打印机配置
        /// </summary>
        UserPrinterBackup GetBySourcePortValue(int portType, string sourcePortValue);
    }
}
