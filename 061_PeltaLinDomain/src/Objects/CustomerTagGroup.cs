/*
 * Holds one customer tag group; the nullable orderIndex, groupType and isRequired keep an unset
 * value distinct from zero.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerTagGroup
    {
        public long id { get; set; }
        public long userId { get; set; }
        public long uid { get; set; }
        public String name { get; set; }
        public Nullable<int> orderIndex { get; set; }
        public Nullable<short> groupType { get; set; }
        public Nullable<short> isRequired { get; set; }
    }
}
