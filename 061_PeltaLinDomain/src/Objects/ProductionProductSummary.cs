/*
 * Light list view of a production definition: uid, production type, product and unit name.
 */
namespace PeltaLin.Domain.Objects
{
    public class ProductionProductSummary
    {
        public long Uid { get; set; }

        public int ProductionType { get; set; }

        public Product Product { get; set; }

        public string UnitName { get; set; }
    }
}
