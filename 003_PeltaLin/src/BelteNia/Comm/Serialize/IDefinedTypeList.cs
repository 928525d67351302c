/*
 * Contract for mapping types to and from type strings, to proxy types, and to object creators.
 */
using System;

namespace BelteNia.Comm.Serialize {

	public interface IDefinedTypeList {
		string GetTypeString(Type type);

		Type GetProxyType(Type type);

		Type GetTypeFromString(Type defaultType, string typeName);

		void AddTypes(params Type[] type);

		IJsonObjectCreator GetObjectCreator(Type type);
	}
}
