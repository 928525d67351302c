/*
 * Renames properties during Newtonsoft.Json serialisation and deserialisation, using a map from
 * property name to JSON name that the caller supplies, such as BaseApiModel.ApiResultPropertyMaps.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace PeltaLin
{
    /// <summary>
    /// API请求返回数据转换影射
    /// </summary>
    internal class ApiResultDefaultContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        private Dictionary<string,string> _mapResultProperties = null;

        public ApiResultDefaultContractResolver(Dictionary<string, string> mapResultProperties)
        {
            _mapResultProperties = mapResultProperties;
        }

        protected override string ResolvePropertyName(string propertyName)
        {
            string mapResultProperty;
            // The lookup matches the property name case-sensitively; a null map or a missing entry
            // falls back to the default resolver's name.
            if (_mapResultProperties != null && _mapResultProperties.TryGetValue(propertyName, out mapResultProperty))
            {
                return mapResultProperty;
            }

            return base.ResolvePropertyName(propertyName);
        }
    }
}
