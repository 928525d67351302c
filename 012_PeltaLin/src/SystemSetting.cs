/*
 * One key/value row of the systemSetting table, cached and persisted by SystemSettingRepository
 * under its Id. Value and Remark start as empty strings while Id starts null, and GetAll fills
 * instances from the table's columns.
 */
using System;

namespace PeltaLin
{
    [System.Serializable]
    internal class SystemSetting
    {
        private string id;
        private string value = string.Empty;
        private string remark = string.Empty;
        public SystemSetting() { }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
    }
}
