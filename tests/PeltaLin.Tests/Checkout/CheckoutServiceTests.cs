/*
 * Runs CheckoutService against a new SQLite POS database in a unique temp folder, with the option
 * and category repositories replaced by fixed fakes. It checks the order total, each line's share
 * of a whole-order discount, and the discount date that Reset carries. The constructor closes
 * connections left open, sets up the domain on the new file, maps the fakes and sets an Owner as
 * the account. Dispose closes the connections and clears the SQLite pool before deleting the
 * folder, so no open handle holds the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Data.SQLite;
using Xunit;

namespace PeltaLin.Tests.Checkout
{
    using PeltaLin.CheckoutManage;
    using PeltaLin.Comm.Sqlite;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// CheckoutService over a cart the way the till builds its request: CheckoutRequestModel.Reset
    /// with the cart (V_Ticket) and customer, the whole-order discount as RequestOrderDiscount.
    /// </summary>
    [Collection("Domain database")]
    public class CheckoutServiceTests : IDisposable
    {
        /// <summary>
        /// Returns a default UserOption and no print templates. The members that write throw
        /// NotSupportedException, so a checkout path that tries to change options fails the test.
        /// </summary>
        class UserOptions : IUserOptionRepository
        {
            public UserOption Get() => new UserOption();
            public bool Add(UserOption userOption) => throw new NotSupportedException();
            public bool DeleteByUserId(long userId) => throw new NotSupportedException();
            public bool Modify(UserOption userOption) => throw new NotSupportedException();
            public UserOption GetInDB() => Get();
            public void ClearCache() { }
            public void RefreshCache(string key) { }
            public UserOptionExt GetUserOptionExtInfo() => new UserOptionExt();
            public bool HasNewTicketTemplate(PrintPrinterType? printType = null) => false;
            public PrintTemplate GetNewTicketTemplate(PrintPrinterType? printType = null, PrintTemplateSize? printSize = null) => null;
            public PrintTemplate GetNewTemplate(PrintPrinterType? printType, PrintTemplateType type, PrintTemplateSize size) => null;
            public System.Collections.Generic.IEnumerable<PrintTemplate> GetNewTicketTemplates(PrintTemplateType printType, PrintUseType? useType = null) => new PrintTemplate[0];
        }

        /// <summary>
        /// Reports no category for any product. The write methods throw, so checkout may only read
        /// categories here.
        /// </summary>
        class Cates : ICateRepository
        {
            public System.Collections.Generic.IEnumerable<Cate> GetCateByProductUIds(params long[] productUids) => new Cate[0];
            public string GetLabelPrinterUids(long productUid) => throw new NotSupportedException();
            public string[] GetPrinterByProductUId(long productUid) => throw new NotSupportedException();
            public Cate GetCateByProductUId(long productUid) => null;
            public bool UpdateSellOffInfo(System.Collections.Generic.IEnumerable<Cate> items) => throw new NotSupportedException();
            public bool UpdateEstimateStock(PeltaLin.Persistence.TransactionWrapper tran, Ticket ticket, System.Collections.Generic.IEnumerable<TicketItem> ticketItems) => throw new NotSupportedException();
            public bool UpdateEstimateStock(Ticket ticket, System.Collections.Generic.IEnumerable<TicketItem> ticketItems) => throw new NotSupportedException();
            public System.Collections.Generic.List<Cate> GetAllCate() => new System.Collections.Generic.List<Cate>();
        }

        /// <summary>
        /// The database file lies two folders below a per-run folder named with a GUID; Dispose
        /// takes the directory name twice to reach and delete that outer folder.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "checkout-" + Guid.NewGuid().ToString("N"), "PosDB", "posDB.db");

        public CheckoutServiceTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(dbFile);
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => new UserOptions());
            InstanceFactory.Current.MapDelegateIfExitReplace<ICateRepository>(() => new Cates());
            // The null target means the static Account property is set, through reflection, to a
            // new Owner.
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner());
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(dbFile)), true);
        }

        /// <summary>
        /// Builds a one-unit cart line whose BelongProduct carries the same uid and the same
        /// selling price.
        /// </summary>
        private static V_TicketItem Line(long productUid, decimal price)
        {
            return new V_TicketItem { ProductUId = productUid, Price = price, Quantity = 1, BelongProduct = new Product { uId = productUid, sellPrice = price } };
        }

        [Fact]
        public void WholeOrderDiscountIsSpreadOverTheCartWithTheRemainderOnTheFirstLine()
        {
            var cart = new V_Ticket();
            cart.Items.Add(Line(1, 1.01M));
            cart.Items.Add(Line(2, 2.03M));
            // 85 is a percentage. The lines add up to 1.01 + 2.03 = 3.04, and 3.04 x 0.85 = 2.584,
            // which rounds to 2.58, so 0.46 comes off.
            var request = new CheckoutRequestModel { RequestOrderDiscount = 85M };
            request.Reset(cart, null);

            CheckoutResponseModel response = new CheckoutService().Checkout(request);

            Assert.Equal(2.58M, response.OrderAmount);
            var lines = response.ShoppintcartItems;
            // The second line's share is 2.03 x 0.15 = 0.3045, rounded to 0.30. The first line
            // takes the remainder, 0.46 - 0.30 = 0.16, rather than its own 1.01 x 0.15 = 0.15.
            Assert.Equal(0.16M, lines[0].DiscountDetails.Single().discountTotalAmount);
            Assert.Equal(0.30M, lines[1].DiscountDetails.Single().discountTotalAmount);
            Assert.Equal(2, response.ItemCount);
        }

        [Fact]
        public void ResetDiscountsOnTheAdditionalOrderDateItCarries()
        {
            var cart = new V_Ticket();
            cart.Items.Add(Line(1, 1.01M));
            var date = new DateTime(2024, 3, 5, 10, 0, 0);
            var request = new CheckoutRequestModel();
            // The AdditionalOrderDateTime in the external info must reach
            // DiscountContext.DiscountDate, so discounts are worked out for that date and not for
            // now.
            request.Reset(cart, null, new global::PosTouch.ShoppingcartExternalInfo { AdditionalOrderDateTime = date });

            Assert.Equal(date, request.DiscountContext.DiscountDate);
        }

        [Fact]
        public void RequestNeverResetGivesNoResponse()
        {
            // A request never passed to Reset has no cart, and Checkout answers with null rather
            // than throwing.
            Assert.Null(new CheckoutService().Checkout(new CheckoutRequestModel()));
        }
    }
}
