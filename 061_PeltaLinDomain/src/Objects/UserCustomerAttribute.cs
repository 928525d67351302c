/*
 * Custom customer attribute: key and value strings, the int flags isRequire and isEditable,
 * groupType and attributeDataType, all scoped by userId.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 已建立的用户自定义属性
    /// </summary>
    [Serializable]
    public class UserCustomerAttribute
    {
        public long uid { get; set; }
        public long userId { get; set; }
        public string attributeKey { get; set; }
        public string attributeValue { get; set; }
        public int isRequire { get; set; }
        public int isEditable { get; set; }
        public int groupType { get; set; }
        public int attributeDataType { get; set; }
    }
}
