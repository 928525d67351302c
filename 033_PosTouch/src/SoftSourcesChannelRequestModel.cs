/*
 * Standalone request body with its own account, password and channel fields, outside BaseApiModel.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class SoftSourcesChannelRequestModel
    {
        public string account { get; set; }
        public string password { get; set; }
        public string channel { get; set; }
    }
}
