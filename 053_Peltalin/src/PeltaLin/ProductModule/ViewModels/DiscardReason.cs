/*
 * A plain data holder for one discard reason: two ids, detail text and an integer enable value.
 */
namespace PeltaLin.ProductModule.ViewModels
{
    public class DiscardReason
    {
        public long Uid { get; set; }

        public long UserId { get; set; }

        public string Detail { get; set; }

        public int Enable { get; set; }
    }
}
