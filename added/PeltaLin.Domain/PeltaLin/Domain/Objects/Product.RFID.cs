namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Product columns that 061 RFIDACS (RFIDProduct.CreateRFIDProduct) reads from a product row
    /// joined with its RFID tag: the time price, the quick-cashier sort value and the recognition score.
    /// </summary>
    public partial class Product
    {
        /// <summary>Price in force now (timePrice, else sellPrice).</summary>
        public decimal tempSellPrice { get; set; }

        /// <summary>Sort of the product on the quick-cashier page (ProductRapiCashier.Sort).</summary>
        public int? rapiCashierSortValue { get; set; }

        /// <summary>Match score of a recognised product.</summary>
        public decimal score { get; set; }
    }
}
