/*
 * Extends S_Action with an S_UpdateHangOrderData payload declared below.
 */
using System;

namespace PosTouch.S
{
    [Serializable]
    class S_UpdateHangOrder : S_Action
    {
        public S_UpdateHangOrderData data { get; set; }
    }

    [Serializable]
    class S_UpdateHangOrderData
    {
        /// <summary>
        /// A string here, unlike the long uid on S_Table.
        /// </summary>
        public string TableUid { get; set; }


        public long MarkNo { get; set; }
        public int PeopleQty { get; set; }
        public string Remark { get; set; }
    }
}
