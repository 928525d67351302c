/*
 * Provides loosely typed JSON containers and a reflection-backed proxy for the serializer's object
 * and array interfaces. JsonObject keeps its members in a case-insensitive dictionary and passes
 * them to and from IJsonObjectInfo pair by pair. JsonArray moves all its elements at once as a
 * single array. JsonObjectProxy forwards each call to the IJsonObjectInfo helpers, using the
 * wrapped instance and its runtime type.
 */
using System;
using System.Data.SqlTypes;
using System.Collections.Generic;
using PeltaLin.Persistence;


namespace PeltaLin.Comm.Serialize
{
    [JsonSerializable("Object")]
    class JsonObject : Dictionary<string, object>, IJsonObject
    {
        /// <summary>
        /// Keys compare ignoring case, so "Name" and "name" address the same entry.
        /// </summary>
        public JsonObject() : base(StringComparer.OrdinalIgnoreCase) { }

        void IJsonObject.GetPropValues(IJsonObjectInfo info)
        {
            foreach (var pair in this) info.AddValue(pair.Key, pair.Value);
        }

        Type IJsonObject.GetPropType(IJsonObjectInfo info, string name)
        {
            return null;
        }

        void IJsonObject.SetPropValues(IJsonObjectInfo info)
        {
            // Add is used rather than the indexer, so Dictionary throws ArgumentException if the
            // incoming pairs repeat a key, even when the repeats differ only by case.
            foreach (var pair in info) Add(pair.Key, pair.Value);
        }

        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }

        public JsonObject SetValue(string key, object value)
        {
            // The indexer overwrites any existing key, and returning this lets calls chain.
            this[key] = value;
            return this;
        }

        public object GetValue(string key)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("key");
            object v;
            if (TryGetValue(key, out v)) return v;
            return null;
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("key");
            object v;
            // A present key is converted even when its stored value is null; only a missing key
            // yields defaultValue.
            if (TryGetValue(key, out v)) return JsonSerializer.ConvertValue<T>(v);
            return defaultValue;
        }

        public T GetValue<T>(string key)
        {
            return GetValue(key, default(T));
        }
    }

    class JsonArray : List<object>, IJsonArray
    {
        Type IJsonArray.GetElementType(IJsonArrayInfo info, int index)
        {
            return null;
        }

        void IJsonArray.GetElementValues(IJsonArrayInfo info)
        {
            info.Values = ToArray();
        }

        void IJsonArray.SetElementValues(IJsonArrayInfo info)
        {
            AddRange(info.Values);
        }
    }

    class JsonObjectProxy : IJsonObjectProxy
    {
        public JsonObjectProxy() { }

        public JsonObjectProxy(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; set; }

        public Type GetPropType(IJsonObjectInfo info, string name)
        {
            // Instance must be set before these calls; its runtime type, not a declared one,
            // drives the property lookup.
            return info.GetPropType(Instance.GetType(), name);
        }

        public void GetPropValues(IJsonObjectInfo info)
        {
            info.GetProperties(Instance);
        }

        public void SetPropValues(IJsonObjectInfo info)
        {
            info.SetProperties(Instance);
        }
    }
    
}
