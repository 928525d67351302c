/*
 * Response whose data is a single SyncResponseItemModel, alongside the NewJsonResult base members.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
#pragma warning disable CS0661
#pragma warning disable CS0660
    [Serializable]
    class SyncResponseModel:NewJsonResult
    {
        public SyncResponseItemModel data { get; set; }
    }
#pragma warning restore CS0660
#pragma warning restore CS0661
}
