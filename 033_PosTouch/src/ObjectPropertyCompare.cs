/*
 * Compares two objects by the value of one named property, found by reflection, so lists can be
 * sorted by a column chosen at run time. Descending order negates the result.
 */
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System;
namespace PosTouch
{
    /// <summary>
    /// 对象比较类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ObjectPropertyCompare<T> : IComparer<T>
    {
        private PropertyDescriptor property;
        private ListSortDirection direction;
        public ObjectPropertyCompare(PropertyDescriptor property, ListSortDirection direction)
        {
            this.property = property;
            this.direction = direction;
        }

        public int Compare(T x, T y)
        {
            // Only property.Name is used, and it is looked up on each object's runtime type. An
            // object whose type lacks that property makes GetProperty return null, and the call
            // then fails.
            object obj1 = x.GetType().GetProperty(property.Name).GetValue(x, null);
            object obj2 = y.GetType().GetProperty(property.Name).GetValue(y, null);
            int compareValue;   
            // A null value sorts before any non-null value, and two nulls are equal.
            if (obj1 == null)
                compareValue = obj2 == null ? 0 : -1;
            else if (obj1 is IComparable)
            {
                IComparable comparableValueX = (IComparable)obj1;

                // Comparable values use their own CompareTo, so numbers and dates keep their
                // natural order.
                compareValue = comparableValueX.CompareTo(obj2);
            }
            else if (obj1.Equals(obj2))
                compareValue = 0;
            else
                compareValue = obj1.ToString().CompareTo(obj2.ToString());

            // Descending order flips the sign: comparing 3 with 5 gives -1 in ascending order and
            // 1 in descending order.
            if (direction == ListSortDirection.Ascending)
                return compareValue;
            else
                return compareValue * -1;
        }
    }
}
