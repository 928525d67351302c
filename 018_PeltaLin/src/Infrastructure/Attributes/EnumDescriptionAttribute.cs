/*
 * Attribute carrying a display description and an optional key; the int constructor stores the key
 * as its decimal text, and the one-argument form leaves Key null.
 */
#region

using System;

#endregion

namespace PeltaLin.Infrastructure.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
            : this(description, "")
        {
        }

        public EnumDescriptionAttribute(string description, int key)
            : this(description, key.ToString())
        {
        }

        public EnumDescriptionAttribute(string description, string key)
        {
            this.Description = description;
            // An empty key becomes null, so callers need only test Key for null.
            if (String.IsNullOrEmpty(key)) key = null;
            this.Key = key;
        }

        public string Key { get; set; }

        public string Description { get; set; }
    }
}
