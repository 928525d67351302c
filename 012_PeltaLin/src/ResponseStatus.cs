/*
 * Serializable response outcomes, numbered from Error (0) through Waiting (3).
 */
using System;

namespace PeltaLin
{
    [Serializable]
    internal enum ResponseStatus
    {
        Error = 0,
        Fail = 1,
        Success = 2,
        Waiting = 3,
    }
}
