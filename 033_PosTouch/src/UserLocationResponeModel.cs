/*
 * Response whose result holds a single UserLocation.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class UserLocationResponeModel : NewJsonResult
    {
        public UserLocation result { get; set; }
    }
}
