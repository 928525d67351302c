/*
 * A separate GridPanel type that adds no behaviour of its own.
 */
using System.Windows;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class SubCategoryPanel : GridPanel
    {
    }
}
