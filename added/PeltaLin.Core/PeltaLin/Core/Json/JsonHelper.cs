namespace PeltaLin.Core.Json
{
    /// <summary>
    /// The rest of JsonHelper (018 Json/JsonHelper.cs): value.ToJson() and text.ToObject&lt;T&gt;()
    /// with the default settings, as callers that import PeltaLin.Core.Json write them. Having no
    /// optional parameter, these win over PeltaLin.Infrastructure.Data.JsonHelper's extensions
    /// where a file imports both namespaces; both give the same JSON.
    /// </summary>
    public static partial class JsonHelper
    {
        public static string ToJson<T>(this T t)
        {
            return ToJson(t, null);
        }

        public static T ToObject<T>(this string value)
        {
            return ToObject<T>(value, null);
        }
    }
}
