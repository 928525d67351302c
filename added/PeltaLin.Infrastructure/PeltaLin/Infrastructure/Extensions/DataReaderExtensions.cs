using System;
using System.Data;
using Newtonsoft.Json;

namespace PeltaLin.Infrastructure.Extensions
{
    public static class DataReaderExtensions
    {
        /// <summary>
        /// The value of the named column of the current row, or defaultValue when the column is
        /// missing, null, empty, or cannot be converted (an enum name that is not defined too).
        /// </summary>
        public static TValue GetValue<TValue>(this IDataRecord record, string columnName, TValue defaultValue = default(TValue))
        {
            int ordinal = GetOrdinal(record, columnName);
            if (ordinal < 0 || record.IsDBNull(ordinal))
            {
                return defaultValue;
            }

            object value = record.GetValue(ordinal);
            if (value is TValue typed)
            {
                return typed;
            }

            string text = value.ToString();
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }

            Type valueType = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
            try
            {
                if (valueType.IsEnum)
                {
                    return (TValue)Enum.Parse(valueType, text);
                }
                return (TValue)Convert.ChangeType(value, valueType);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Deserializes the JSON text of the named column; a missing, null or empty value gives
        /// defaultValue, and malformed JSON throws.
        /// </summary>
        public static TValue GetJsonValue<TValue>(this IDataRecord record, string columnName, TValue defaultValue = default(TValue), JsonSerializerSettings settings = null)
        {
            string json = GetValue(record, columnName, string.Empty);
            if (string.IsNullOrEmpty(json))
            {
                return defaultValue;
            }
            return JsonConvert.DeserializeObject<TValue>(json, settings);
        }

        private static int GetOrdinal(IDataRecord record, string columnName)
        {
            for (int i = 0; i < record.FieldCount; i++)
            {
                if (string.Equals(record.GetName(i), columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
