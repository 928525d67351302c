/*
 * Base serialization info with a parent, one state object and named state slots.
 */
namespace PeltaLin.Comm.Serialize {
    public interface IJsonSerailizeInfo {
        object Parent { get; }
        object State { get; set; }
        object this[string stateName] { get; set; }
    }
}
