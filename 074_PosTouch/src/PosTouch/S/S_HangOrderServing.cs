/*
 * Extends S_Action with a list of S_HangOrderItemServing entries in data.
 */
using System;
using System.Collections.Generic;

namespace PosTouch.S
{
    [Serializable]
    class S_HangOrderServing : S_Action
    {
        public List<S_HangOrderItemServing> data { get; set; }
    }
}
