/*
 * A Json.NET converter for values declared as IShoppingcartItemAdditionalInfo. It reads such a
 * value by loading one JSON object and passing it to the type-based factory. It writes a value by
 * serializing its runtime type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物车Item的附加消息集合Json解析器
    /// </summary>
    public class ShoppingcartItemAdditionalInfosJsonConverter : JsonConverter
    {
        private static readonly Type supportType;

        static ShoppingcartItemAdditionalInfosJsonConverter()
        {
            supportType = typeof(IShoppingcartItemAdditionalInfo);
        }

        public override bool CanConvert(Type objectType)
        {
            // This is an exact type match, so only members declared with the interface type use
            // this converter, not concrete implementing classes.
            return supportType == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var factory = new ShoppingcartItemAdditionalInfosFactory();
            // The reader must be at a JSON object. If it has no "AdditionalInfoType", the factory
            // returns null.
            return factory.Build(reader, JObject.Load(reader));
        }
            
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The value is serialized by its concrete runtime type. CanConvert does not match that
            // type, so this converter is not called again for it.
            serializer.Serialize(writer, value, value.GetType());
        }
    }
}
