using System;

namespace PosTouch
{
    /// <summary>
    /// The values are implicit: Single is 0, Pull is 1 and Merge is 2.
    /// </summary>
    public enum SelectTableAction
    {
        Single,//单桌台
        Pull,//拉菜
        Merge//合并
    }
}
