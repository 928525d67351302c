/*
 * Supplies an IJsonObjectCreator for a property, given its name.
 */
namespace PeltaLin.Comm.Serialize {
    public interface IJsonPropCreatorSupport {
        IJsonObjectCreator GetPropCreator(string name);
    }
}
