/*
 * Builds the discard slip text for two discarded lines and checks how prices and totals show with
 * and without permission to see buy prices. Print resets the shared DiscardTemp.Current, passes
 * cashier, time, remark, items and the permission flag to SetParam, and returns the text. Line
 * picks the single slip line that begins with a product name. The constructor sets the ticket
 * width and marks product 602 to be valued at its selling price and 601 not.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Products
{
    using global::PosTouch;
    using global::PosTouch.DAL;
    using global::PosTouch.P;
    using PeltaLin.Tests.PosTouch.Members;

    // The discard slip the discard history window prints (DiscardInventoryHistoryViewModel.PrintCommand
    // fills DiscardTemp with one V_DiscardInventoryItem per discarded line), over a fresh posDB whose
    // productCommonAttribute marks the products valued at their selling price.
    [Collection("Domain database")]
    public class DiscardInventoryPrintTests : System.IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the listener exists before the
        /// constructor writes its rows.
        /// </summary>
        private readonly StoreBackEndListener store = new StoreBackEndListener();

        public DiscardInventoryPrintTests()
        {
            GlobalProperty.TicketPrintSize = 48;
            // discardPriceType 1 values Cake (602) at its sell price; 0 leaves Tea (601) at its
            // buy price.
            DBHelper.ExecuteCommand("INSERT INTO productCommonAttribute(productUid, discardPriceType) VALUES(602, 1), (601, 0)");
        }

        public void Dispose()
        {
            store.Dispose();
        }

        private static string Print(bool mayShowBuyPrice)
        {
            var items = new List<IDiscardInventoryItem>
            {
                new V_DiscardInventoryItem { productUid = 601, Name = "Tea", Reason = "Expired", quantity = 2, buyPrice = 2, sellPrice = 5 },
                new V_DiscardInventoryItem { productUid = 602, Name = "Cake", Reason = "Broken", quantity = 1, buyPrice = 3, sellPrice = 8 },
            };
            var slip = DiscardTemp.Current;
            // Current is one shared slip, so whatever an earlier fill put in it is cleared first.
            slip.ClearTemplate();
            slip.SetParam("Ann(007)", "2024/05/01 10:00:00", "shelf check", items, mayShowBuyPrice);
            return slip.GetCurrentContext();
        }

        private static string Line(string slip, string name)
        {
            // Single throws when no line or several lines start with the name, which fails the
            // test.
            return slip.Split('\n').Single(l => l.StartsWith(name));
        }

        [Fact]
        public void Slip_HidesBuyPrices_WithoutThePermission_ButShowsSellPricedProducts()
        {
            var slip = Print(false);

            Assert.StartsWith("Store One", slip);
            Assert.Contains("收银员：Ann(007)", slip);
            // Tea is valued at the hidden buy price, so its line shows ** while Cake shows its
            // sell price, 8.
            Assert.Contains("**", Line(slip, "Tea"));
            Assert.DoesNotContain("**", Line(slip, "Cake"));
            Assert.Contains("8", Line(slip, "Cake"));
            Assert.Contains("2款商品报损，共3件，总进价**", slip);
            Assert.Contains("报损金额小计：**", slip);   // a hidden price hides the subtotal
        }

        [Fact]
        public void Slip_ValuesEachLineAtBuyOrSellPrice_WithThePermission()
        {
            var slip = Print(true);

            // Past the first 20 characters the Tea line carries its buy price, 2.
            Assert.Contains("2", Line(slip, "Tea").Substring(20));
            Assert.Contains("2款商品报损，共3件，总进价7", slip);    // 2 x 2 + 1 x 3
            Assert.Contains("报损金额小计：12", slip);              // Tea at buy price 2 x 2, Cake at sell price 1 x 8
            Assert.Contains("备注：shelf check", slip);
        }
    }
}
