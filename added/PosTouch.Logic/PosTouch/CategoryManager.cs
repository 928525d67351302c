using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// Category look-ups of the till (print templates, label printing, product requests), read from
    /// the local database through <see cref="CategoryService"/>.
    /// </summary>
    internal static class CategoryManager
    {
        public static List<Category> GetAllCategories()
        {
            return CategoryService.GetAllCategories();
        }

        public static Category GetCategoryByUId(long uId)
        {
            return CategoryService.GetCategoryByUId(uId);
        }

        public static Category GetCategoryByBarcode(string barcode)
        {
            return CategoryService.GetCategoryByBarcode(barcode);
        }
    }
}
