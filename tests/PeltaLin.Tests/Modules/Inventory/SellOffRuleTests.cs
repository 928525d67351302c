using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace PeltaLin.Tests.Modules.Inventory
{
    using global::PosTouch._Model;
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// A sell-off (沽清) rule as the sell-off screens save it (ICateRepository.UpdateSellOffInfo, once the
    /// store server took it) and the cart applying it when a line is added (ShoppingcartInstance's stock
    /// check through SearchProductHelper): in a store that sells below zero stock, a sold-off product
    /// without stock is refused, an ordinary one is not.
    /// </summary>
    [Collection("Domain database")]
    public class SellOffRuleTests : IDisposable
    {
        class UserOptions : IUserOptionRepository
        {
            public UserOption Option;
            public UserOption Get() => Option;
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
            public IEnumerable<PrintTemplate> GetNewTicketTemplates(PrintTemplateType printType, PrintUseType? useType = null) => new PrintTemplate[0];
        }

        private readonly string dir = Path.Combine(Path.GetTempPath(), "selloff-" + Guid.NewGuid().ToString("N"));
        private readonly Owner accountBefore = SecurityContext.Account;
        private readonly IUserOptionRepository optionsBefore;
        private readonly ShoppingcartInstance cart;

        public SellOffRuleTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            optionsBefore = InstanceFactory.Current.GetInstance<IUserOptionRepository>();
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => new UserOptions { Option = new UserOption { StockBelowZero = 0 } });
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner());
            DBHelper.ExecuteCommand("INSERT INTO product(uId, name, sellPrice, buyPrice, stock, enable) VALUES(801, 'Beef noodles', 18, 6, 0, 1), (802, 'Pork noodles', 16, 5, 0, 1)");
            cart = new ShoppingcartInstance();
            cart.Init(new V_Ticket(), null);
        }

        public void Dispose()
        {
            InstanceFactory.Current.MapDelegateIfExitReplace<IUserOptionRepository>(() => optionsBefore);
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        private bool Add(long uid, out string msg)
        {
            var addItem = (AddProductModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AddProductModel));
            addItem.Product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(uid);
            addItem.Quantity = 1;
            V_TicketItem item;
            return cart.AddProductWithDefaultQuantity(addItem, ShoppingcartCheckoutMode.SyncCheckout, out item, out msg);
        }

        [Fact]
        public void A_sold_off_product_without_stock_is_refused_at_the_cart()
        {
            Assert.True(InstanceFactory.Current.GetInstance<ICateRepository>().UpdateSellOffInfo(new[] { new Cate { ProductUId = 801, SellSate = 1, EstimateStock = 0 } }));
            global::PosTouch.ViewModels.Products.SellOffViewModel.Current().RefreshSellOffProductUids(); // as the till's sell-off window does when it closes
            string msg;

            Assert.False(Add(801, out msg));
            Assert.Contains("Beef noodles", msg);
            Assert.True(Add(802, out msg), msg);   // not sold off: sold below zero as the store allows

            // Selling normally again (the restore saves sellState 0): the line is taken.
            Assert.True(InstanceFactory.Current.GetInstance<ICateRepository>().UpdateSellOffInfo(new[] { new Cate { ProductUId = 801, SellSate = 0 } }));
            global::PosTouch.ViewModels.Products.SellOffViewModel.Current().RefreshSellOffProductUids(); // as the till's sell-off window does when it closes
            Assert.True(Add(801, out msg), msg);
        }
    }
}
