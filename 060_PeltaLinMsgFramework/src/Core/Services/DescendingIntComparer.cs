/*
 * Sorts integers from largest to smallest: Compare(5, 3) returns 3.CompareTo(5), a negative value,
 * so 5 comes before 3.
 */
using System;
using System.Collections.Generic;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MsgFramework.Core.Services
{
    /// <summary>
    /// 整数降序比较器。
    /// </summary>
    internal class DescendingIntComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            // 降序：让数值大的排在前面
            return y.CompareTo(x);
        }
    }
}
