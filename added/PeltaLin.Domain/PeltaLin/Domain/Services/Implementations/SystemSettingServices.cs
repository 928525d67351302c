using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Settings of the till: whether its printing goes through the store's cloud host
    /// (SystemSettingKey.IsHostPrint). The settings backup, restore and factory reset are called by
    /// no built file.
    /// </summary>
    public class SystemSettingServices : ISystemSettingServices
    {
        public bool IsHostPrint(bool isKitchenPrint = false, bool isLabelPrint = false)
        {
            return ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.IsHostPrint, "0") == "1";
        }

        public bool HasBackup() { throw new NotSupportedException("called by no built file"); }

        public bool HasBackupFile() { throw new NotSupportedException("called by no built file"); }

        public void Backup() { throw new NotSupportedException("called by no built file"); }

        public void Restore() { throw new NotSupportedException("called by no built file"); }

        public bool FactoryReset() { throw new NotSupportedException("called by no built file"); }
    }
}
