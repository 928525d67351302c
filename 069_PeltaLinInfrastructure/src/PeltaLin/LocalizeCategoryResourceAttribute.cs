/*
 * Assembly-level attribute that records one resource name string, set once by the constructor and
 * read back through ResourceName.
 */
using System;

namespace PeltaLin
{
    /// <summary>
    /// 本地化类别资源特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class LocalizeCategoryResourceAttribute : Attribute
    {
        public LocalizeCategoryResourceAttribute(string resourceName)
        {
            this.ResourceName = resourceName;
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string ResourceName { get; private set; }
    }
}
