/*
 * Gives an editor bar item its default position from a fixed list for each industry, one for
 * catering and one for Chinese food.
 */
using PeltaLin.Infrastructure.Extensions;
using System;

namespace PeltaLin.Domain.Objects
{
    public static class ShoppingcartEditorBarItemSortProvider
    {
        static readonly int[] CateringDefualtSort = new int[]
        {
            1, 3, 10, 11, 7, 9, 8, 2, 4, 5, 6, 12, 13, 20, 14, 15
        };

        static readonly int[] ChineseFoodDefualtSort = new int[]
        {
            1, 3, 2, 4, 21, 6, 5, 7, 12, 22, 23, 13, 8, 14, 15
        };


        /// <summary>
        /// 默认排序
        /// </summary>
        public static int GetDefaultSortNumber(int barItemId)
        {

            // Catering is tested first, so it wins if both apply. The position is the item's
            // index, so 10 gives 2 in catering. Unlisted items and other industries get 9999,
            // beyond every index in either list.
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
            {
                var index = CateringDefualtSort.IndexOf(barItemId);
                return index >= 0 ? index : 9999;
            }
            else if (PosClientContext.IsChineseFood)
            {
                var index = ChineseFoodDefualtSort.IndexOf(barItemId);
                return index >= 0 ? index : 9999;
            }

            return 9999;
        }
    }
}
