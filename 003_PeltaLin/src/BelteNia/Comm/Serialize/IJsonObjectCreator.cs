/*
 * Creates objects and arrays by type, and its ref parameters let an implementation replace the
 * caller's creator and type for a named property or an indexed element.
 */
using System;

namespace BelteNia.Comm.Serialize {
	public interface IJsonObjectCreator {
		object CreateObject(Type objectType);

		void GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref Type propType);

		IJsonArray CreateArray(Type arrayType);

		void GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref Type elemType);
	}
}
