/*
 * Supplies an IJsonObjectCreator for the array element at a given index.
 */
using System.Net.Mime;

namespace PeltaLin.Comm.Serialize {
    public interface IJsonElementCreatorSupport {
        IJsonObjectCreator GetElementCreator(int index);
    }
}
