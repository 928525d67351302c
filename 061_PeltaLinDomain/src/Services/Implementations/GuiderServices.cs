/*
 * Maps a Guider to the SaleGuider recorded on a sale.
 */
namespace PeltaLin.Domain.Services.Implementations
{
    using PeltaLin.Domain.Objects;

    public class GuiderServices : IGuiderServices
    {
        /// <summary>
        /// 转化护理师
        /// </summary>
        /// <param name="guider"></param>
        /// <returns></returns>
        public SaleGuider ConverGuiderToSaleGuider(Guider guider)
        {
            // A new object is always returned; a null guider, or one whose UId is zero or less,
            // yields a SaleGuider with default field values.
            SaleGuider saleGuider = new SaleGuider();
            if (guider != null && guider.UId > 0)
            {
                saleGuider.GuiderJobNumber = guider.JobNumber;
                saleGuider.GuiderName = guider.Name;
                // Designated guiders map to DESIGNATED, and every other guider maps to RANDOM.
                saleGuider.GuiderType = guider.IsDesignated ? SaleGuiderType.DESIGNATED : SaleGuiderType.RANDOM;
                saleGuider.GuiderUid = guider.UId;
            }
            return saleGuider;

        }
    }
}
