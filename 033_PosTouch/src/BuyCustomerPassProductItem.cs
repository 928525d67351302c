/*
 * Serializable record of one pass-product purchase. It holds the price paid beside the product's
 * original price, the available and gift counts, an optional guider reference, per-item count
 * entries and the payments made.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
  [Serializable]
  internal class BuyCustomerPassProductItem
  {
    public long uid { get; set; }

    public long passProductUid { get; set; }

    public long? guiderUid { get; set; }

    public int giftTimes { get; set; }

    public Decimal buyPrice { get; set; }

    public Decimal passProductOrignPrice { get; set; }

    public int buyAvailableTimes { get; set; }

    public List<SpecifyCppItemTimesDto> cppItemTimesDtos { get; set; }

    public List<CustomerPassProductPayment> payments { get; set; }
  }
}
