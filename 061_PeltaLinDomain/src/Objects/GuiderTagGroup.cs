/*
 * GuiderTagGroup describes a tag group by its name, display order, group type and owning user id.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class GuiderTagGroup
    {
        public long uid { get; set; }

        public string name { get; set; }

        public int orderIndex { get; set; }

        public int groupType { get; set; }

        public int userId { get; set; }

    }
}
