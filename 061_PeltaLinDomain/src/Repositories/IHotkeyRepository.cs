using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Hotkey settings.
    /// </summary>
    public interface IHotKeyRepository
    {
        /// <summary>
        /// Returns one hotkey per action type.
        /// </summary>
        HotKey Get(HotKeyActionType actionType);
        /// <summary>
        /// The isClear flag changes how the list is loaded.
        /// </summary>
        List<HotKey> GetAll(bool isClear = false);

        /// <summary>
        /// Saves the given hotkeys as an array.
        /// </summary>
        void Update(HotKey[] hotKeys);
        /// <summary>
        /// 导入优惠券热键
        /// </summary>
        /// <param name="hotKeys"></param>
        void UpdateImportKey(IEnumerable<HotKey> hotKeys);
        /// <summary>
        /// 根据type获得热键设置
        /// </summary>
        /// <param name="type">热键类型</param>
        /// <returns></returns>
        List<HotKey> GetByType(int type);

        /// <summary>
        /// 根据type查询帮助列表（范围）
        /// </summary>
        /// <param name="types"></param>
        /// <returns></returns>
        List<HotKey> GetByTypes(List<int> types);
    }
}
