/*
 * Gives every formatter the same cell splitter and a fixed-width type label, so changing these
 * static fields changes the output of all formatters.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters
{
    public static class TemplateFormatterExtensions
    {
        public static string CellSpiltterTag = "<CellSpiltter>";
        public static int TagTypeLength = 20;

        public static string GetCellSpiltterTag(this ITemplateFormatter formatter)
        {
            return CellSpiltterTag;
        }

        public static string FormatTagType(this ITemplateFormatter formatter, string tagType)
        {
            // PadRight never shortens a string, so a type name longer than 20 characters comes out
            // wider than the field.
            return tagType.PadRight(TagTypeLength, ' ');
        }
    }
}
