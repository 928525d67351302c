using System.Xml.Serialization;

namespace PosTouch.ViewModels.LeisurePage
{
    /// <summary>
    /// Values are explicit, so the numbers stay fixed even if members are reordered.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 普通选台
        /// </summary>
        Normal=0,
        /// <summary>
        /// 合单
        /// </summary>
        Merge=1,
        /// <summary>
        /// 删除账单
        /// </summary>
        Delete = 2        
    }
}
