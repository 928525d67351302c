using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 字符串参数的字典
    /// </summary>
    class StringDictionary<T> :Dictionary<string,T>
    {
        /// <summary>
        /// 创建一个字符串字典的实例，可指定是否大小写敏感，以及初始化缓存数量
        /// </summary>
        /// <param name="ignoreCase"></param>
        /// <param name="capacity"></param>
        public StringDictionary(bool ignoreCase,int capacity)
            : base(capacity, ignoreCase ? StringComparer.OrdinalIgnoreCase : null)
        { }
        /// <summary>
        /// 创建一个字符串字典的实例，可指定是否大小写敏感
        /// </summary>
        /// <param name="ignoreCase"></param>
        public StringDictionary(bool ignoreCase)
            :this(ignoreCase,0)
        { }
        /// <summary>
        /// 创建一个字符串字典的实例，不区分大小写
        /// </summary>
        public StringDictionary()
            :this(true,0)
        { }
    }
}
