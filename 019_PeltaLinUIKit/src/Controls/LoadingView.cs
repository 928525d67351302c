/*
 * Shows one piece of content at a time in a LoadingPresenter and returns a string id for it, so a
 * caller can later close only what it opened. Both Show overloads end in InternalShow, which tags
 * the content with an attached Id, copies alignment, offsets and mask brush onto the presenter and
 * makes it visible. Close checks that tag, clears it and collapses the presenter. Alignment,
 * offsets, mask brush and default style are read at each show, so changing them affects only the
 * next show.
 */
namespace PeltaLin.UIKit.Controls
{
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


public class LoadingView
{
    #region Public methods
    public Brush MaskBackground { get; set; } = Brushes.Transparent;
    internal LoadingPresenter Presenter { get; set; } = new LoadingPresenter();
    internal LoadingView()
    {
        this.HorizontalAlignment = HorizontalAlignment.Center;
        this.VerticalAlignment = VerticalAlignment.Center;
    }

    public double? HorizontalOffset { get; set; }
    public double? VerticalOffset { get; set; }

    public HorizontalAlignment HorizontalAlignment { get; set; }
    public VerticalAlignment VerticalAlignment { get; set; }

    public Style DefaultLoadingControlStyle { get; set; }

    private static string GetId(DependencyObject obj)
    {
        return (string)obj.GetValue(IdProperty);
    }
    private static void SetId(DependencyObject obj, string value)
    {
        obj.SetValue(IdProperty, value);
    }

    /// <summary>
    /// A fractional countdown is truncated, e.g. 2.9 seconds becomes 2. A key that resolves to no
    /// Style falls back to DefaultLoadingControlStyle, as does a missing key; with neither, the
    /// control keeps its own style.
    /// </summary>
    public string Show(string text, TimeSpan? countDown = default(TimeSpan?), string loadingControlStyleKey = null)
    {
        var loadingControl = new LoadingControl();
        loadingControl.Description = text;
        if (countDown.HasValue)
        {
            loadingControl.CountDown = (int)countDown.Value.TotalSeconds;
        }

        if (!string.IsNullOrEmpty(loadingControlStyleKey))
        {
            var style = Application.Current.TryFindResource(loadingControlStyleKey) as Style;
            if (style != null)
            {
                loadingControl.Style = style;
            }
            else if (DefaultLoadingControlStyle != null)
            {
                loadingControl.Style = DefaultLoadingControlStyle;
            }
        }
        else
        {
            if (DefaultLoadingControlStyle != null)
            {
                loadingControl.Style = DefaultLoadingControlStyle;
            }
        }
        return InternalShow(loadingControl);
    }

    public string Show(FrameworkElement content)
    {
        if (content == null) throw new ArgumentNullException();
        return InternalShow(content);
    }

    /// <summary>
    /// A null or blank id closes whatever is shown, while a different non-blank id leaves it open
    /// and returns false. True is returned even when nothing was shown.
    /// </summary>
    public bool Close(string id = null)
    {
        var content = Presenter.Content as UIElement;
        if (content != null)
        {
            var currentId = content.GetValue(IdProperty) as string;

            if (!string.IsNullOrWhiteSpace(id) && currentId != id)
            {
                return false;
            }

            // Clearing the tag gives a later show of the same element a fresh id, so an old id
            // cannot close it.
            content.SetValue(IdProperty, null);
        }
        Presenter.Visibility = Visibility.Collapsed;
        Presenter.MaskBackground = null;

        if (Presenter.Content is LoadingControl)
        {
            (Presenter.Content as LoadingControl).IsProcessing = false;
        }

        return true;
    }

    #endregion

    #region Private methods

    private string InternalShow(FrameworkElement content)
    {
        if (content == null) throw new ArgumentNullException("content");
        // Content that already carries a non-blank id keeps it; the default value is an empty
        // string, so untagged content gets a new GUID.
        var id = content.GetValue(IdProperty) as string;
        if (string.IsNullOrWhiteSpace(id))
        {
            id = Guid.NewGuid().ToString();
            content.SetValue(IdProperty, id);
        }

        Presenter.HorizontalAlignment = HorizontalAlignment;
        Presenter.VerticalAlignment = VerticalAlignment;
        Presenter.OffsetX = HorizontalOffset ?? 0.0;
        // Without an explicit VerticalOffset the content is raised by the window's title bar
        // height, e.g. a 30 pixel bar gives OffsetY -30.
        Presenter.OffsetY = VerticalOffset ?? (-1) * GetWindowTitleBarHeight();

        Presenter.Content = content;
        if (this.MaskBackground == null)
        {
            Presenter.MaskBackground = Brushes.Transparent;
        }
        else
        {
            Presenter.MaskBackground = MaskBackground;
        }

        if (Presenter.Content is LoadingControl)
        {
            (Presenter.Content as LoadingControl).IsProcessing = true;
        }

        Presenter.Visibility = System.Windows.Visibility.Visible;

        return id;
    }

    private double GetWindowTitleBarHeight()
    {
        // Returns 0 when the presenter is not in a window or the window is neither WindowEx nor
        // NavigationWindowEx.
        var window = Window.GetWindow(Presenter);
        if (window != null)
        {
            if (window is WindowEx)
            {
                return (window as WindowEx).TitleBarHeight;
            }
            else if (window is NavigationWindowEx)
            {
                return (window as NavigationWindowEx).TitleBarHeight;
            }
        }
        return 0;
    }

    private static readonly DependencyProperty IdProperty =
        DependencyProperty.RegisterAttached("Id", typeof(string), typeof(LoadingView), new PropertyMetadata(""));

    #endregion
}
}
