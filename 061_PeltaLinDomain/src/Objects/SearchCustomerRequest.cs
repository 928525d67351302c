/*
 * Carries the single keyword string used to search customers.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SearchCustomerRequest
    {
        /// <summary>
        /// 搜索的关键词（手机号或者名字的拼音）
        /// </summary>
        public string KeyWords { get; set; }
    }
}
