/*
 * Maps one DataRow with sortNum, payMethodCode and regexExp columns into an item. The setters are
 * internal, so only this assembly can fill the item, for example through Create.
 */
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class PaymethodMergeItem
    {
        public int payMethodCode { get; internal set; }
        public string regexExp { get; internal set; }
        public int sortNum { get; internal set; }

        internal static PaymethodMergeItem Create(DataRow row)
        {
            var obj = new PaymethodMergeItem()
            {
                sortNum = row.GetValue<int>("sortNum"),
                payMethodCode = row.GetValue<int>("payMethodCode"),
                regexExp = row.GetValue<string>("regexExp")
            };

            return obj;
        }
    }
}
