/*
 * Defines an ItemsControl that wraps its items in ListControlItem containers and carries
 * dependency properties for item size, layout direction, corner radius, brushes for first, middle,
 * last, odd and even items, and split-line settings. The static constructor registers every
 * property and points the default style key at the control's own type, so WPF looks up a theme
 * style keyed by that type. Each instance installs a ListControlItemStyleSelector, and WPF asks it
 * for a style for each container it generates. Nothing in these classes reads the brush
 * properties; they hold values for styles and templates to bind to.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
  public class ListControl : ItemsControl
  {
    #region 属性

    /// <summary>
    /// 确定 ListControl 类的实例的宽度
    /// </summary>
    public static readonly DependencyProperty ItemWidthProperty;
    /// <summary>
    /// Defaults to double.NaN and accepts only values that pass the validation callback; because of
    /// AffectsMeasure, setting it invalidates the control's measure pass.
    /// </summary>
    public double ItemWidth
    {
      get { return (double)GetValue(ItemWidthProperty); }
      set { SetValue(ItemWidthProperty, value); }
    }

    /// <summary>
    /// 验证控件的ItemWidth或ItemHeight是否有效,
    /// 检查方法：大于等于0
    /// </summary>
    /// <param name="value">将要检查的值</param>
    /// <returns>是否有效</returns>
    private static Boolean ItemSizeValidateValueCallback(object value)
    {
      // Shared by ItemWidth and ItemHeight: WPF calls it before storing a value, and when it
      // returns false, SetValue throws ArgumentException.
      double dValue = (double)value;
      // NaN compared with 0 is false, so the NaN default passes; for example -5 returns false,
      // while 0 and PositiveInfinity return true.
      if (dValue < 0)
        return false;
      return true;
    }

    /// <summary>
    /// 确定 ListControl 类的实例的高度
    /// </summary>
    public static readonly DependencyProperty ItemHeightProperty;
    /// <summary>
    /// Has the same NaN default, validation and measure invalidation as ItemWidth.
    /// </summary>
    public double ItemHeight
    {
      get { return (double)GetValue(ItemHeightProperty); }
      set { SetValue(ItemHeightProperty, value); }
    }

    /// <summary>
    /// 决定列表控件的布局方向
    /// </summary>
    public static readonly DependencyProperty OrientationProperty;
    /// <summary>
    /// Defaults to Vertical; it is registered with plain PropertyMetadata, so unlike the item sizes
    /// a change sets no layout flags.
    /// </summary>
    public Orientation Orientation
    {
      get { return (Orientation)this.GetValue(OrientationProperty); }
      set { SetValue(OrientationProperty, value); }
    }

    /// <summary>
    /// 列表控件外边框的圆角大小
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty;
    public CornerRadius CornerRadius
    {
      get { return (CornerRadius)GetValue(CornerRadiusProperty); }
      set { SetValue(CornerRadiusProperty, value); }
    }

    /// <summary>
    /// 第一个Item的背景
    /// </summary>
    public static readonly DependencyProperty FirstItemBackgroundProperty;
    public Brush FirstItemBackground
    {
      get { return (Brush)GetValue(FirstItemBackgroundProperty); }
      set { SetValue(FirstItemBackgroundProperty, value); }
    }

    /// <summary>
    /// 中部Item的背景
    /// </summary>
    public static readonly DependencyProperty MiddleItemBackgroundProperty;
    public Brush MiddleItemBackground
    {
      get { return (Brush)GetValue(MiddleItemBackgroundProperty); }
      set { SetValue(MiddleItemBackgroundProperty, value); }
    }

    /// <summary>
    /// 最后一个Item的背景
    /// </summary>
    public static readonly DependencyProperty LastItemBackgroundProperty;
    public Brush LastItemBackground
    {
      get { return (Brush)GetValue(LastItemBackgroundProperty); }
      set { SetValue(LastItemBackgroundProperty, value); }
    }

    /// <summary>
    /// 列表中奇数项的背景
    /// </summary>
    public static readonly DependencyProperty OddItemBackgroundProperty;
    public Brush OddItemBackground
    {
      get { return (Brush)GetValue(OddItemBackgroundProperty); }
      set { SetValue(OddItemBackgroundProperty, value); }
    }

    /// <summary>
    /// 列表中偶数项的背景
    /// </summary>
    public static readonly DependencyProperty EvenItemBackgroundProperty;
    public Brush EvenItemBackground
    {
      get { return (Brush)GetValue(EvenItemBackgroundProperty); }
      set { SetValue(EvenItemBackgroundProperty, value); }
    }

    /// <summary>
    /// 分割线控制
    /// </summary>
    public static readonly DependencyProperty SplitLineInfoProperty;
    /// <summary>
    /// The default SplitLineInfo instance is created once in the static constructor and held in the
    /// property metadata, so every ListControl with no local value returns that same object.
    /// </summary>
    public SplitLineInfo SplitLineInfo
    {
      get { return (SplitLineInfo)GetValue(SplitLineInfoProperty); }
      set { SetValue(SplitLineInfoProperty, value); }
    }

    #endregion

    #region 构造函数

    /// <summary>
    /// Runs once for the type before its first use, and it must assign every static readonly
    /// property field, because no other code assigns them.
    /// </summary>
    static ListControl()
    {
      ItemWidthProperty = DependencyProperty.Register(
       "ItemWidth",
       typeof(double),
       typeof(ListControl),
       new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure),
       new ValidateValueCallback(ItemSizeValidateValueCallback));

      ItemHeightProperty = DependencyProperty.Register(
        "ItemHeight",
        typeof(double),
        typeof(ListControl),
        new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure),
        new ValidateValueCallback(ItemSizeValidateValueCallback));

      OrientationProperty = DependencyProperty.Register(
         "Orientation",
         typeof(Orientation),
         typeof(ListControl),
         new PropertyMetadata(Orientation.Vertical));

      CornerRadiusProperty = DependencyProperty.Register(
       "CornerRadius",
       typeof(CornerRadius),
       typeof(ListControl),
       new PropertyMetadata(new CornerRadius()));

      // All five brush properties default to null, so none of them supplies a background until a
      // value is set or bound.
      FirstItemBackgroundProperty = DependencyProperty.Register(
        "FirstItemBackground",
       typeof(Brush),
       typeof(ListControl),
       new PropertyMetadata(null));

      MiddleItemBackgroundProperty = DependencyProperty.Register(
        "MiddleItemBackground",
       typeof(Brush),
       typeof(ListControl),
       new PropertyMetadata(null));

      LastItemBackgroundProperty = DependencyProperty.Register(
       "LastItemBackground",
       typeof(Brush),
       typeof(ListControl),
       new PropertyMetadata(null));

      OddItemBackgroundProperty = DependencyProperty.Register(
      "OddItemBackground",
      typeof(Brush),
      typeof(ListControl),
      new PropertyMetadata(null));

      EvenItemBackgroundProperty = DependencyProperty.Register(
        "EvenItemBackground",
       typeof(Brush),
       typeof(ListControl),
       new PropertyMetadata(null));

      SplitLineInfoProperty = DependencyProperty.Register(
        "SplitLineInfo",
       typeof(SplitLineInfo),
       typeof(ListControl),
       new PropertyMetadata(new SplitLineInfo()));

      //为控件类型ListControl重写依赖属性DefaultStyleKey的默认值
      DefaultStyleKeyProperty.OverrideMetadata(
        typeof(ListControl),
        new FrameworkPropertyMetadata(typeof(ListControl)));
    }

    public ListControl()
    {
      // Set per instance so WPF can ask the selector for a style for each generated container; if
      // ItemContainerStyle is also set, WPF ignores the selector.
      this.ItemContainerStyleSelector = new ListControlItemStyleSelector();
    }


    #endregion


    #region 重写

    /// <summary>
    /// 判断是否是自己的容器
    /// </summary>
    /// <param name="item">ListControlItem或普通对象</param>
    /// <returns>true：自己的容器；false：不是自己的容器</returns>
    protected override Boolean IsItemItsOwnContainerOverride(object item)
    {
      // An item that is already a ListControlItem is shown as its own container; any other item,
      // such as a string, is wrapped in the container from GetContainerForItemOverride.
      return (item is ListControlItem);
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
      // Creates a new container with Index left at 0 and a zero CornerRadius.
      return new ListControlItem();
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
    }

    #endregion
  }



  /// <summary>
  /// The container created for each ListControl item that is not already one; it adds only the
  /// CornerRadius and Index properties to ContentControl.
  /// </summary>
  public class ListControlItem : ContentControl
  {
    /// <summary>
    /// 此ListControlItem①的圆角大小。如果结合ListControl的CornerRadius一起使用时，②则此属性会覆盖列表的设置
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty;
    public CornerRadius CornerRadius
    {
      get { return (CornerRadius)GetValue(CornerRadiusProperty); }
      set { SetValue(CornerRadiusProperty, value); }
    }

    /// <summary>
    /// 此ListControlItem的顺序
    /// </summary>
    public static readonly DependencyProperty IndexProperty;
    /// <summary>
    /// Defaults to 0 and has no validation callback, so negative values are stored as given.
    /// </summary>
    public int Index
    {
      get { return (int)GetValue(IndexProperty); }
      set { SetValue(IndexProperty, value); }
    }

    static ListControlItem()
    {
      CornerRadiusProperty = DependencyProperty.Register(
        "CornerRadius",
        typeof(CornerRadius),
        typeof(ListControlItem),
        new PropertyMetadata(new CornerRadius()));

      IndexProperty = DependencyProperty.Register(
        "Index",
        typeof(int),
        typeof(ListControlItem),
        new PropertyMetadata(0));
    }
  }

}
