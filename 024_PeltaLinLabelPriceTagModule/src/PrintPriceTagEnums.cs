/*
 * Declares the enumerations for price tag pages, sub-pages, full-screen filter kinds, print queue
 * error policies and print queue states. Each member has an explicit integer value, so renumbering
 * a member changes what any cast from an int produces. AllScreenType is internal and the others
 * are public.
 */
namespace PeltaLin.LabelPriceTagModule
{
    public enum AllScreenPriceType
    {
        All = 0,
        SellPrice = 1,
        Promotion = 2,
    }

    internal enum AllScreenType
    {
        Brand = 0,
        Supplier = 1,
        CartonCode = 2,
    }

    public enum PrintPriceTagPageEnum
    {
        Main = 0,
        Batch = 1,
        StockFlow = 2,
        CreateDate = 3,
        SingleProduct = 4,
        Promotion = 5,
        PriceSchedule = 6,
        ProductCollect = 7,
        SupplierProduct = 8,
        ProductPlanList = 9,
    }

    public enum PrintPriceTagSubPageEnum
    {
        Category = 0,
        Brand = 1,
        StockFlow = 2,
        CreateDate = 3,
        SingleProduct = 4,
        Promotion = 5,
        PriceSchedule = 6,
        ProductCollect = 7,
        SupplierProduct = 8,
        Supplier = 9,
        AllScreen = 10,
        HearedColumnVisible = 11,
        ProductPlanList = 12,
        PlanPrintForErp = 13,
        /// <summary>
        /// PrintQueue is 20 rather than the next value in sequence, so code that walks this enum by
        /// value cannot assume the numbers are contiguous.
        /// </summary>
        PrintQueue = 20,
    }

    public enum PrintQueueErrorPolicy
    {
        LabelPriceTag = 0,
        PauseOnError = 1,
        ForceAbortOnStockLocalHardwareError = 2,
    }

    public enum PrintQueueState
    {
        Wait = 0,
        Printing = 1,
        Printed = 2,
        Pause = 3,
    }
}
