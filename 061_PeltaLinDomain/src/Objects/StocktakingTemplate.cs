/*
 * Plain settable record of a stocktaking template: identity keys, name, enable flag, product
 * ordering text, timestamps and optional schedule and limit fields. It has no behaviour, so any
 * rule on these values lives in the code that reads them.
 */
namespace PeltaLin.Domain.Objects
{
    public class StocktakingTemplate
    {
        public long Id { get; set; }

        public long Uid { get; set; }

        public long UserId { get; set; }

        public string Name { get; set; }

        public int Enable { get; set; }

        public string ProductOrderBy { get; set; }

        public System.DateTime CreatedDatetime { get; set; }

        public System.DateTime SysUpdateDatetime { get; set; }

        public int? calProfitOrLoss { get; set; }

        public int? execTimeType { get; set; }

        public string weekDayOptions { get; set; }

        public System.DateTime? hourMinuteBegin { get; set; }

        public System.DateTime? hourMinuteEnd { get; set; }

        public int IsNoFinishSfAllowTaking { get; set; }

        public short isSubmitLimit { get; set; }
    }
}
