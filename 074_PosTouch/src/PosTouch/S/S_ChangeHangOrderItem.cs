/*
 * Extends S_Action with a list of S_ChangeHangOrderItemData entries in data.
 */
using System;
using System.Collections.Generic;

namespace PosTouch.S
{
    [Serializable]
    class S_ChangeHangOrderItem : S_Action
    {
        public List<S_ChangeHangOrderItemData> data { get; set; }
    }
}
