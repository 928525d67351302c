/*
 * Shared context holding the Parent, a State slot, and named state entries reached through the
 * indexer.
 */
namespace BelteNia.Comm.Serialize {

	public interface IJsonSerailizeInfo {
		object Parent { get; }

		object State { get; set; }
		object this[string stateName] { get; set; }
	}
}
