/*
 * Lets Newtonsoft.Json use custom JSON names for chosen properties. A name map is given at
 * construction and checked for each property name; any name not in the map gets the default
 * resolver's naming.
 */
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class ApiResultDefaultContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// 存储属性名对应的JSON序列化属性名
        /// </summary>
        private Dictionary<string, string> _mapResultProperties = null;

        public ApiResultDefaultContractResolver(Dictionary<string, string> mapResultProperties)
        {
            _mapResultProperties = mapResultProperties;
        }

        protected override string ResolvePropertyName(string propertyName)
        {
            string jsonPropertyName;

            // A null map is allowed and sends every name to the default. Matching follows the
            // comparer of the dictionary the caller passed in.
            if (_mapResultProperties != null
                && _mapResultProperties.TryGetValue(propertyName, out jsonPropertyName))
            {
                return jsonPropertyName;
            }
            return base.ResolvePropertyName(propertyName);
        }
    }
}
