/*
 * Code-behind for a WPF resource dictionary whose constructor is empty and does not call
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.ChineseFood
{
    /// <summary>
    /// ShoppingcartResources.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingcartResourcesEvent : ResourceDictionary
    {
        public ShoppingcartResourcesEvent()
        {
        }
    }
}
