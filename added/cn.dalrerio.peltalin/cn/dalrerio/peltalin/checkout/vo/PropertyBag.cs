using System;
using System.Collections.Generic;
using System.Linq;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// Extra named values the checkout carries with a basket item or bind item. Match data are the
    /// values two cart lines must share to be merged into one basket item (see getMatchKey);
    /// properties are carried along and read back by name.
    /// </summary>
    [Serializable]
    public class PropertyBag
    {
        private readonly List<KeyValuePair<string, object>> matchData = new List<KeyValuePair<string, object>>();

        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// Sets a match value; a name given again replaces its value and keeps its place.
        /// </summary>
        public void putMatchData(string name, object value)
        {
            int index = matchData.FindIndex(o => o.Key == name);
            if (index >= 0)
            {
                matchData[index] = new KeyValuePair<string, object>(name, value);
            }
            else
            {
                matchData.Add(new KeyValuePair<string, object>(name, value));
            }
        }

        /// <summary>
        /// The match values as one text, in the order they were put, e.g. "Remark=a;IsGive=False";
        /// lists are written item by item, so two bags holding equal values give equal keys.
        /// </summary>
        public string getMatchKey()
        {
            return string.Join(";", matchData.Select(o => o.Key + "=" + ToMatchText(o.Value)));
        }

        private static string ToMatchText(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is string text)
            {
                return text;
            }
            if (value is System.Collections.IEnumerable items)
            {
                return "[" + string.Join(",", items.Cast<object>().Select(ToMatchText)) + "]";
            }
            return value.ToString();
        }

        public void putProperty(string name, object value)
        {
            properties[name] = value;
        }

        /// <summary>
        /// The property of that name, or null when none was put.
        /// </summary>
        public object getProperty(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : null;
        }

        public bool hasProperty(string name)
        {
            return properties.ContainsKey(name);
        }
    }
}
