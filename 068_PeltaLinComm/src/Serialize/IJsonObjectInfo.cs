/*
 * Name-to-value store for one JSON object, enumerable as key/value pairs, with lookup that falls
 * back to a default value, removal that reports success, property type resolution, and bulk
 * copying to or from an object that skips the ignored property names.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize {
    public interface IJsonObjectInfo : IJsonSerailizeInfo, IEnumerable, IEnumerable<KeyValuePair<String, Object>> {
        Boolean TryGetValue(String name, out Object value);
        Object GetValue(String name);
        T GetValue<T>(String name, T defaultValue);
        void AddValue(String name, Object value);
        Boolean RemoveValue(String name);
        Type GetPropType(Type ownerType, string name);
        void SetProperties(Object value, params string[] ignorePropNames);
        void GetProperties(Object value, params string[] ignorePropNames);
    }
}
