/*
 * Pet type record: id, parent type id and name, with a public parameterless constructor.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 宠物类型
    /// </summary>
    [Serializable]
    public class PetType
    {
        public PetType() { }

        public int id { get; set; }

        public int parentId { get; set; }

        public string typeName { get; set; }
    }
}
