/*
 * Plain record of one selection rule in a stocktaking template, linked to it by TemplateUserId and
 * TemplateUid; productUnitUid is its only nullable field.
 */
namespace PeltaLin.Domain.Objects
{
    public class StocktakingTemplateSelectionRuleItem
    {
        public long Uid { get; set; }
        public long TemplateUserId { get; set; }

        public long TemplateUid { get; set; }

        public string EntityType { get; set; }

        public System.Int64 EntityKey { get; set; }

        public long IncludeType { get; set; }

        public long Additional { get; set; }

        public System.Nullable<long> productUnitUid { get; set; } 
    }
}
