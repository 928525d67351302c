/*
 * Creates objects and arrays by type; the ref parameters let it replace the creator and type used
 * for a named property or an indexed element.
 */
using System;

namespace PeltaLin.Comm.Serialize {
    public interface IJsonObjectCreator {
        Object CreateObject(System.Type objectType);
        void GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref System.Type propType);
        IJsonArray CreateArray(System.Type arrayType);
        void GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref System.Type elemType);
    }
}
