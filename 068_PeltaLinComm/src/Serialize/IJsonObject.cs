/*
 * Contracts for moving property values to and from an IJsonObjectInfo and resolving a named
 * property's type; the proxy exposes an Instance.
 */
using System;

namespace PeltaLin.Comm.Serialize {
    public interface IJsonObject {
        void GetPropValues(IJsonObjectInfo info);
        Type GetPropType(IJsonObjectInfo info, String name);
        void SetPropValues(IJsonObjectInfo info);
    }

    public interface IJsonObjectProxy : IJsonObject {
        Object Instance { get; set; }
    }
}
