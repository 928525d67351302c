/*
 * One print job: its id, the receiving user id, the text to print and the KDS number it targets.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CrossStorePrintInfo
    {
        public long uid { get; set; }
        public int toUserId { get; set; }
        public string printContent { get; set; }
        public string kdsNo { get; set; }
    }
}
