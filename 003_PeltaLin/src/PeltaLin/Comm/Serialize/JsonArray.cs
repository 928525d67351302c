/*
 * A list of untyped elements that the serializer reads and fills through IJsonArray: it reports no
 * element type, hands its contents out as an array, and appends incoming values.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
    class JsonArray : List<object>, IJsonArray
    {
        #region IJsonCollection Members

        Type IJsonArray.GetElementType(IJsonArrayInfo info, int index)
        {
            return null;
        }

        void IJsonArray.GetElementValues(IJsonArrayInfo info)
        {
            info.Values = ToArray();
        }

        void IJsonArray.SetElementValues(IJsonArrayInfo info)
        {
            AddRange(info.Values);
        }

        #endregion
    }
}
