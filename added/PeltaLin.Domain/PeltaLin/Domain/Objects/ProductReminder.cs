using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A periodic product's reminder setting (周期性商品): after a sale of the product the member is
    /// reminded to come back when cycleDays have passed.
    /// </summary>
    [Serializable]
    public class ProductReminder
    {
        public int cycleDays { get; set; }
    }
}
