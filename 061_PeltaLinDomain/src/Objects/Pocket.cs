/*
 * Holds a pocket's id, name and cart id; setting PocketUid also sets CartId to its decimal text,
 * so 42 gives "42".
 */
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class Pocket
    {

        /// <summary>
        /// 口袋Id
        /// </summary>
        private long pocketUid;
        public long PocketUid
        {
            get { return pocketUid; }
            set
            {
                pocketUid = value;
                // A later direct set of CartId can still make it differ.
                CartId = value.ToString();
            }
        }
        /// <summary>
        /// 口袋CartId
        /// </summary>
        public string CartId { get; set; }

        /// <summary>
        /// 口袋标题
        /// </summary>
        public string PocketName { get; set; }
    }
}
