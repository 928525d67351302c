using System;

namespace PeltaLin.HostExtension.Communication.Common
{
    /// <summary>
    /// 缓存的动作模型，新增了动作对象，使用时比较方便
    /// </summary>
    [Serializable]
    public class CacheActionItem : ActionItem
    {
        /// <summary>
        /// 动作实例
        /// </summary>
        public object ActionModel { get; set; }

        /// <summary>
        /// 获取动作数据
        /// </summary>
        public override T GetActionData<T>()
        {
            // This is a direct cast. It throws if ActionModel holds a different type, and it
            // throws for a value-type T when ActionModel is null.
            return (T)ActionModel;
        }
    }
}
