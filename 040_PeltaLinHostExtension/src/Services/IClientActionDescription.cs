/*
 * Describes a version notice through a Description string and a list of action detail items, with
 * BuildDescription producing the description.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Services
{
    /// <summary>
    /// 版本通知描述接口
    /// </summary>
    public interface IClientActionDescription
    {
        string Description { get; set; }

        IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }

        /// <summary>
        /// 生成描述
        /// </summary>
        /// <returns></returns>
        void BuildDescription();
    }
}
