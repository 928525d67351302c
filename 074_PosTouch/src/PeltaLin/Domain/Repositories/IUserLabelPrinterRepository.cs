/*
 * Declares label printer reads and an address update by printer uid; when listing, isAvailable is
 * false if the caller leaves it out.
 */
namespace PeltaLin.Domain.Repositories
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;

    public interface IUserLabelPrinterRepository
    {
        List<UserLabelPrinter> GetAllUserLabelPrinters(bool isAvailable = false);
        bool UpdateUserLabelPrinter(long printerUid, string address);
        /// <summary>
        /// Takes the printer uids as one string and returns the IP strings as a list.
        /// </summary>
        List<string> GetLabelPrinterIPsByPrinterUids(string printerUids);
    }
}
