/*
 * Defines hot key import and export: reading hot keys from a path, turning a list into bytes, and
 * writing a list to a path.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ApplicationServices
{
    public interface IHotKeyImportServices
    {
        IEnumerable<HotKey> ReadImportDatas(string path);

        byte[] WriteHotKeyDatas(List<HotKey> hotKeyList);

        bool ExportDatas(string path, List<HotKey> hotKeys, bool exportError = false);
    }
}
