/*
 * Product scale options: three sync settings typed as object, so any value fits, and a piece
 * format string.
 */
namespace PeltaLin.Domain.Objects
{
    public class ProductExtScaleSetting
    {
        public object SyncCustomerPrice { get; set; }

        public object SyncProductionDate { get; set; }

        public object SyncExpiredDate { get; set; }

        public string PieceFormat { get; set; }
    }
}
