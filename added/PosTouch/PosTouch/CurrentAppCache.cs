namespace PosTouch
{
    /// <summary>
    /// Data the till keeps for its screens while they are open.
    /// </summary>
    public class CurrentAppCache
    {
        /// <summary>
        /// A product of a stock count list (StocktakingExportCSV): its category and name, barcode
        /// and the stock before the count.
        /// </summary>
        public class InventoryProduct
        {
            public string CategoryName { get; set; }

            public string Name { get; set; }

            public string Barcode { get; set; }

            public decimal? AgoStock { get; set; }
        }
    }
}
