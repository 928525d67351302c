/*
 * Each call creates a separate PcTouchDataProvider with DebugMode switched on and returns it as a
 * DataProvider.
 */
using cn.dalrerio.peltalin.checkout.data;

namespace PosTouch._BLL.Checkout
{
    public static class DataProviderFactory
    {
        public static DataProvider CreateNew()
        {
            var provider = new PcTouchDataProvider { DebugMode = true };

            return provider;
        }
    }
}
