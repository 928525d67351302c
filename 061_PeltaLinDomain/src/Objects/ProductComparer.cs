/*
 * Orders products by attribute2, comparing numerically when both values parse as decimals and
 * otherwise by position in a fixed clothing size table that runs from XS up to XXXXL.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ProductComparer : IComparer<Product>
    {
        string[] strSort = new string[] { "XS", "S", "M", "L", "XL", "XXL", "XXXL", "XXXXL" };

        public int Compare(Product p1, Product p2)
        {
            decimal decimalProP1;
            decimal decimalProP2;
            //如果产品属性是数字,直接比较
            if (decimal.TryParse(p1.attribute2, out decimalProP1) && decimal.TryParse(p2.attribute2, out decimalProP2))
            {
                return decimalProP1.CompareTo(decimalProP2);
            }
            //产品属性不是数字,按照属性表尺码
            else
            {
                // A value missing from the table, including a number whose partner did not parse,
                // gets index -1 and sorts before XS; for example, "M" against "XL" compares 2 with
                // 4.
                var index1 = Array.IndexOf(this.strSort, p1.attribute2);
                var index2 = Array.IndexOf(this.strSort, p2.attribute2);
                return index1.CompareTo(index2);
            }
        }
    }
}
