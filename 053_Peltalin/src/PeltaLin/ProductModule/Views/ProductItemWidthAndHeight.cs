/*
 * Holds an item's layout values: a ProductNodeSizeMode, a width, an optional second width (null
 * when unset) and a height, with no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule.Models;
using PeltaLin.ProductModule.Views.Controls;
using PeltaLin.ProductModule.ViewModels;
using System.Windows.Media.Animation;

namespace PeltaLin.ProductModule.Views
{
  public class ProductItemWidthAndHeight
  {
    public ProductNodeSizeMode Mode { get; set; }
    public double ItemWidth { get; set; }
    public double? ItemWidth2 { get; set; }
    public double ItemHeight { get; set; }
  }
}
