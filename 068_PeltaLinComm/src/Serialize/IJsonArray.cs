/*
 * Contracts for moving array elements to and from an IJsonArrayInfo; the proxy form also exposes a
 * settable Instance.
 */
using System;

namespace PeltaLin.Comm.Serialize {
    public interface IJsonArray {
        void GetElementValues(IJsonArrayInfo info);
        Type GetElementType(IJsonArrayInfo info, int index);
        void SetElementValues(IJsonArrayInfo info);
    }
    public interface IJsonArrayProxy : IJsonArray {
        Object Instance { get; set; }
    }
}
