using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 根据欠账主体uid查看从属欠账主体信息 请求模型
    /// </summary>
    [Serializable]
    public class QuerySubSubjectInfoBySubUidRequestModel : BaseApiModel
    {
        /// <summary>
        /// 当前第几页
        /// </summary>
        public int curPage { get; set; }

        /// <summary>
        /// 每页大小 不传或为空时默认20
        /// </summary>
        public int pageSize { get; set; } = 20;

        /// <summary>
        /// 主体uid
        /// </summary>
        public long subjectUid { get; set; }
    }

    /// <summary>
    /// Paging envelope for the sub-subjects of one debt subject. It has the same shape as the
    /// balance-change log envelope.
    /// </summary>
    [Serializable]
    public class QuerySubSubjectInfoBySubUidResponseModel
    {
        public int curPage { get; set; }

        public int pageSize { get; set; }

        /// <summary>
        /// The total number of sub-subjects across all pages, e.g. 41 records at the default
        /// pageSize of 20 gives 3 pages.
        /// </summary>
        public int totalSize { get; set; }

        public List<SubSubjectInfo> result { get; set; }

    }

    /// <summary>
    /// One sub-subject row. The debt figures are the subject's totals as sent by the server, not
    /// sums computed here.
    /// </summary>
    [Serializable]
    public class SubSubjectInfo
    {
        /// <summary>
        /// 主体uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 欠账主体姓名
        /// </summary>
        public string name { get; set; }


        /// <summary>
        /// 有效欠账单张数
        /// </summary>
        public int debtTicketNumber { get; set; }

        /// <summary>
        /// 欠账金额
        /// </summary>
        public decimal debtMoney { get; set; }

        /// <summary>
        /// 主体id
        /// </summary>
        public long id { get; set; }
    }
}
