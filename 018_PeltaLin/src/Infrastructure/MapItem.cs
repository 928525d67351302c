using System;

namespace PeltaLin.Infrastructure
{
    /// <summary>
    /// 对象映射关系
    /// </summary>
    public class MapItem
    {
        /// <summary>
        /// 映射键
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 基类类型
        /// </summary>
        public Type BaseType { get; set; }

        /// <summary>
        /// 实体类型
        /// </summary>
        public Type TargetType { get; set; }

        /// <summary>
        /// 是否是单例
        /// </summary>
        public bool IsSingleton { get; set; }

        /// <summary>
        /// 单例实例
        /// </summary>
        public object Instance { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public Delegate CreateInstanceDelegate { get; internal set; }
    }
}
