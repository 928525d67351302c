using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A unit of measure (row of the productUnit table); an enable of -1 marks a deleted unit.
    /// </summary>
    [Serializable]
    public class ProductUnit
    {
        public long UId { get; set; }
        public long UserId { get; set; }
        public string Name { get; set; }
        public int Enable { get; set; }
    }
}
