/*
 * Carries a description and an optional key for any target, repeatable and inherited; all
 * constructors end in the string-key one.
 */
using System;

namespace PeltaLin.Infrastructure.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class EnumDescriptionAttribute : Attribute
    {
        public string Key { get; set; }
        public string Description { get; set; }

        public EnumDescriptionAttribute(string description)
            : this(description, string.Empty)
        {

        }
        public EnumDescriptionAttribute(string description, int key)
            : this(description, key.ToString())
        {

        }
        public EnumDescriptionAttribute(string description, string key)
        {
            Description = description;
            // Empty keys become null, so new EnumDescriptionAttribute("x").Key is null, while an
            // int key 5 is stored as "5".
            if (string.IsNullOrEmpty(key)) key = null;
            Key = key;

        }

    }
}
