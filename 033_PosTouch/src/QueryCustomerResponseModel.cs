/*
 * Response shapes for customer lookups. One wraps a page of customers directly. The other holds a
 * mode string with either a single customer or a page, and Analyse flattens it into a list.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{    
    [Serializable]
    class QueryCustomerResponseModel:NewJsonResult
    {
       public new CustomerPageData data { get; set; }
    }

    [Serializable]
    class QueryCustomerResult
    {
        public string resultModel { get; set; }
        public CustomerPageData page { get; set; }
        public Customer customer { get; set; }
        /// <summary>
        /// For "singleRecord" returns a one-item list; for "page" returns the page's own result
        /// list, the same object, not a copy; for "none" or any other value returns an empty new
        /// list.
        /// </summary>
        public List<Customer> Analyse() {
            List<Customer> customers = new List<Customer>();
            switch (resultModel) {
                case "singleRecord":
                    customers.Add(customer);
                    break;
                case "page":
                    customers = page.result;
                    break;                
                case "none":
                default:
                    break;
            }
            return customers;
        }
    }

    [Serializable]
    class CustomerPageData
    {
        public int currPage { get; set; }
        public int pageSize { get; set; }
        public int totalSize { get; set; }
        public List<Customer> result { get; set; }
        public string sortBy { get; set; }
    }
}
