using System;

namespace PosTouch.S
{
    /// <summary>
    /// Base of the serializable table-order actions of PosTouch.S (S_HangOrder, S_UpdateHangOrder,
    /// S_ChangeHangOrderItem, S_HangOrderServing); each action carries its own "data" payload.
    /// Written from those classes, which name it as their base; no caller reads a member of it.
    /// </summary>
    [Serializable]
    class S_Action
    {
    }

    /// <summary>
    /// The payload of S_HangOrder (no caller reads its members).
    /// </summary>
    [Serializable]
    class S_HangOrderData
    {
    }

    /// <summary>
    /// One item change of S_ChangeHangOrderItem (no caller reads its members).
    /// </summary>
    [Serializable]
    class S_ChangeHangOrderItemData
    {
    }

    /// <summary>
    /// One served item of S_HangOrderServing (no caller reads its members).
    /// </summary>
    [Serializable]
    class S_HangOrderItemServing
    {
    }
}
