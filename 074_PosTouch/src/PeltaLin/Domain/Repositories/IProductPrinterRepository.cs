using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Maps products to printers and edits printer address and device type.
    /// </summary>
    public interface IProductPrinterRepository
    {
        /// <summary>
        /// Gets the printer address by ProductUId
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        string[] GetByProductUId(long productUId);
        bool UpdateAddress(long printerUId, string address);
        bool UpdateDeviceType(long printerUId, int deviceType);
        /// <summary>
        /// Sets both fields in one call, rather than two separate updates.
        /// </summary>
        bool UpdateAddressAndDeviceType(long printerUId, string address, int deviceType);
    }
}
