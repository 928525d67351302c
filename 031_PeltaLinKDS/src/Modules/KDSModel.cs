/*
 * Plain mutable data carrier with public auto-properties and no logic, so callers set and read
 * each value directly.
 */
using System.Collections.Generic;
using PeltaLin.Domain;

namespace PeltaLin.KDS.Modules
{
    public class KDSModel
    {
        public string numberName { get; set; }
        public string callMsg { get; set; }
        /// <summary>
        /// Starts null, as does prepareNumber, until a caller assigns a list.
        /// </summary>
        public List<string> waitGetNumber { get; set; }
        public List<string> prepareNumber { get; set; }
        public bool isShowWaitGetNumber { get; set; }
        public bool isShowVideo { get; set; }
        public int operateType { get; set; }
        public string serialNumber { get; set; }
        /// <summary>
        /// Nullable, so an unset size stays distinct from zero.
        /// </summary>
        public long? numberTextSize { get; set; }
        public int notificationForTvIndex { get; set; }
        public bool isNumberScroll { get; set; }
    }
}
