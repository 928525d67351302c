
/*
 * Lists label kinds; members take implicit values counting up from zero in declaration order, so
 * inserting or reordering entries changes their numbers.
 */
namespace PosTouch._Common.Printer.PrintDataReader.Label
{
    public enum LabelType
    {
        Procut,
        Cashier,
        PrePackage,
        ProductLabel,
        LargeLabel,
        AVC,
        YBBaby,
        PriceSettingLable,
        Product,
        PriceTag,
        Inventory,
        DISCOUNT_CODE,
        国内通用标签,
        新装修Trolley标签,
    }
}
