/*
 * Defines how card numbers are read from a file path, with a message output.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ApplicationServices
{
    public interface ICardImportService
    {   
        IEnumerable<string> ReadImportDatas(string path, out string msg);
    }
}
