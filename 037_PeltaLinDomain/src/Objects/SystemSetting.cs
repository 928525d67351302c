/*
 * Serializable id, value and remark for one system setting, with plain backing fields behind each
 * property.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SystemSetting
    {
        private string id;
        /// <summary>
        /// Value and Remark start as empty strings while id has no initialiser. A new instance
        /// therefore has a null Id until one is set.
        /// </summary>
        private string value = string.Empty;
        private string remark = string.Empty;

        public SystemSetting()
        {
        }

        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        public string Remark
        {
            get
            {
                return this.remark;
            }
            set
            {
                this.remark = value;
            }
        }
    }
}
