using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Page-wise reading of the mailing address list (the express-service list screen pages it).
    /// The list comes from IOrderAddressService.GetOrderAddressList (the store's getAddressList call);
    /// a page starts after the record whose id is the cursor (lastId, the last id of the page before),
    /// or at (pageNumber - 1) * pageSize when there is no cursor or it is no longer in the list.
    /// </summary>
    public static class OrderAddressPageListExtensions
    {
        /// <summary>
        /// preLastId is the page actually returned (the caller keeps this page's last id as the cursor
        /// of page preLastId + 1); actualPageNumber is the number of pages the list has (at least 1).
        /// A page past the end gives the last page. On failure the out values are empty and msg holds the reason.
        /// </summary>
        public static bool GetOrderAddressPageList(this IOrderAddressService service, DateTime startDate, DateTime endDate, OrderAddressStatus? orderStatus, string keyword,
            int pageNumber, int pageSize, long lastId, out IEnumerable<OrderAddress> orderAddresses, out int preLastId, out int actualPageNumber, out string msg)
        {
            orderAddresses = null;
            preLastId = 0;
            actualPageNumber = 0;

            IEnumerable<OrderAddress> all;
            if (!service.GetOrderAddressList(startDate, endDate, orderStatus, keyword, out all, out msg))
                return false;

            var list = (all ?? Enumerable.Empty<OrderAddress>()).Where(o => o != null).ToList();
            pageSize = Math.Max(1, pageSize);
            pageNumber = Math.Max(1, pageNumber);
            var pageCount = Math.Max(1, (list.Count + pageSize - 1) / pageSize);

            var start = lastId > 0 ? list.FindIndex(o => o.id == lastId) + 1 : 0;
            if (start <= 0)
                start = (pageNumber - 1) * pageSize;
            if (start >= list.Count)
            {
                pageNumber = pageCount;
                start = (pageCount - 1) * pageSize;
            }

            orderAddresses = list.Skip(start).Take(pageSize).ToList();
            preLastId = pageNumber;
            actualPageNumber = pageCount;
            return true;
        }
    }
}
