/*
 * Declares the lookup of a product's printer identifiers and updates of a printer's address and
 * device type.
 */
namespace PeltaLin.Domain.Repositories
{
    public interface IProductPrinterRepository
    {
        string[] GetByProductUId(long productUId);
        bool UpdateAddress(long printerUId, string address);
        bool UpdateDeviceType(long printerUId, int deviceType);
        bool UpdateAddressAndDeviceType(long printerUId, string address,int deviceType);
    }
}
