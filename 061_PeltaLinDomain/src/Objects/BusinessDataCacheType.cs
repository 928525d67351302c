/*
 * Kinds of cached business data for stocktaking and its templates.
 */
namespace PeltaLin.Domain.Objects
{
    public enum BusinessDataCacheType
    {
        StockTakingTemplate,
        TraditionalTaking,
        StockTaking,
    }
}
