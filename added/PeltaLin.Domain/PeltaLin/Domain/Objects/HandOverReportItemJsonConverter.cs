namespace PeltaLin.Domain.Objects
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Reads stored hand-over report lines back as the kind they were written as (CashierHandOverReport.
    /// GetReportData): a line with Items is a section, one with DiscountAmount a promotion line or
    /// section. Writing is left to the default serializer.
    /// </summary>
    public class HandOverReportItemJsonConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(HandOverReportItem).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var json = JObject.Load(reader);
            var isPackage = json.Property("Items") != null;
            var isPromotion = json.Property("DiscountAmount") != null;
            Type type;
            if (isPackage)
            {
                type = isPromotion ? typeof(HandOverReportPromotionPackage) : typeof(HandOverReportPackage);
            }
            else
            {
                type = isPromotion ? typeof(HandOverReportPromotionItem) : typeof(HandOverReportItem);
            }
            var item = Activator.CreateInstance(type, true);
            using (var itemReader = json.CreateReader())
            {
                serializer.Populate(itemReader, item);
            }
            return item;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
