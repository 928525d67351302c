/*
 * Ties a ticket uid and a customer product uid to a list of balance usage logs; the list stays
 * null unless assigned.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
  [Serializable]
  public class ResponseItemModel
  {
    //关联计次单
    public long ticketUid { get; set; }

    //产品uid
    public long customerProductUid { get; set; }

    public List<CustomerBalanceUsedLog> customerBalanceUsedLogs { get; set; }
  }
}
