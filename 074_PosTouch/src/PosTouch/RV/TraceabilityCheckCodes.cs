using System.Collections.Generic;

namespace PosTouch.RV
{
    /// <summary>
    /// Holds one bundled product's scanned traceability codes together with its stock and purchase
    /// quantity, so scans can be checked against both.
    /// </summary>
    class TraceabilityCheckCodes
    {
        /// <summary>
        /// 组合商品关联店铺对应的商品窗体库存
        /// </summary>
        public decimal Stock { get; set; }
        /// <summary>
        /// 组合商品 本次购买数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 已扫描的Stk条码
        /// </summary>
        public List<string> TraceabilityCodes { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string Name { get; set; }
    }
}
