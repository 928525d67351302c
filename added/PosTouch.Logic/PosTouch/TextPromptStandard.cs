using PeltaLin;

namespace PosTouch
{
    /// <summary>
    /// Texts of the till's waiting boxes (held in no part): only those the callers name.
    /// </summary>
    internal static class TextPromptStandard
    {
        /// <summary>The title of the box shown while a case product is unpacked for the stock a sale needs.</summary>
        public static string ProductUnpackingTitle
        {
            get { return "商品拆包".Localize(); }
        }

        public static string ProductUnpackingMessage
        {
            get { return "正在拆包补充库存，请稍候...".Localize(); }
        }
    }
}
