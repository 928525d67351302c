/*
 * Ties a class to one full type name string, which is fixed in the constructor and exposed
 * read-only.
 */
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Only one per class is allowed, and subclasses inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class,AllowMultiple = false,Inherited = true)]
    public class PrintTempBuilderAttribute : Attribute
    {
        string fullTypeName;
        public PrintTempBuilderAttribute(string fullTypeName)
        {
            this.fullTypeName = fullTypeName;
        }

        public string FullTypeName
        {
            get
            {
                return fullTypeName;
            }
        }
    }
}
