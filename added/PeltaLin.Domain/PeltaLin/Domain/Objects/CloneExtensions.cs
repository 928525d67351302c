using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Deep copy through JSON (the ticket processes copy ticket lines this way before changing
    /// them).
    /// </summary>
    public static class CloneExtensions
    {
        public static T CloneByJson<T>(this T source)
        {
            if (source == null)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }
    }
}
