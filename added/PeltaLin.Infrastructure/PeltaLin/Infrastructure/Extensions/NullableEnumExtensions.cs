using System;

namespace PeltaLin.Infrastructure.Extensions
{
    public static class NullableEnumExtensions
    {
        /// <summary>
        /// GetDescription of the value, or defaultValue when it is null.
        /// </summary>
        public static string GetDescription<TEnum>(this TEnum? enumValue, string key = null, string defaultValue = null) where TEnum : struct, Enum
        {
            return enumValue.HasValue ? ((Enum)(object)enumValue.Value).GetDescription(key, defaultValue) : defaultValue;
        }
    }
}
