using System;

namespace PosTouch 
{
    [Serializable]
    class JsonResult
    {
        public Status Status { get; set; }

        public string[] Messages { get; set; }

   
    }
}
