/*
 * Extends BaseApiModel with a clientType that has no setter and is computed on each read.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryLatestUserUpdateVersionModel : BaseApiModel
    {
        public string clientType
        {
            get
            {
                return A6yJVNZuoAn9NC1LAS.S7EI44sMaZQ92MiG6X.Bb3jwS8CZ(240260);
            }
        }
    }
}
