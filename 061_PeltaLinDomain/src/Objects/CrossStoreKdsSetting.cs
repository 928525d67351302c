/*
 * Holds one cross-store KDS setting and derives a display label from its client number and store
 * company.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CrossStoreKdsSetting : BaseApiModel
    {
        public int userId { get; set; }
        public long uid { get; set; }
        public string clientNo { get; set; }
        DateTime createDateTime { get; set; }
        DateTime updateDateTime { get; set; }
        public string storeAccount { get; set; }
        public string storeCompany { get; set; }
        /// <summary>
        /// Returns clientNo alone when it is exactly "无", otherwise appends the company in
        /// parentheses: "K1" with "Shop" gives "K1(Shop)".
        /// </summary>
        public string ShowPrintText { get {
                if(clientNo!="无")
                    return clientNo+"("+storeCompany+")";
                return clientNo;            } }
    }
}
