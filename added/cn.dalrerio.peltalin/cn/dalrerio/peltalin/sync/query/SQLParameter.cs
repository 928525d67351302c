using System;

namespace cn.dalrerio.peltalin.sync.query
{
    /// <summary>
    /// A named value of a statement handed to a SQLExecutor; the executor binds it as "@" + name.
    /// </summary>
    [Serializable]
    public class SQLParameter
    {
        public SQLParameter()
        {
        }

        public SQLParameter(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        public string name { get; set; }

        public object value { get; set; }
    }
}
