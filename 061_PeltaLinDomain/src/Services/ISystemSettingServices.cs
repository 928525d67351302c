/*
 * Declares backup, restore and factory reset of system settings, plus a host-print query with
 * kitchen and label flags.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
	public interface ISystemSettingServices
	{
		bool HasBackup();
		bool HasBackupFile();
		void Backup();
		void Restore();
		bool FactoryReset();
		bool IsHostPrint(bool isKitchenPrint = false, bool isLabelPrint = false);
	}
}
