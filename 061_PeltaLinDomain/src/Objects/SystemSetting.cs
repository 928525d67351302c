/*
 * Serializable record of a setting's id, value and remark; on a freshly constructed instance id is
 * null while value and remark start as empty strings, so only Id can read null before any setter
 * runs.
 */
using System;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SystemSetting
    {
        private string id = null;
        private string value = string.Empty;
        private string remark = string.Empty;
    
        public SystemSetting()
        {
        }

        /// <summary>
        ///  Id
        /// </summary>
        public string Id { get { return id; }  set { id = value; } }
        /// <summary>
        ///  值
        /// </summary>
        public string Value { get { return this.value; }  set { this.value = value; } }
        /// <summary>
        ///  备注
        /// </summary>
        public string Remark { get { return remark; }  set { remark = value; } }

     
    }
}
