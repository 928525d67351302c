/*
 * Mirrors the description attribute: a description plus an optional key, repeatable and inherited,
 * with every constructor routed to the string-key one.
 */
using System;

namespace PeltaLin.Infrastructure.Attributes
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class EnumOpenWayAttribute : Attribute
    {
        public string Key { get; set; }
        public string Description { get; set; }

        public EnumOpenWayAttribute(string description)
            : this(description, string.Empty)
        {

        }
        public EnumOpenWayAttribute(string description, int key)
            : this(description, key.ToString())
        {

        }
        public EnumOpenWayAttribute(string description, string key)
        {
            Description = description;
            // A null or empty key is normalized to null; an int key such as 3 arrives here as "3".
            if (string.IsNullOrEmpty(key)) key = null;
            Key = key;
        }

    }
}
