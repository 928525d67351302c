using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Cacheable. Get may be served from cache, while GetInDB reads the database. ClearCache drops
    /// the cached option.
    /// </summary>
    public interface IUserOptionRepository : ICacheable
    {
        /// <summary>
        /// 添加参数设置
        /// </summary>
        /// <param name="userOption"></param>
        /// <returns></returns>
        bool Add(UserOption userOption);

        /// <summary>
        /// 通过用户ID进行删除
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        bool DeleteByUserId(long userId);

        /// <summary>
        /// 更新用户参数设置 依据 UId
        /// 修改默认打印模版 版本士 Ipos 后台商品打印模版 标签打印机
        /// </summary>
        /// <param name="userOption"></param>
        /// <returns></returns>
        bool Modify(UserOption userOption);

        /// <summary>
        /// 获取用户参数设置
        /// </summary>
        /// <returns></returns>
        UserOption Get();

        /// <summary>
        /// 获取用户参数设置
        /// </summary>
        /// <returns></returns>
        UserOption GetInDB();

        /// <summary>
        /// 清除缓存
        /// </summary>
        void ClearCache();

        /// <summary>
        /// UserOption 扩展字段
        /// </summary>
        /// <returns></returns>
        UserOptionExt GetUserOptionExtInfo();

        /// <summary>
        /// Passing no print type leaves the choice of printer type to the implementation.
        /// </summary>
        bool HasNewTicketTemplate(PrintPrinterType? printType = null);

        /// <summary>
        /// Both filters are optional and may be left null.
        /// </summary>
        PrintTemplate GetNewTicketTemplate(PrintPrinterType? printType = null, PrintTemplateSize? printSize = null);

        /// <summary>
        /// Unlike GetNewTicketTemplate, type and size are required here. Only the printer type may
        /// be null.
        /// </summary>
        PrintTemplate GetNewTemplate(PrintPrinterType? printType, PrintTemplateType type, PrintTemplateSize size);

        /// <summary>
        /// Returns every template of the given template type.
        /// </summary>
        IEnumerable<PrintTemplate> GetNewTicketTemplates(PrintTemplateType printType, PrintUseType? useType = null);

    }
}
