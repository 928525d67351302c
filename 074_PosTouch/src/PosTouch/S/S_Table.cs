/*
 * Serializable record pairing a numeric uid with a display name.
 */
using System;

namespace PosTouch.S
{
    [Serializable]
    class S_Table
    {
        public long uid { get; set; }
        public string name { get; set; }
    }
}
