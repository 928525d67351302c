/*
 * Deserializes a JSON array of records, each with a barcode, a decimal quantity and a picture
 * path, into a list through JsonHelper.ToObject.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PeltaLin.Infrastructure.Data;

namespace PosTouch
{
   internal class FindObjectHelper
    {
      

        internal class FindObjectData
        {
            public string barcode { get; set; }
            public decimal quantity { get; set; }
            public string picPath { get; set; }
        }

        public static List<FindObjectData> Get(string data)
        {
            return JsonHelper.ToObject<List<FindObjectData>>(data);
        }

    }

}
