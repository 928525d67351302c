using System;

namespace PosTouch
{
    /// <summary>
    /// error is 0, fail is 1 and success is 2 by implicit numbering. Reordering the members changes
    /// their values.
    /// </summary>
    [Serializable]
    internal enum Status
    {
        /// <summary>
        /// 错误
        /// </summary>
        error = 0,
        /// <summary>
        /// 失败
        /// </summary>
        fail,
        /// <summary>
        /// 成功
        /// </summary>
        success
    }
}
