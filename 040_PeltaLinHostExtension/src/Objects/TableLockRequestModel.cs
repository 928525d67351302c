/*
 * Lists the table and order rows to lock for a cashier. A flag allows locks held by other device
 * versions to be released first.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class TableLockRequestModel
    {
        /// <summary>
        /// 锁定要操作的房台和单据
        /// </summary>
        public List<TableRowModel> LockData { get; set; } = new List<TableRowModel>();

        public string CashierName { get; set; }

        public long CashierUid { get; set; }

        /// <summary>
        /// 强制解锁其它设备版本中存在的锁
        /// </summary>
        public bool IsForceUnlock { get; set; }
    }
}
