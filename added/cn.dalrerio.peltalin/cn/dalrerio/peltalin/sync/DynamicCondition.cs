using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// A row filter sent with a select: every listed field must hold one of its values.
    /// </summary>
    [Serializable]
    public class DynamicCondition
    {
        public IList<MultipleValuesCondition> multipleValuesConditions { get; set; }
    }

    /// <summary>
    /// One field of a DynamicCondition and the values it may hold ("isDefault" in "1").
    /// </summary>
    [Serializable]
    public class MultipleValuesCondition
    {
        public string filedName { get; set; }

        public IList<string> values { get; set; }
    }
}
