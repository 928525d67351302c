/*
 * Contract for a type registry that maps types to names and back and supplies proxy types and
 * object creators.
 */
using System;

namespace PeltaLin.Comm.Serialize {
    public interface IDefinedTypeList {
        String GetTypeString(Type type);
        Type GetProxyType(Type type);
        Type GetTypeFromString(Type defaultType, String typeName);
        void AddTypes(params Type[] type);
        IJsonObjectCreator GetObjectCreator(System.Type type);

    }
}
