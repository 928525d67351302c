/*
 * Defines an on-screen keyboard control whose keys are laid out by its control template, with
 * dependency properties supplying that template's key styles, key commands and five configurable
 * extra button slots. Each extra slot has its own style, command, command parameter, content text,
 * font family and font size. Unless another command is set, the confirm, number, char and cancel
 * commands use one static command. That command finds a key item in KeyItemManager's current list
 * by the string parameter and presses it; the capitalize command instead presses with shift. Two
 * bool states, ShiftState and SymbolState, are toggled by the template's shiftButton and
 * symbolButton, which OnApplyTemplate wires up, and each click clears the other state.
 */
using Microsoft.Win32;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace PeltaLin.WPFControls{
  /// <summary>
  /// Declares the two named parts that OnApplyTemplate looks up. A template that omits them, or
  /// names them differently, still loads, but the shift and symbol toggles then never run because
  /// no Click handler is attached.
  /// </summary>
  [TemplatePart(Name="shiftButton", Type=typeof(Button))]
  [TemplatePart(Name="symbolButton", Type=typeof(Button))]
  public class NumberKeyboard : Control
  {
    /// <summary>
    /// Default for the confirm, number, char and cancel commands, taking the key's string as its
    /// parameter. This one static instance is shared by every NumberKeyboard.
    /// </summary>
    private static readonly ICommand DEFUALT_COMMAND=new ActionCommand<string>((key)=>
    {
      // The key item list is read inside the lambda on each execution, not when the command is
      // built, so it works on whatever KeyItemManager.Current() returns at the moment of the
      // press.
      var currentKeyItems=KeyItemManager.Current().KeyItems;
      // A key matches by its displayed text or by its Id, and the first match wins. For example,
      // with items whose KeyText values are "1" and "2", parameter "2" selects the second; a null
      // parameter matches only an item whose KeyText or Id is also null.
      var keyItem=currentKeyItems.FirstOrDefault((T)=>T.KeyText==key||T.Id==key);
      // An unmatched key leaves the command doing nothing.
      if(keyItem!=null)
      {
        // This reads the key item's own ShiftState, not this control's ShiftState property, so
        // toggling the keyboard's shift button does not by itself change which press method is
        // called here.
        if(keyItem.ShiftState) keyItem.KeyPressWithShift(); else keyItem.KeyPress();
      }
    },true);
    /// <summary>
    /// Default for CapitalizeCommand: it uses the same lookup as the default command but ignores
    /// the item's ShiftState and always takes the with-shift press.
    /// </summary>
    private static readonly ICommand DEFUALT_CAPITALIZE_COMMAND=new ActionCommand<string>((key)=>
    {
      // Same matching rule as the default command: the first item whose KeyText or Id equals the
      // parameter.
      var currentKeyItems=KeyItemManager.Current().KeyItems;
      var keyItem=currentKeyItems.FirstOrDefault((T)=>T.KeyText==key||T.Id==key);
      if(keyItem!=null)
      {
        // Called for every matched key, so binding a key to this command always gives the shifted
        // press, whatever state the item holds.
        keyItem.KeyPressWithShift();
      }
    },true);
    /// <summary>
    /// Registered with RegisterAttached but read through the instance wrappers below.
    /// AffectsMeasure means that replacing the style requests a new measure pass, so a style that
    /// changes the button's size shows up in layout.
    /// </summary>
    public static readonly DependencyProperty CustomButtonStyleProperty=DependencyProperty.RegisterAttached("CustomButtonStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));    
    /// <summary>
    /// Commands carry no layout flag because swapping one changes behaviour, not size. The default
    /// is null, so an unset custom button has no command to run.
    /// </summary>
    public static readonly DependencyProperty CustomButtonCommandProperty=DependencyProperty.RegisterAttached("CustomButtonCommand", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(null)); 
    /// <summary>
    /// Content defaults to an empty string rather than null, so the getter returns "" for an unset
    /// slot; changing the text requests a re-measure because the text can change the button's
    /// width.
    /// </summary>
    public static readonly DependencyProperty CustomButtonContentProperty=DependencyProperty.RegisterAttached("CustomButtonContent", typeof(string),typeof(NumberKeyboard),new FrameworkPropertyMetadata(string.Empty,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// The default font is one FontFamily created at registration and handed out as the default to
    /// every instance; WPF renders with a fallback font if that family is not installed.
    /// </summary>
    public static readonly DependencyProperty CustomButtonContentFontFamilyProperty=DependencyProperty.RegisterAttached("CustomButtonContentFontFamily", typeof(FontFamily),typeof(NumberKeyboard),new FrameworkPropertyMetadata(new FontFamily("Microsoft YaHei UI"),FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// The default must be written as a double, 16.0, because WPF checks the default value against
    /// the registered type when the property is registered, and an int literal would fail that
    /// check.
    /// </summary>
    public static readonly DependencyProperty CustomButtonContentFontSizeProperty=DependencyProperty.RegisterAttached("CustomButtonContentFontSize", typeof(double),typeof(NumberKeyboard),new FrameworkPropertyMetadata(16.0,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// Slots 2 to 5 repeat the first slot's five registrations one for one, differing only in their
    /// names.
    /// </summary>
    public static readonly DependencyProperty CustomButton2StyleProperty=DependencyProperty.RegisterAttached("CustomButton2Style", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));    
    public static readonly DependencyProperty CustomButton2CommandProperty=DependencyProperty.RegisterAttached("CustomButton2Command", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(null));
    public static readonly DependencyProperty CustomButton2ContentProperty=DependencyProperty.RegisterAttached("CustomButton2Content", typeof(string),typeof(NumberKeyboard),new FrameworkPropertyMetadata(string.Empty,FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton2ContentFontFamilyProperty=DependencyProperty.RegisterAttached("CustomButton2ContentFontFamily", typeof(FontFamily),typeof(NumberKeyboard),new FrameworkPropertyMetadata(new FontFamily("Microsoft YaHei UI"),FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton2ContentFontSizeProperty=DependencyProperty.RegisterAttached("CustomButton2ContentFontSize", typeof(double),typeof(NumberKeyboard),new FrameworkPropertyMetadata(16.0,FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton3StyleProperty=DependencyProperty.RegisterAttached("CustomButton3Style", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));    
    public static readonly DependencyProperty CustomButton3CommandProperty=DependencyProperty.RegisterAttached("CustomButton3Command", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(null));
    public static readonly DependencyProperty CustomButton3ContentProperty=DependencyProperty.RegisterAttached("CustomButton3Content", typeof(string),typeof(NumberKeyboard),new FrameworkPropertyMetadata(string.Empty,FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton3ContentFontFamilyProperty=DependencyProperty.RegisterAttached("CustomButton3ContentFontFamily", typeof(FontFamily),typeof(NumberKeyboard),new FrameworkPropertyMetadata(new FontFamily("Microsoft YaHei UI"),FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton3ContentFontSizeProperty=DependencyProperty.RegisterAttached("CustomButton3ContentFontSize", typeof(double),typeof(NumberKeyboard),new FrameworkPropertyMetadata(16.0,FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton4StyleProperty=DependencyProperty.RegisterAttached("CustomButton4Style", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));    
    public static readonly DependencyProperty CustomButton4CommandProperty=DependencyProperty.RegisterAttached("CustomButton4Command", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(null));
    public static readonly DependencyProperty CustomButton4ContentProperty=DependencyProperty.RegisterAttached("CustomButton4Content", typeof(string),typeof(NumberKeyboard),new FrameworkPropertyMetadata(string.Empty,FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton4ContentFontFamilyProperty=DependencyProperty.RegisterAttached("CustomButton4ContentFontFamily", typeof(FontFamily),typeof(NumberKeyboard),new FrameworkPropertyMetadata(new FontFamily("Microsoft YaHei UI"),FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton4ContentFontSizeProperty=DependencyProperty.RegisterAttached("CustomButton4ContentFontSize", typeof(double),typeof(NumberKeyboard),new FrameworkPropertyMetadata(16.0,FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton5StyleProperty=DependencyProperty.RegisterAttached("CustomButton5Style", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));    
    public static readonly DependencyProperty CustomButton5CommandProperty=DependencyProperty.RegisterAttached("CustomButton5Command", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(null));
    public static readonly DependencyProperty CustomButton5ContentProperty=DependencyProperty.RegisterAttached("CustomButton5Content", typeof(string),typeof(NumberKeyboard),new FrameworkPropertyMetadata(string.Empty,FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton5ContentFontFamilyProperty=DependencyProperty.RegisterAttached("CustomButton5ContentFontFamily", typeof(FontFamily),typeof(NumberKeyboard),new FrameworkPropertyMetadata(new FontFamily("Microsoft YaHei UI"),FrameworkPropertyMetadataOptions.AffectsMeasure));
    public static readonly DependencyProperty CustomButton5ContentFontSizeProperty=DependencyProperty.RegisterAttached("CustomButton5ContentFontSize", typeof(double),typeof(NumberKeyboard),new FrameworkPropertyMetadata(16.0,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// 确定按钮的样式
    /// </summary>
    public static readonly DependencyProperty ConfirmButtonStyleProperty=DependencyProperty.RegisterAttached("ConfirmButtonStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// 确定命令
    /// </summary>
    public static readonly DependencyProperty ConfirmCommandProperty=DependencyProperty.RegisterAttached("ConfirmCommand", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(DEFUALT_COMMAND));
    /// <summary>
    /// 数字按钮的样式
    /// </summary>
    public static readonly DependencyProperty NumberStyleProperty=DependencyProperty.RegisterAttached("NumberStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// 数字命令
    /// </summary>
    public static readonly DependencyProperty NumberCommandProperty=DependencyProperty.RegisterAttached("NumberCommand", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(DEFUALT_COMMAND));

    /// <summary>
    /// 字符按钮的样式
    /// </summary>
    public static readonly DependencyProperty CharStyleProperty=DependencyProperty.RegisterAttached("CharStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// 字符命令
    /// </summary>
    public static readonly DependencyProperty CharCommandProperty=DependencyProperty.RegisterAttached("CharCommand", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(DEFUALT_COMMAND));
    /// <summary>
    /// 取消按钮的样式
    /// </summary>
    public static readonly DependencyProperty CancelStyleProperty=DependencyProperty.RegisterAttached("CancelStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// 取消按钮命令
    /// </summary>
    public static readonly DependencyProperty CancelCommandProperty=DependencyProperty.RegisterAttached("CancelCommand", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(DEFUALT_COMMAND));
    /// <summary>
    /// 大写输入
    /// </summary>
    public static readonly DependencyProperty CapitalizeCommandProperty=DependencyProperty.RegisterAttached("CapitalizeCommand", typeof(ICommand),typeof(NumberKeyboard),new PropertyMetadata(DEFUALT_CAPITALIZE_COMMAND));
    /// <summary>
    /// 删除按钮的样式
    /// </summary>
    public static readonly DependencyProperty DeleteStyleProperty=DependencyProperty.RegisterAttached("DeleteStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// 小数点按钮的样式
    /// </summary>
    public static readonly DependencyProperty DecimalStyleProperty=DependencyProperty.RegisterAttached("DecimalStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// shift按钮的样式
    /// </summary>
    public static readonly DependencyProperty ShiftStyleProperty=DependencyProperty.RegisterAttached("ShiftStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// shift状态
    /// </summary>
    public static readonly DependencyProperty ShiftStateProperty=DependencyProperty.RegisterAttached("ShiftState", typeof(bool),typeof(NumberKeyboard),new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// 韩文，英文按钮的样式
    /// </summary>
    public static readonly DependencyProperty FlagStyleProperty=DependencyProperty.RegisterAttached("FlagStyle", typeof(Style),typeof(NumberKeyboard),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsMeasure));

    /// <summary>
    /// 符号状态
    /// </summary>
    public static readonly DependencyProperty SymbolStateProperty=DependencyProperty.RegisterAttached("SymbolState", typeof(bool),typeof(NumberKeyboard),new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.AffectsMeasure));
    /// <summary>
    /// Command parameters for the five custom button slots are typed object so that any value can
    /// be stored, and each defaults to null.
    /// </summary>
    public static readonly DependencyProperty CustomButtonCommandParameterProperty=DependencyProperty.RegisterAttached("CustomButtonCommandParameter", typeof(object),typeof(NumberKeyboard),new PropertyMetadata(null));
    public static readonly DependencyProperty CustomButton2CommandParameterProperty=DependencyProperty.RegisterAttached("CustomButton2CommandParameter", typeof(object),typeof(NumberKeyboard),new PropertyMetadata(null));
    public static readonly DependencyProperty CustomButton3CommandParameterProperty=DependencyProperty.RegisterAttached("CustomButton3CommandParameter", typeof(object),typeof(NumberKeyboard),new PropertyMetadata(null));
    public static readonly DependencyProperty CustomButton4CommandParameterProperty=DependencyProperty.RegisterAttached("CustomButton4CommandParameter", typeof(object),typeof(NumberKeyboard),new PropertyMetadata(null));
    public static readonly DependencyProperty CustomButton5CommandParameterProperty=DependencyProperty.RegisterAttached("CustomButton5CommandParameter", typeof(object),typeof(NumberKeyboard),new PropertyMetadata(null));

    /// <summary>
    /// Bool flag defaulting to false; its plain PropertyMetadata has no layout options, so changing
    /// it requests no measure pass.
    /// </summary>
    public static readonly DependencyProperty IsOpenNumberKeyboradProperty = DependencyProperty.RegisterAttached("IsOpenNumberKeyborad", typeof(bool),typeof(NumberKeyboard),new PropertyMetadata(false));

    /// <summary>
    /// 数字按钮的样式DependencyProperty
    /// </summary>
    public Style NumberStyle{
      // Style getters use as, so a value that is not a Style comes back as null instead of
      // throwing; the registered type already rejects non-Style values on set.
      get{
        return GetValue(NumberStyleProperty) as Style;
      }
      set{
        // SetValue stores a local value, which takes precedence over style setters and the
        // registered default.
        SetValue(NumberStyleProperty, value);
      }
    }

    /// <summary>
    /// 字符按钮的样式DependencyProperty
    /// </summary>
    public Style CharStyle{
      get{
        return GetValue(CharStyleProperty) as Style;
      }
      set{
        SetValue(CharStyleProperty, value);
      }
    }
    /// <summary>
    /// 取消按钮的样式DependencyProperty
    /// </summary>
    public Style CancelStyle{
      get{
        return GetValue(CancelStyleProperty) as Style;
      }
      set{
        SetValue(CancelStyleProperty, value);
      }
    }

    /// <summary>
    /// 删除按钮的样式DependencyProperty
    /// </summary>
    public Style DeleteStyle{
      get{
        return GetValue(DeleteStyleProperty) as Style;
      }
      set{
        SetValue(DeleteStyleProperty, value);
      }
    }
    /// <summary>
    /// 小数点按钮的样式DependencyProperty
    /// </summary>
    public Style DecimalStyle{
      get{
        return GetValue(DecimalStyleProperty) as Style;
      }
      set{
        SetValue(DecimalStyleProperty, value);
      }
    }

    /// <summary>
    /// Shift按钮的样式DependencyProperty
    /// </summary>
    public Style ShiftStyle{
      get{
        return GetValue(ShiftStyleProperty) as Style;
      }
      set{
        SetValue(ShiftStyleProperty, value);
      }
    }
    /// <summary>
    /// 确定按钮的样式DependencyProperty
    /// </summary>
    public Style ConfirmButtonStyle{
      get{
        return GetValue(ConfirmButtonStyleProperty) as Style;
      }
      set{
        SetValue(ConfirmButtonStyleProperty, value);
      }
    }
    /// <summary>
    /// 确定命令DependencyProperty
    /// </summary>
    public ICommand ConfirmCommand{
      get{
        // Returns DEFUALT_COMMAND until another command is set, because that shared instance is
        // the registered default.
        return GetValue(ConfirmCommandProperty) as ICommand;
      }
      set{
        SetValue(ConfirmCommandProperty, value);
      }
    }
    /// <summary>
    /// 取消命令属性DependencyProperty
    /// </summary>
    public ICommand CancelCommand{
      get{
        return GetValue(CancelCommandProperty) as ICommand;
      }
      set{
        SetValue(CancelCommandProperty, value);
      }
    }
    /// <summary>
    /// 数字命令DependencyProperty
    /// </summary>
    public ICommand NumberCommand{
      get{
        // Same default as ConfirmCommand, so number and confirm keys behave alike until one of
        // them is given its own command.
        return GetValue(NumberCommandProperty) as ICommand;
      }
      set{
        SetValue(NumberCommandProperty, value);
      }
    }
    /// <summary>
    /// 大写输入
    /// </summary>
    public ICommand CapitalizeCommand{
      get{
        // Falls back to DEFUALT_CAPITALIZE_COMMAND when nothing else is set.
        return GetValue(CapitalizeCommandProperty) as ICommand;
      }
      set{
        SetValue(CapitalizeCommandProperty, value);
      }
    }

    /// <summary>
    /// shift状态
    /// </summary>
    public bool ShiftState{
      get{
        // The direct cast works because the property is registered as bool with a false default,
        // so GetValue returns a boxed bool here.
        return (bool)GetValue(ShiftStateProperty);
      }
      set{
        // Setting this from code does not clear SymbolState; only the click handlers keep the two
        // states exclusive.
        SetValue(ShiftStateProperty, value);
      }
    }
    /// <summary>
    /// 符号状态
    /// </summary>
    public bool SymbolState{
      get{
        // Same bool cast as ShiftState, backed by a false default.
        return (bool)GetValue(SymbolStateProperty);
      }
      set{
        // Setting SymbolState directly leaves ShiftState untouched, so code that sets both to true
        // gets both true.
        SetValue(SymbolStateProperty, value);
      }
    }
    /// <summary>
    /// 字符输入
    /// </summary>
    public ICommand CharCommand{
      get{
        // Defaults to DEFUALT_COMMAND, the same instance that the confirm, number and cancel
        // commands fall back to.
        return GetValue(CharCommandProperty) as ICommand;
      }
      set{
        SetValue(CharCommandProperty, value);
      }
    }
    /// <summary>
    /// 切换样式的DependencyProperty
    /// </summary>
    public Style CustomButtonStyle{
      get{
        return GetValue(CustomButtonStyleProperty) as Style;
      }
      set{
        SetValue(CustomButtonStyleProperty, value);
      }
    }
    public ICommand CustomButtonCommand{
      get{
        // Null by default, so the first custom button runs nothing until a command is assigned.
        return GetValue(CustomButtonCommandProperty) as ICommand;
      }
      set{
        SetValue(CustomButtonCommandProperty, value);
      }
    }
    public string CustomButtonContent{
      get{
        // Returns "" rather than null for an unset slot, because of the registered default.
        return GetValue(CustomButtonContentProperty) as string;
      }
      set{
        SetValue(CustomButtonContentProperty, value);
      }
    }
    public FontFamily CustomButtonContentFontFamily{
      get{
        return GetValue(CustomButtonContentFontFamilyProperty) as FontFamily;
      }
      set{
        SetValue(CustomButtonContentFontFamilyProperty, value);
      }
    }
    public double CustomButtonContentFontSize{
      get{
        // The direct cast to double matches the 16.0 default; the font size getters of slots 2 to
        // 5 follow the same pattern.
        return (double)GetValue(CustomButtonContentFontSizeProperty);
      }
      set{
        SetValue(CustomButtonContentFontSizeProperty, value);
      }
    }
    /// <summary>
    /// 切换样式的DependencyProperty
    /// </summary>
    public Style FlagStyle{
      get{
        return GetValue(FlagStyleProperty) as Style;
      }
      set{
        SetValue(FlagStyleProperty, value);
      }
    }

    public Style CustomButton2Style{
      get{
        return GetValue(CustomButton2StyleProperty) as Style;
      }
      set{
        SetValue(CustomButton2StyleProperty, value);
      }
    }
    public ICommand CustomButton2Command{
      get{
        return GetValue(CustomButton2CommandProperty) as ICommand;
      }
      set{
        SetValue(CustomButton2CommandProperty, value);
      }
    }
    public string CustomButton2Content{
      get{
        return GetValue(CustomButton2ContentProperty) as string;
      }
      set{
        SetValue(CustomButton2ContentProperty, value);
      }
    }
    public FontFamily CustomButton2ContentFontFamily{
      get{
        return GetValue(CustomButton2ContentFontFamilyProperty) as FontFamily;
      }
      set{
        SetValue(CustomButton2ContentFontFamilyProperty, value);
      }
    }
    public double CustomButton2ContentFontSize{
      get{
        return (double)GetValue(CustomButton2ContentFontSizeProperty);
      }
      set{
        SetValue(CustomButton2ContentFontSizeProperty, value);
      }
    }
    public Style CustomButton3Style{
      get{
        return GetValue(CustomButton3StyleProperty) as Style;
      }
      set{
        SetValue(CustomButton3StyleProperty, value);
      }
    }
    public ICommand CustomButton3Command{
      get{
        return GetValue(CustomButton3CommandProperty) as ICommand;
      }
      set{
        SetValue(CustomButton3CommandProperty, value);
      }
    }
    public string CustomButton3Content{
      get{
        return GetValue(CustomButton3ContentProperty) as string;
      }
      set{
        SetValue(CustomButton3ContentProperty, value);
      }
    }
    public FontFamily CustomButton3ContentFontFamily{
      get{
        return GetValue(CustomButton3ContentFontFamilyProperty) as FontFamily;
      }
      set{
        SetValue(CustomButton3ContentFontFamilyProperty, value);
      }
    }
    public double CustomButton3ContentFontSize{
      get{
        return (double)GetValue(CustomButton3ContentFontSizeProperty);
      }
      set{
        SetValue(CustomButton3ContentFontSizeProperty, value);
      }
    }
    public Style CustomButton4Style{
      get{
        return GetValue(CustomButton4StyleProperty) as Style;
      }
      set{
        SetValue(CustomButton4StyleProperty, value);
      }
    }
    public ICommand CustomButton4Command{
      get{
        return GetValue(CustomButton4CommandProperty) as ICommand;
      }
      set{
        SetValue(CustomButton4CommandProperty, value);
      }
    }
    public string CustomButton4Content{
      get{
        return GetValue(CustomButton4ContentProperty) as string;
      }
      set{
        SetValue(CustomButton4ContentProperty, value);
      }
    }
    public FontFamily CustomButton4ContentFontFamily{
      get{
        return GetValue(CustomButton4ContentFontFamilyProperty) as FontFamily;
      }
      set{
        SetValue(CustomButton4ContentFontFamilyProperty, value);
      }
    }
    public double CustomButton4ContentFontSize{
      get{
        return (double)GetValue(CustomButton4ContentFontSizeProperty);
      }
      set{
        SetValue(CustomButton4ContentFontSizeProperty, value);
      }
    }
    public Style CustomButton5Style{
      get{
        return GetValue(CustomButton5StyleProperty) as Style;
      }
      set{
        SetValue(CustomButton5StyleProperty, value);
      }
    }
    public ICommand CustomButton5Command{
      get{
        return GetValue(CustomButton5CommandProperty) as ICommand;
      }
      set{
        SetValue(CustomButton5CommandProperty, value);
      }
    }
    public string CustomButton5Content{
      get{
        return GetValue(CustomButton5ContentProperty) as string;
      }
      set{
        SetValue(CustomButton5ContentProperty, value);
      }
    }
    public FontFamily CustomButton5ContentFontFamily{
      get{
        return GetValue(CustomButton5ContentFontFamilyProperty) as FontFamily;
      }
      set{
        SetValue(CustomButton5ContentFontFamilyProperty, value);
      }
    }
    public double CustomButton5ContentFontSize{
      get{
        return (double)GetValue(CustomButton5ContentFontSizeProperty);
      }
      set{
        SetValue(CustomButton5ContentFontSizeProperty, value);
      }
    }
    public object CustomButtonCommandParameter{
      get{
        // Returned as stored, without any cast, so any value that is passed in comes back
        // unchanged.
        return GetValue(CustomButtonCommandParameterProperty);
      }
      set{
        SetValue(CustomButtonCommandParameterProperty, value);
      }
    }
    public object CustomButton2CommandParameter{
      get{
        return GetValue(CustomButton2CommandParameterProperty);
      }
      set{
        SetValue(CustomButton2CommandParameterProperty, value);
      }
    }
    public object CustomButton3CommandParameter{
      get{
        return GetValue(CustomButton3CommandParameterProperty);
      }
      set{
        SetValue(CustomButton3CommandParameterProperty, value);
      }
    }
    public object CustomButton4CommandParameter{
      get{
        return GetValue(CustomButton4CommandParameterProperty);
      }
      set{
        SetValue(CustomButton4CommandParameterProperty, value);
      }
    }
    public object CustomButton5CommandParameter{
      get{
        return GetValue(CustomButton5CommandParameterProperty);
      }
      set{
        SetValue(CustomButton5CommandParameterProperty, value);
      }
    }

    public bool IsOpenNumberKeyborad
    {
        get
        {
            // Cast to bool without a check, relying on the false default registered for this
            // property.
            return (bool)GetValue(IsOpenNumberKeyboradProperty);
        }
        set
        {
            SetValue(IsOpenNumberKeyboradProperty, value);
        }
    }

    /// <summary>
    /// Does no setup of its own: every property starts from the defaults in its registered
    /// metadata, and button wiring waits until OnApplyTemplate.
    /// </summary>
    public NumberKeyboard()
    {
    }
    /// <summary>
    /// Runs each time a template is applied. The named parts exist only once the template is in
    /// place, which is why the click handlers are attached here and not in the constructor.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The as cast yields null both when the part is missing and when it is some other element
      // type, so either case skips the wiring.
      var shiftButton=GetTemplateChild("shiftButton") as Button;
      if(shiftButton!=null)
      {
        // Each template application attaches this handler to the shift button found in that
        // template.
        shiftButton.Click+=this.BtnShift_Click;
      }
      // Looked up separately from the shift part, so a template can provide either button on its
      // own.
      var symbolButton=GetTemplateChild("symbolButton") as Button;
      if(symbolButton!=null)
      {
        symbolButton.Click+=this.btnSymbol_Click;
      }
    }

    /// <summary>
    /// Toggles symbol mode and always leaves shift off. For example, shift true and symbol false
    /// becomes shift false and symbol true, and a second click makes both false.
    /// </summary>
    private void btnSymbol_Click(object sender,RoutedEventArgs e)
    {
      // Toggled before shift is cleared. Both properties are AffectsMeasure, so each of the two
      // assignments requests a new measure pass.
      SymbolState=!SymbolState;
      // Clearing shift after the toggle means a click never leaves both states true, even if both
      // were true beforehand.
      ShiftState=false;
    }

    /// <summary>
    /// Mirror of the symbol handler: toggles shift and clears symbol. Starting from shift false and
    /// symbol true, a click gives shift true and symbol false, and clicking again makes both false.
    /// </summary>
    private void BtnShift_Click(object sender,RoutedEventArgs e)
    {
      ShiftState=!ShiftState;
      // Cleared so that the two states stay exclusive after a click, whatever they were before it.
      SymbolState=false;
    }
  }
}
