/*
 * Every public method calls EnsureTables before touching the database, then reads or writes
 * through PosDbRows. Device settings pass through the private DeviceRow, which joins the category
 * list into a comma string on the way in and splits it back on the way out. Hot-key settings map
 * straight onto ScaleDeviceHotkeySetting with no conversion.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The barcode scales set up at this till (table barcodeScaleDevice, one row per scale: address,
    /// kind, the categories it takes as a comma list, transfer state and times) and the hot-key page
    /// layout per scale kind (table barcodeScaleHotkeySetting). Both are this device's own settings,
    /// not synced, so the tables are made on first use. Written from the callers: the scale
    /// transfer service (BarcodeScaleDeviceServices) and the scale pages of the device module.
    /// </summary>
    public class BarcodeScaleDeviceRepository : IBarcodeScaleDeviceRepository
    {
        /// <summary>
        /// Guards table creation so that only one thread runs the CREATE statements at a time.
        /// </summary>
        private static readonly object schemaLock = new object();
        /// <summary>
        /// Set only when both CREATE statements succeed, so a failed attempt is retried on the next
        /// call. Being static, it is shared by every instance for the life of the process.
        /// </summary>
        private static bool schemaReady;

        public IEnumerable<ScaleDeviceSetting> GetDevices(bool IsAutoTransfer = false)
        {
            EnsureTables();
            // With IsAutoTransfer true, only rows flagged 1 are returned. Ordering by rowid keeps
            // the list in the same order between reads.
            string sql = "SELECT * FROM barcodeScaleDevice" + (IsAutoTransfer ? " WHERE IsAutoTransfer = 1" : "") + " ORDER BY rowid";
            return PosDbRows.Query<DeviceRow>(sql).Select(r => r.ToSetting()).ToList();
        }

        public ScaleDeviceHotkeySetting GetHotkeySetting(BarcodeScaleDeviceType deviceType)
        {
            EnsureTables();
            // DeviceType is the table's primary key, so at most one row matches. The result is
            // null when this scale kind has no layout saved.
            return PosDbRows.Query<ScaleDeviceHotkeySetting>("SELECT * FROM barcodeScaleHotkeySetting WHERE DeviceType = @DeviceType", new SQLiteParameter("@DeviceType", (int)deviceType)).FirstOrDefault();
        }

        public bool UpdateDevice(ScaleDeviceSetting setting)
        {
            // A device without a Uid cannot be matched to a row, so it is refused before any table
            // work.
            if (setting == null || string.IsNullOrEmpty(setting.Uid))
            {
                return false;
            }
            EnsureTables();
            // Writes through PosDbRows.Insert with its third argument set to true, which AddDevice
            // does not pass.
            return PosDbRows.Insert("barcodeScaleDevice", DeviceRow.From(setting), true);
        }

        public bool UpdateFontSizeofScaleDeviceHotkeySetting(int size, int deviceType)
        {
            EnsureTables();
            // Only an existing row for that scale kind is changed; this statement never creates a
            // layout row.
            return PosDbRows.Execute("UPDATE barcodeScaleHotkeySetting SET FontSize = @FontSize WHERE DeviceType = @DeviceType",
                new SQLiteParameter("@FontSize", size), new SQLiteParameter("@DeviceType", deviceType));
        }

        public bool AddDevice(ScaleDeviceSetting setting)
        {
            if (setting == null)
            {
                return false;
            }
            // A missing Uid is filled in on the caller's own object as a 32-digit hex Guid with no
            // dashes, so the caller sees the key that was stored.
            if (string.IsNullOrEmpty(setting.Uid))
            {
                setting.Uid = Guid.NewGuid().ToString("N");
            }
            EnsureTables();
            return PosDbRows.Insert("barcodeScaleDevice", DeviceRow.From(setting));
        }

        public bool DeleteDevice(ScaleDeviceSetting setting)
        {
            EnsureTables();
            // EnsureTables still runs for a null setting, which then returns false without a
            // delete.
            return setting != null && PosDbRows.Execute("DELETE FROM barcodeScaleDevice WHERE Uid = @Uid", new SQLiteParameter("@Uid", setting.Uid));
        }

        public bool DeleteAllDevice()
        {
            EnsureTables();
            // Removes every configured scale but leaves the hot-key layouts untouched.
            return PosDbRows.Execute("DELETE FROM barcodeScaleDevice");
        }

        private static void EnsureTables()
        {
            lock (schemaLock)
            {
                if (schemaReady)
                {
                    return;
                }
                // Both statements use IF NOT EXISTS, so running them against tables that already
                // exist is harmless. The second runs only if the first reports success.
                schemaReady = PosDbRows.Execute(@"CREATE TABLE IF NOT EXISTS barcodeScaleDevice (Uid TEXT PRIMARY KEY, Ip TEXT, Port INTEGER, DeviceType INTEGER, Remark TEXT,
 CategoriesText TEXT, Operate INTEGER, TransferState TEXT, LastTransferHotkeyTime DATETIME, LastTransferPLUTime DATETIME, IsAutoTransfer INTEGER, BarcodeType TEXT, DeviceName TEXT)")
                    && PosDbRows.Execute(@"CREATE TABLE IF NOT EXISTS barcodeScaleHotkeySetting (DeviceType INTEGER PRIMARY KEY, CellWeight INTEGER, CellHeight INTEGER, RowCount INTEGER,
 ColumnCount INTEGER, KeyPage INTEGER, FontSize INTEGER, FontFamily TEXT, PageWidth INTEGER, PageHeight INTEGER, KeysLocation TEXT)");
            }
        }

        /// <summary>A row of barcodeScaleDevice; the categories as a comma list.</summary>
        private class DeviceRow
        {
            public string Uid { get; set; }
            public string Ip { get; set; }
            public int Port { get; set; }
            public int DeviceType { get; set; }
            public string Remark { get; set; }
            public string CategoriesText { get; set; }
            public int Operate { get; set; }
            public string TransferState { get; set; }
            public DateTime? LastTransferHotkeyTime { get; set; }
            public DateTime? LastTransferPLUTime { get; set; }
            public bool IsAutoTransfer { get; set; }
            public string BarcodeType { get; set; }
            public string DeviceName { get; set; }

            public static DeviceRow From(ScaleDeviceSetting s)
            {
                // Categories are joined with commas, so [3, 17] is stored as "3,17", and a null
                // list is stored as null.
                return new DeviceRow
                {
                    Uid = s.Uid, Ip = s.Ip, Port = s.Port, DeviceType = (int)s.DeviceType, Remark = s.Remark,
                    CategoriesText = s.Categories == null ? null : string.Join(",", s.Categories),
                    Operate = s.Operate, TransferState = s.TransferState, LastTransferHotkeyTime = s.LastTransferHotkeyTime,
                    LastTransferPLUTime = s.LastTransferPLUTime, IsAutoTransfer = s.IsAutoTransfer, BarcodeType = s.BarcodeType, DeviceName = s.DeviceName
                };
            }

            public ScaleDeviceSetting ToSetting()
            {
                // An empty or null CategoriesText gives an empty list. Otherwise each comma part
                // is parsed as a long, so "3,17" gives [3, 17]. The raw text is also copied into
                // CategoriesText.
                return new ScaleDeviceSetting
                {
                    Uid = Uid, Ip = Ip, Port = Port, DeviceType = (BarcodeScaleDeviceType)DeviceType, Remark = Remark,
                    Categories = string.IsNullOrEmpty(CategoriesText) ? new List<long>() : CategoriesText.Split(',').Select(long.Parse).ToList(),
                    CategoriesText = CategoriesText, Operate = Operate, TransferState = TransferState, LastTransferHotkeyTime = LastTransferHotkeyTime,
                    LastTransferPLUTime = LastTransferPLUTime, IsAutoTransfer = IsAutoTransfer, BarcodeType = BarcodeType, DeviceName = DeviceName
                };
            }
        }
    }
}
