namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One cargo category offered by a delivery platform.
    /// </summary>
    public class CargoTypesItem
    {
        /// <summary>
        /// 类目Id
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// 类目名称
        /// </summary>
        public string typeName { get; set; }
    }
}
