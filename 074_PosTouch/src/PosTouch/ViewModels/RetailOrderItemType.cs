/*
 * Labels the kind of a retail order line, with explicit values 0 to 5 and an EnumDescription
 * display text for each member.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch.Views;
using PosTouch.Views.Pages;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Attributes;
using PeltaLin.Domain.Repositories;
using PosTouch.Views.ChildViews.Products.NewProductEditor;
using PosTouch.ViewModels.Products.ProductEditor;
using PosTouch.ViewModels.Menus;
using log4net;

namespace PosTouch.ViewModels
{
    public enum RetailOrderItemType
    {
        /// <summary>
        /// Normal's description is a placeholder of dashes rather than a word.
        /// </summary>
        [EnumDescription("- -")]
        Normal = 0,
        [EnumDescription("折扣")]
        Discount = 1,
        [EnumDescription("促销")]
        Promotion = 2,
        [EnumDescription("次卡")]
        TimeCard = 3,
        [EnumDescription("套餐")]
        Package = 4,
        /// <summary>
        /// PackageItem's description is a single space, so its displayed label looks blank.
        /// </summary>
        [EnumDescription(" ")]
        PackageItem = 5
    }
}
