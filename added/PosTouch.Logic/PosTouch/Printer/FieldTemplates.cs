// The templates below print through their [TemplateField] members and the store's print template
// (as DataTemp does): they keep no fixed text, so there is nothing to clear and no fixed context.

namespace PosTouch.Printer.Template
{
    internal partial class DiscountRecommendedTemplate
    {
        internal override bool ClearTemplate() { return true; }
        internal override string GetCurrentContext() { return null; }
        internal override string GetDriveContext() { return null; }
    }

    internal partial class SaleProductTemplate
    {
        internal override bool ClearTemplate() { return true; }
        internal override string GetCurrentContext() { return null; }
        internal override string GetDriveContext() { return null; }
    }
}
