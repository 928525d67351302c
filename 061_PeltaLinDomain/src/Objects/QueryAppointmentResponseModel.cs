/*
 * Two appointment list shapes: an ApiResult over a plain list, and a page with current page, size,
 * total and rows.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryAppointmentResponseModel : ApiResult<List<AppointmentModel>>
    {
    }

    [Serializable]
    public class QueryAppointmentByPageResponseModel
    {
        public int currPage { get; set; }

        public int pageSize { get; set; }

        public int totalSize { get; set; }

        public List<AppointmentModel> result { get; set; }

    }
}
