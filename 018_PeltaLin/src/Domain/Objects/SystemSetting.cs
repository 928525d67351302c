/*
 * A serializable holder for one setting: an Id with Value and Remark strings. Value and Remark
 * start as empty strings, while Id stays null until set.
 */
namespace PeltaLin.Domain.Objects
{
    using System;


    [Serializable]
    public class SystemSetting
    {
        #region Private fields
        private string id;
        private string value = string.Empty;
        private string remark = string.Empty;
        #endregion

        #region Public class methods
        public SystemSetting()
        {
        }
        #endregion

        #region Public instance properties
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Value
        {
            get { return value; }
            // The field shares its name with the setter's implicit parameter, so this.value is
            // needed to assign the field.
            set { this.value = value; }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        #endregion
    }
}
