/*
 * Exposes the labels of the batch arrival page as static string properties so XAML can bind them
 * by name.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Localized UI strings read from XAML as {x:Static entityModel:L10N.X} (032 batch arrival page).
    /// </summary>
    public static class L10N
    {
        /// <summary>
        /// Each property is expression-bodied, so Localize runs again on every read rather than
        /// once. The key text passed to Localize must stay exactly as written.
        /// </summary>
        public static string BatchArrival => "批次到货".Localize();
        public static string BatchNumber => "批次号".Localize();
        public static string GiftQuantity => "赠品数量".Localize();
        public static string InStockQuantity => "到货数量".Localize();
        public static string IsNull => "无".Localize();
        public static string OrgGiftQuantity => "原赠品数量".Localize();
        public static string OrgInStockQuantity => "原到货数量".Localize();
        public static string ProductionDate => "生产日期".Localize();
        public static string TotalQuantity => "合计数量".Localize();
        public static string TotalStock => "合计库存".Localize();
        public static string ValidDate => "有效期".Localize();
    }
}
