namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Plain holder with no logic. Quantity is the number of traceability codes per unit, so a full
    /// set for a line needs Quantity times the unit count.
    /// </summary>
    public class TraceabilityCheckCodes
    {
        /// <summary>
        /// 库存
        /// </summary>
        public decimal Stock { get; set; }

        /// <summary>
        /// 每一单位的追溯码数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 追溯码集合
        /// </summary>
        public System.Collections.Generic.List<string> TraceabilityCodes { get; set; }

        /// <summary>
        /// 商品名
        /// </summary>
        public string Name { get; set; }
    }
}
