/*
 * Serialization info that carries an array's elements as an object array.
 */
namespace PeltaLin.Comm.Serialize {
    public interface IJsonArrayInfo : IJsonSerailizeInfo {
        object[] Values { get; set; }
    }
}
