/*
 * Response whose data pairs a PopupMessage list with pageSize and a PostBackParameter, the same
 * type that QueryNotifiCationRequestModel can send back.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryNotifiCationResponeModel : NewJsonResult
    {
        public QueryNotifiCationData data { get; set; }
    }


    [Serializable]
    class QueryNotifiCationData
    {
        public int pageSize { get; set; }
        public PostBackParameter postBackParameter { get; set; }
        public List<PopupMessage> result { get; set; }
    }
}
