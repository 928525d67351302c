/*
 * Name-keyed value bag for one object, enumerable as name/value pairs, where GetValue<T> returns
 * the given fallback and SetProperties and GetProperties move values between the bag and an
 * object, skipping the listed names.
 */
using System;
using System.Collections.Generic;

namespace BelteNia.Comm.Serialize {

	public interface IJsonObjectInfo : IJsonSerailizeInfo, IEnumerable<KeyValuePair<string, object>> {
		bool TryGetValue(string name, out object value);
		object GetValue(string name);
		T GetValue<T>(string name, T defaultValue);
		void AddValue(string name, object value);

		bool RemoveValue(string name);

		Type GetPropType(Type ownerType, string name);

		void SetProperties(object value, params string[] ignorePropNames);

		void GetProperties(object value, params string[] ignorePropNames);
	}
}
