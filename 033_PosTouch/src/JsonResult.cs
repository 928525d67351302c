/*
 * Base response shape holding a status and a list of messages; SignInResult adds sign-in fields to
 * it.
 */
using System;

namespace PosTouch 
{
    [Serializable]
    partial class JsonResult
    {
        public Status Status { get; set; }

        public string[] Messages { get; set; }

   
    }
}
