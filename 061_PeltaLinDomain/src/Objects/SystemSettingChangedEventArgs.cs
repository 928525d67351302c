using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 终端系统设置发生改变的事件
    /// </summary>
    public class SystemSettingChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// 是否整体刷新了
        /// </summary>
        public bool AllRefresh { get; set; }

        /// <summary>
        /// 修改的key列表
        /// </summary>
        public string[] ChangedKeys { get; set; }
    }
}
