namespace PosTouch.ViewModels.RetaileHome
{
    using System;

    /// <summary>
    /// 零售版本新增属性的特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class RetailColumn : Attribute
    {
        /// <summary>
        /// 客户端列名称
        /// </summary>
        public string ColumnName { get; set; }
    }
}
