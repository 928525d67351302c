/*
 * Request and response shapes for querying a product's supplier ranges.
 * QueryPSupplierRangeRequestModel targets one product and can be narrowed to one supplier.
 * QueryProductSupplierRangeRequestModel adds the default-supplier filter and paging, and its
 * response wraps one page of SupplierRange rows with the page number, page size and total count.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryPSupplierRangeRequestModel : BaseApiModel
    {
        public long productUid { set; get; }
        public long? supplierUid { set; get; }
        public int sourceType { set; get; }
    }

    [Serializable]
    public class QueryProductSupplierRangeRequestModel : BaseApiModel
    {
        public long productUid { set; get; }
        public int sourceType { set; get; }
        
        /// <summary>
        /// 默认供应商：0 noRange 1 onlyRange 2 onlyDefault
        /// </summary>
        public int? isDefault { get; set; }
        /// <summary>
        /// 当前页，起始值0
        /// </summary>
        public int? currentPage { get; set; }

        /// <summary>
        /// 每页数量
        /// </summary>
        public int? pageSize { get; set; }

    }

    [Serializable]
    public class QueryProductSupplierRangeResponseModel:ApiResult
    {
        public QueryProductSupplierRangeResponse data { get; set; }
    }

    [Serializable]
    public class QueryProductSupplierRangeResponse
    {
        public int? currPage { set; get; }
        public int? pageSize { set; get; }
        /// <summary>
        /// Unlike the nullable page fields, this count is a plain int, so a missing value cannot be
        /// told apart from zero.
        /// </summary>
        public int  totalSize { set; get; }
        public List<SupplierRange> result { set; get; }
    }
}
