/*
 * Serializable response states valued 0 to 4; an unset value reads Error.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public enum ResponseStatus
    {
        Error = 0,
        Fail = 1,
        Success = 2,
        Waiting = 3,
        NoDataAuth = 4,
    }

}
