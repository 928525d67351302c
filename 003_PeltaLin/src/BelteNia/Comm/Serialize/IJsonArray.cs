/*
 * Array contracts: GetElementValues and SetElementValues exchange elements through the info's
 * Values array, and the proxy variant holds its target in Instance.
 */
using System;

namespace BelteNia.Comm.Serialize {
	public interface IJsonArray {
		void GetElementValues(IJsonArrayInfo info);

		Type GetElementType(IJsonArrayInfo info, int index);

		void SetElementValues(IJsonArrayInfo info);
	}

	public interface IJsonArrayInfo : IJsonSerailizeInfo {
		object[] Values { get; set; }
	}

	public interface IJsonArrayProxy : IJsonArray {
		object Instance { get; set; }
	}

	public interface IJsonElementCreatorSupport {
		IJsonObjectCreator GetElementCreator(int index);
	}
}
