/*
 * Holds a keyed text entry with an optional change time and an integer enable flag.
 */
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class IncomeExpensesType
    {
        public long UId { get; set; } //主键
       public string Content{ get; set; }  //内容
       public DateTime? Datetime { get; set; }  //更改时间
        public int Enable { get; set; } //是否启用

    }
}
