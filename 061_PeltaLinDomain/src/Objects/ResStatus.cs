/*
 * Serializable result states valued 0 to 2; zero, the default, is error.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public enum ResStatus
    {
        error = 0,
        fail = 1,
        success = 2,
    }
}
