/*
 * Declares storage of web printer settings: insert and update by record, and save, delete and
 * lookup keyed by printer name.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IPrinterSettingRepository
    {
        long Insert(WebPrinterSetting setting);
        bool Update(WebPrinterSetting setting);
        void SaveByName(WebPrinterSetting setting);
        bool DeleteByName(string name);
        List<WebPrinterSetting> QueryList();
        WebPrinterSetting GetPrinterByName(string printerName);
    }
}
