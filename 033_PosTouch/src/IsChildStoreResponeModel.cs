/*
 * Response for the child-store check. Its data is an int flag rather than a bool.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class IsChildStoreResponeModel : NewJsonResult
    {
        public int data { get; set; }//0不是，1是
    }
}
