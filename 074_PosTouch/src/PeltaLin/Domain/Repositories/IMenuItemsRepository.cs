using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Menu item configuration per industry version and menu mode.
    /// </summary>
    public interface IMenuItemsRepository
    {
        /// <summary>
        /// 从config里面读取
        /// </summary>
        /// <param name="industryVersion"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        IEnumerable<MenuItemConfig> GetIndustryVersionMenuItems(IndustryVersion industryVersion, MenuMode mode);

        /// <summary>
        /// 保存快捷菜单设置
        /// </summary>
        /// <param name="unitOfWork"></param>
        /// <param name="cofig"></param>
        void SaveShortcutMenuItem(Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitOfWork, MenuItemConfig cofig);
    }
}
