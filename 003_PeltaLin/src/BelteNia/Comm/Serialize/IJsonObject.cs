/*
 * Object contracts that parallel the array ones: property values move through an IJsonObjectInfo
 * keyed by name, and the proxy variant holds its target in Instance.
 */
using System;

namespace BelteNia.Comm.Serialize {
	public interface IJsonObject {
		void GetPropValues(IJsonObjectInfo info);

		Type GetPropType(IJsonObjectInfo info, string name);

		void SetPropValues(IJsonObjectInfo info);
	}

	public interface IJsonObjectProxy : IJsonObject {
		object Instance { get; set; }
	}

	public interface IJsonPropCreatorSupport {
		IJsonObjectCreator GetPropCreator(string name);
	}
}
