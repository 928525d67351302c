/*
 * Pages through AI image records: the request sends an optional last query time, page index and
 * size, and the own-store flag; the response returns page number, size, totals and one
 * LoadAiImagesData row per image.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class LoadAiImagesRequestModel : BaseApiModel
    {
        /// <summary>
        /// Nullable, unlike the paging fields, which stay 0 when not set.
        /// </summary>
        public DateTime? lastQueryTime { get; set; }

        public int pageIndex { get; set; }

        public int pageSize { get; set; }

        /// <summary>
        /// 是否读取自己门店的识图记录
        /// </summary>
        public bool getSelfStore { get; set; }
    }

    public class LoadAiImagesResponseModel
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public int TotalPages { get; set; }

        public int TotalRecords { get; set; }

        public List<LoadAiImagesData> Rows { get; set; }
    }

    /// <summary>
    /// One image row, with approval and delete states kept as integer codes.
    /// </summary>
    public class LoadAiImagesData
    {
        public int id { get; set; }

        public int userId { get; set; }

        public int collectUserId { get; set; }

        public string barcode { get; set; }

        public string imageId { get; set; }

        public int approveStatus { get; set; }

        public int isDelete { get; set; }

        public string feature { get; set; }

        public DateTime createdDatetime { get; set; }

        public DateTime updatedDatetime { get; set; }
    }
}
