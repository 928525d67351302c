using cn.dalrerio.peltalin.checkout.data;

namespace DataProviders
{
    /// <summary>
    /// The promotion data provider the till's provider (PcTouchDataProvider) derives from; the till
    /// supplies the configuration values.
    /// </summary>
    public abstract class DefaultPromotionDataProvider : DataProvider
    {
    }
}
