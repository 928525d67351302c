/*
 * Builds cart item additional-info objects from data tables, data readers or JSON arrays. Each
 * record or token is sent to a factory found by its additional-info type name. When a record has
 * no type name, the single-item Build methods return null. The JSON path drops these nulls from
 * its list, while the table and reader paths pass the Build results to the ToObjects extension.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物车Item的附加消息集合解析器
    /// </summary>
    public class ShoppingcartItemAdditionalInfosFactory
    {
        /// <summary>
        /// 从DataTable中批量解析集合
        /// </summary>
        public List<IShoppingcartItemAdditionalInfo> BuildItems(DataTable dataTable)
        {
            // Build is called once for each row through the ToObjects extension.
            return dataTable.ToObjects(row => Build(row));
        }

        /// <summary>
        /// 从DbDataReader中批量解析集合
        /// </summary>
        public List<IShoppingcartItemAdditionalInfo> BuildItems(DbDataReader dataReader)
        {
            return dataReader.ToObjects(row => Build(row));
        }

        /// <summary>
        /// 从Json响应数据中解析结果集
        /// </summary>
        public List<IShoppingcartItemAdditionalInfo> BuildItems(string json)
        {          
            // Wraps the string in a JsonTextReader and disposes of the reader after the array has
            // been loaded.
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                return BuildItems(reader);
            }
        }

        /// <summary>
        /// 从JsonReader中解析结果集
        /// </summary>
        public List<IShoppingcartItemAdditionalInfo> BuildItems(JsonReader reader)
        {
            var list = new List<IShoppingcartItemAdditionalInfo>();
            // The reader must be positioned at a JSON array, because JArray.Load reads the whole
            // array from it.
            var arr = JArray.Load(reader);
            foreach (var obj in arr)
            {
                // The reader has already been moved past the whole array by this point. Each
                // factory gets it together with the token, and the token is the part that holds
                // the element's data.
                var item = Build(reader, obj);
                if (item != null)
                    list.Add(item);
            }
            return list;
        }

        public IShoppingcartItemAdditionalInfo Build(DataRow dataRow)
        {
            var additionalInfoType = dataRow.GetValue<string>("additionalInfoType");
            // An empty or missing type name gives null here, before any factory lookup is made.
            if (string.IsNullOrEmpty(additionalInfoType)) return null;          
            // The type name is used as the key for finding a registered
            // IShoppingcartItemAdditionalInfoFactory, and that factory builds the concrete object
            // from the same row.
            var factory = PeltaLin.Core.InstanceFactory.Current.GetInstance<IShoppingcartItemAdditionalInfoFactory>(additionalInfoType);
            return factory.Build(dataRow);
        }

        public IShoppingcartItemAdditionalInfo Build(DbDataReader dataReader)
        {
            var additionalInfoType = dataReader.GetValue<string>("additionalInfoType");
            if (string.IsNullOrEmpty(additionalInfoType)) return null;          
            var factory = PeltaLin.Core.InstanceFactory.Current.GetInstance<IShoppingcartItemAdditionalInfoFactory>(additionalInfoType);
            return factory.Build(dataReader);
        }

        public IShoppingcartItemAdditionalInfo Build(JsonReader reader, JToken token)
        {
            // JSON uses the Pascal-case key "AdditionalInfoType", while the row and reader paths
            // use "additionalInfoType". A missing key gives null.
            var additionalInfoType = token["AdditionalInfoType"]?.Value<string>();
            if (string.IsNullOrEmpty(additionalInfoType)) return null;          
            var factory = PeltaLin.Core.InstanceFactory.Current.GetInstance<IShoppingcartItemAdditionalInfoFactory>(additionalInfoType);
            return factory.Build(reader, token);
        }
    }
}
