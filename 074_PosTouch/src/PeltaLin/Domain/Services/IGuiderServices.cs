/*
 * Declares converting a Guider into a SaleGuider.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IGuiderServices
    {
        SaleGuider ConverGuiderToSaleGuider(Guider guider);
    }
}
