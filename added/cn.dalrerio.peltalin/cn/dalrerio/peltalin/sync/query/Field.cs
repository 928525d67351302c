using System;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// A field of a synced entity, named as the entity (and the server) names it.
    /// </summary>
    [Serializable]
    public class Field
    {
        public Field()
        {
        }

        public Field(string name)
        {
            this.name = name;
        }

        public string name { get; set; }

        public static Field field(string name)
        {
            return new Field(name);
        }
    }
}
