/*
 * Defines how inventory import items are read from a file path, with a message returned through an
 * output parameter.
 */
using System.Collections.Generic;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.ApplicationServices.Objects;

namespace PeltaLin.ApplicationServices
{
    public interface IInventoryImportService
    {   
        IEnumerable<InventoryImportItem> ReadImportDatas(string path, out string msg);
    }
}
