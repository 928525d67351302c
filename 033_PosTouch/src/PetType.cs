/*
 * Serializable record of a pet type holding its id, its parent id and its name. Members are
 * virtual, so subclasses can override them.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    public class PetType
    {
        public PetType()
        {
        }

        public virtual int id { get; set; }

        public virtual int parentId { get; set; }

        public virtual string typeName { get; set; }
    }
}
