/*
 * Takeaway package line: uid, name, quantity and undiscounted unit price.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class TakeawayPackage
    {
        public long Uid { get; set; }

        public String Name { get; set; }

        public decimal Qty { get; set; }

        //外带餐包单价，无折扣
        public decimal Price { get; set; }
    }
}
