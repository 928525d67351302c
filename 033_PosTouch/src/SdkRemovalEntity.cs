/*
 * Serializable wrapper around a list of long uids, stored in a backing field and null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class SdkRemovalEntity
    {
        private List<long> _uids;

        public List<long> uids
        {
            get { return _uids; }
            set { _uids = value; }
        }

    }
}
