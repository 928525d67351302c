/*
 * Extends S_Action with a single S_HangOrderData payload in data.
 */
using System;

namespace PosTouch.S
{
    [Serializable]
    class S_HangOrder : S_Action
    {
        public S_HangOrderData data { get; set; }
    }
}
