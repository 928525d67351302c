/*
 * Reads one device-setting row from a DataRow into a serializable HostSetting, taking each column
 * by its fixed name through the GetValue extension.
 */
using System;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// One row of the hostSetting table: a named setting of a device.
    /// </summary>
    [Serializable]
    public class HostSetting
    {
        public long Id { get; set; }
        public int UserId { get; set; }
        public string DeviceId { get; set; }
        public string ItemName { get; set; }
        public string ItemValue { get; set; }
        public string ItemDesc { get; set; }
        public DateTime CreateDateTime { get; set; }
        public DateTime UpdateDateTime { get; set; }
        public bool IsDel { get; set; }

        /// <summary>
        /// Column names must match the table's columns exactly. How each cell is converted, DBNull
        /// included, depends on what GetValue does for the requested type. Id is read as long,
        /// while UserId is read as int.
        /// </summary>
        public static HostSetting Create(DataRow row)
        {
            return new HostSetting
            {
                Id = row.GetValue<long>("id"),
                UserId = row.GetValue<int>("userId"),
                DeviceId = row.GetValue<string>("deviceId"),
                ItemName = row.GetValue<string>("itemName"),
                ItemValue = row.GetValue<string>("itemValue"),
                ItemDesc = row.GetValue<string>("itemDesc"),
                CreateDateTime = row.GetValue<DateTime>("createDateTime"),
                UpdateDateTime = row.GetValue<DateTime>("updateDateTime"),
                IsDel = row.GetValue<bool>("isDel")
            };
        }
    }
}
