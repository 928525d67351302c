/*
 * Decides whether a table can be opened without choosing a station by checking three system
 * settings in order; the first setting that matches decides the result.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PosTouch.ViewModels.ChineseFoodPage.AreaManager
{
    public static class AreaTableManager
    {
        /// <summary>
        /// 检查开台检查工位
        /// </summary>
        public static bool CheckOpenTableWithoutChooseStation()
        {
            var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

            // Checked first: when CustomCableMakeOrderAsFastFood matches "1", the answer is true
            // whatever the other two settings hold.
            if (systemSettingRepository.EqualsValue(SystemSettingKey.CustomTableMakeOrderAsFastFood, "1", "0"))
            {
                return true;
            }
            else if (systemSettingRepository.EqualsValue(SystemSettingKey.OpenTableWithoutChooseStation, "0", "0"))
            {
                return false;
            }
            else if(systemSettingRepository.EqualsValue(SystemSettingKey.IsMustChooseStation, "1", "0"))
            {
                return false;
            }
            // No rule forbade it, so opening without choosing a station is allowed.
            return true;
        }
    }
}
