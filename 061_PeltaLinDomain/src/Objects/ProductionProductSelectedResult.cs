/*
 * A product selection result extended with the uid of its production definition.
 */
namespace PeltaLin.Domain.Objects
{
    public class ProductionProductSelectedResult : ProductSelectedResult
    {
        public long ProductionUid { get; set; }
    }
}
