/*
 * Extends TableRowModel with lock bookkeeping. OrderEditLockService sets LockCode to mark each row
 * as an edit-lock or pay-lock row.
 */
using PeltaLin.HostExtension.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class LocalTableRowModel : TableRowModel
    {
        /// <summary>锁定类型</summary>
        public int LockCode { get; set; }

        /// <summary>请求主分机锁表是否有问题</summary>
        public bool SendHostUnlockError { get; set; }

        /// <summary>是否可以解锁</summary>
        public bool EnableUnlock { get; set; } = true;
    }
}
