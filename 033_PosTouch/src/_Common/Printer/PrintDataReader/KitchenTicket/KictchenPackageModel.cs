/*
 * Adapts a kitchen ticket item to the PackageModel base. The cart name is fixed at construction,
 * while the name, unit price, quantity and total are read from the kept item on every call.
 * Because of that, changes made to the item after construction show through.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.Printer.PrintDataReader.KitchenTicket;
using PosTouch.P;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{
    class KictchenPackageModel : PackageModel
    {
        private KictchenTicketPrintItemModel package;
        private string cartName;
        public KictchenPackageModel(KictchenTicketPrintItemModel package, string cartName)
        {
            this.package = package;
            this.cartName = cartName;
        }
        protected override string GetCartName()
        {
            return this.cartName;
        }
        protected override decimal? GetItemPrice()
        {
            return this.package.Product.sellPrice;
        }
        protected override string GetName()
        {
            return this.package.Product.name;
        }
        protected override decimal? GetQty()
        {
            return this.package.Quantity;
        }
        protected override decimal? GetTotalPrice()
        {
            return this.package.Subtotal;
        }
    }
}
