/*
 * Request and response models for querying tickets either by a list of hang order uids or by one
 * group uid. Each response extends ApiResult and carries its tickets in data, typed as the nested
 * Ticket of TicketAddRequestModel.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain;
using Newtonsoft.Json;
using PeltaLin.MsgFramework;

namespace PeltaLin.Domain.Objects.Tickets
{
    [Serializable]
    public class QueryTicketsByHangOurderUidsRequestModel : BaseApiModel
    {
        public List<long> hangOurderUids { get; set; }
    }

    [Serializable]
    public class QueryTicketsByHangOurderUidsResponseModel : ApiResult
    {
        public List<TicketAddRequestModel.Ticket> data { get; set; }
    }

    [Serializable]
    public class QueryTicketsByGroupUidRequestModel : BaseApiModel
    {
        public long groupUid { get; set; }
    }

    [Serializable]
    public class QueryTicketsByGroupUidResponseModel : ApiResult
    {
        public List<TicketAddRequestModel.Ticket> data { get; set; }
    }
}
