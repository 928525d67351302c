using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    internal static partial class ProductManager
    {
        /// <summary>
        /// The combo groups shown among the categories, loaded once into the till's cache (the leisure board
        /// warms it at its start); answers the combo products the cache holds.
        /// </summary>
        internal static List<Product> GetProductForComboGro(long categoryUid)
        {
            if (GlobalProperty.PromotionComboGroups == null)
            {
                GlobalProperty.PromotionComboGroups = PosTouch.DAL.PromotionComboGroupService.GetPromotionComboGroupShowInCategory();
            }
            return GlobalProperty.CURRENTCOMBOGROPRODUCTLIST;
        }
    }
}
