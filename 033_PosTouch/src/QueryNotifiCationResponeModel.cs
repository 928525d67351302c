/*
 * Response whose data holds a list of popup messages, the page size and a postBackParameter of the
 * same type the notification request carries.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryNotifiCationResponeModel : NewJsonResult
    {
        public new QueryNotifiCationData data { get; set; }
    } 
    
    [Serializable]
    class QueryNotifiCationData
    {
        public int pageSize { get; set; }
        public PostBackParameter postBackParameter { get; set; }
        public List<PopupMessage> result { get; set; }
    }
}
