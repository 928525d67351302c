/*
 * Reads menu item configurations for an industry version, second industry version and menu mode.
 * It also saves shortcut menu items and reads the client's shortcut menu settings.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Repositories
{
    public interface IMenuItemsRepository
    {
        /// <summary>
        /// 获取行业版本对应的菜单Id列表
        /// </summary>
        /// <param name="industryVersion"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        IEnumerable<MenuItemConfig> GetIndustryVersionMenuItems(IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion, MenuMode mode);

        /// <summary>
        /// This overload saves one config inside a caller-supplied ISqliteUnitOfWork and returns
        /// nothing, while the other overload takes many configs and reports a bool plus msg.
        /// </summary>
        void SaveShortcutMenuItem(ISqliteUnitOfWork unitOfWork, MenuItemConfig cofig);

        /// <summary>
        /// 保存扫码点餐配置
        /// </summary>
        bool SaveShortcutMenuItem(IEnumerable<MenuItemConfig> config , out string msg,int? industryVersion = null,int? secondIndustryVersion =null);

        /// <summary>
        /// 获取客户端菜单快捷设置
        /// </summary>
        MenuIds[] GetClientMenuShortSetting(IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion);
    }
}
