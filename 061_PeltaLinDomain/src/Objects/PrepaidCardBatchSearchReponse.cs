/*
 * Data shapes for prepaid card batch searches: a request that carries a start and end card number,
 * and the card records that come back. PrepaidCardBatchSearchResult inherits every
 * PrepaidCardResult field and adds id and ruleUserId.
 */
using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PrepaidCardBatchSearchReponse: BaseApiModel
    {
        public PrepaidCardBatchSearchReponse() { }
        /// <summary>
        /// The range bounds are strings, so they are kept exactly as given, and nothing here checks
        /// that startNumber comes before endNumber.
        /// </summary>
        public string startNumber { get; set; }
        public string endNumber { get; set; }
    }

    /// <summary>
    /// A batch row is a full PrepaidCardResult plus two fields, so code that accepts a
    /// PrepaidCardResult can also take batch search rows.
    /// </summary>
    [Serializable]
    public class PrepaidCardBatchSearchResult : PrepaidCardResult
    {
        public PrepaidCardBatchSearchResult() { }
        public int id { get; set; }
        public int ruleUserId { get; set; }
    }

    [Serializable]
    public class PrepaidCardResult
    {
        public PrepaidCardResult() { }
        public long uid { get; set; }
        public long ruleUid { get; set; }
        public int userId { get; set; }
        public string cardNumber { get; set; }
        public string idNumber { get; set; }
        public decimal balance { get; set; }
        public int enable { get; set; }
        public DateTime createDateTime { get; set; }
        public DateTime activateDateTime { get; set; }
        public decimal UseAmount { get; set; }
        /// <summary>
        /// Nullable, so a status that is missing stays null and can be told apart from an explicit
        /// 0, unlike the int enable field.
        /// </summary>
        public int? status { get; set; }
        public string cardPassword { get; set; }
        public long customerUid { get; set; }
    }
}
