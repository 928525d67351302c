/*
 * Serializable holder of one auto-property list of long uids, which is null until set.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class SdkRemoveObj
    {
        public List<long> uids{set;get;}
    }
}
