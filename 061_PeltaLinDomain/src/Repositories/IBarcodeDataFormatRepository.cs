/*
 * The only member lists BarcodeDataFormat entries; the interface declares no writes.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IBarcodeDataFormatRepository
    {
        List<BarcodeDataFormat> GetBarcodeDataFormats();
    }
}
