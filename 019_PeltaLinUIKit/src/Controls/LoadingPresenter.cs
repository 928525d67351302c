/*
 * Hosts the content that LoadingView shows and shifts it by a pixel offset through its own
 * MatrixTransform, while MaskBackground carries the brush LoadingView sets on show and clears on
 * close.
 */
namespace PeltaLin.UIKit.Controls
{
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;


public class LoadingPresenter
    : ContentControl
{
    #region Public

    internal static readonly DependencyProperty MaskBackgroundProperty =
        DependencyProperty.Register("MaskBackground", typeof(Brush), typeof(LoadingPresenter), new PropertyMetadata(null));

    internal Brush MaskBackground
    {
        get { return (Brush)GetValue(MaskBackgroundProperty); }
        set { SetValue(MaskBackgroundProperty, value); }
    }

    #endregion

    #region Public methods

    public LoadingPresenter()
    {
        // Installing the shared transform here lets OffsetX and OffsetY move the rendered content
        // without changing its layout.
        this.RenderTransform = _matrixTransform;
    }

    internal double OffsetX
    {
        get
        {
            return this.RenderTransform.Value.OffsetX;
        }
        set
        {
            // Matrix is a struct, so the copy is edited and assigned back; changing the copy alone
            // would not move anything.
            var m = _matrixTransform.Value;
            m.OffsetX = value;
            _matrixTransform.Matrix = m;
        }
    }
    internal double OffsetY
    {
        get
        {
            return this.RenderTransform.Value.OffsetY;
        }
        set
        {
            var m = _matrixTransform.Value;
            m.OffsetY = value;
            _matrixTransform.Matrix = m;
        }
    }

    #endregion

    #region Private fields

    private MatrixTransform _matrixTransform = new MatrixTransform();

    #endregion
}
}
