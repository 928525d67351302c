/*
 * Holds a nullable DateTime and a format string as dependency properties, and keeps a read-only
 * DateTimeText in step with them through two property-changed callbacks, so a template can bind to
 * ready-made text instead of formatting the value itself. A DateTime change formats with the
 * current DateTimeFormat, and a DateTimeFormat change reformats the current DateTime; nothing else
 * in the class writes DateTimeText. The Hint properties are plain dependency properties with
 * defaults and no callbacks, and nothing in this class reads them.
 */
using PeltaLin.UIKit;
using System;
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 表示一个日期时间选择文本框，它显示选定的日期时间，点击它可打开一个窗口，让用户选择一个新的日期时间，然后，
    /// 将选定的日期时间应用于它
    /// </summary>
    public class DateTimePickerTextBox : ControlEx
    {
        #region DateTime

        /// <summary>
        /// The default is null, meaning no selection. Because the default raises no change,
        /// DateTimeText stays at its own default of null, not an empty string, until DateTime is
        /// first set to a value.
        /// </summary>
        public static readonly DependencyProperty DateTimeProperty =
            DependencyProperty.Register("DateTime", typeof(DateTime?), typeof(DateTimePickerTextBox),
            new PropertyMetadata(null, DateTimePropertyChangedCallback));

        /// <summary>
        /// 指示选定的日期时间。若该值为空，表示尚未选择日期时间
        /// </summary>
        public DateTime? DateTime
        {
            get { return (DateTime?)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }

        /// <summary>
        /// DateTime属性更改时执行的操作
        /// </summary>
        private static void DateTimePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared, so the instance comes from the sender; the
            // as-check skips any object that is not this control.
            var textBox = d as DateTimePickerTextBox;
            if (textBox != null)
            {
                var newValue = (DateTime?)e.NewValue;
                // Clearing the value to null blanks the text to an empty string, not null.
                if (newValue != null)
                {
                    try
                    {
                        // Formats with whatever DateTimeFormat holds now. With a format of
                        // "HH:mm", a value at 9:05 shows "09:05"; with a null format, ToString
                        // uses the general format. An invalid format makes ToString throw
                        // FormatException, which leaves the new DateTime stored but DateTimeText
                        // unchanged, and propagates out of the setter.
                        textBox.DateTimeText = newValue.Value.ToString(textBox.DateTimeFormat);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                else
                {
                    textBox.DateTimeText = string.Empty;
                }
            }
        }

        #endregion

        #region DateTimeFormat

        /// <summary>
        /// The default is null, so until a format is set the DateTime callback shows values in the
        /// general format.
        /// </summary>
        public static readonly DependencyProperty DateTimeFormatProperty =
            DependencyProperty.Register("DateTimeFormat", typeof(string), typeof(DateTimePickerTextBox),
            new PropertyMetadata(null, DateTimeFormatPropertyChangedCallback));

        /// <summary>
        /// 获取或设置日期时间的字符串格式
        /// </summary>
        public string DateTimeFormat
        {
            get { return (string)GetValue(DateTimeFormatProperty); }
            set { SetValue(DateTimeFormatProperty, value); }
        }


        /// <summary>
        /// DateTimeFormat属性更改时执行的操作
        /// </summary>
        private static void DateTimeFormatPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as DateTimePickerTextBox;
            if (textBox != null)
            {
                // A null new format becomes an empty string, so the next check treats null and
                // empty alike.
                var newValue = e.NewValue == null ? string.Empty : e.NewValue.ToString();
                // Reformats only when a non-empty format arrives and a value exists. Setting the
                // format to null or empty leaves the text formatted with the previous format.
                // Setting the format before any DateTime does nothing here; the DateTime callback
                // picks the format up later.
                if (!string.IsNullOrEmpty(newValue) && textBox.DateTime != null)
                {
                    try
                    {
                        // Uses the incoming format directly, which equals DateTimeFormat here
                        // because the property already holds the new value when the callback runs.
                        // An invalid format throws FormatException, as in the DateTime callback.
                        textBox.DateTimeText = textBox.DateTime.Value.ToString(newValue);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
        }

        #endregion

        #region DateTimeText

        /// <summary>
        /// 用于DateTimeText依赖属性的键
        /// </summary>
        private static readonly DependencyPropertyKey DateTimeTextPropertyKey =
            DependencyProperty.RegisterReadOnly("DateTimeText", typeof(string), typeof(DateTimePickerTextBox),
            new PropertyMetadata(null));

        /// <summary>
        /// 标识DateTimeText依赖属性
        /// </summary>
        public static readonly DependencyProperty DateTimeTextProperty =
            DateTimeTextPropertyKey.DependencyProperty;

        /// <summary>
        /// 获取用于显示日期时间的字符串
        /// </summary>
        public string DateTimeText
        {
            // Read through the public identifier, so bindings and templates can observe the text.
            get { return (string)GetValue(DateTimeTextProperty); }
            // Writes need the private key and outside code only gets the read-only identifier, so
            // the two callbacks above are the only writers in this class.
            private set { SetValue(DateTimeTextPropertyKey, value); }
        }

        #endregion

        #region Hint

        //
        // 摘要:
        //     HintProperty 依赖属性的标识符。
        public static readonly DependencyProperty HintProperty = DependencyProperty.Register("Hint", typeof(string), typeof(DateTimePickerTextBox), new PropertyMetadata(string.Empty));

        //
        // 摘要:
        //     获取或设置当没有输入内容时显示的提示信息。
        //
        // 返回结果:
        //     没有输入内容时显示的提示信息。
        public string Hint
        {
            get
            {
                // The default is an empty string, not null.
                return (string)GetValue(HintProperty);
            }
            set
            {
                SetValue(HintProperty, value);
            }
        }

        #endregion

        #region HintForeground

        //
        // 摘要:
        //     HintForeground 依赖属性的标识符。
        public static readonly DependencyProperty HintForegroundProperty = DependencyProperty.Register("HintForeground", typeof(System.Windows.Media.Brush), typeof(DateTimePickerTextBox), new PropertyMetadata(Brushes.Black));

        //
        // 摘要:
        //     获取或设置用于绘制提示文本的 System.Windows.Media.Brush。
        //
        // 返回结果:
        //     用于绘制提示文本的 System.Windows.Media.Brush。
        public System.Windows.Media.Brush HintForeground
        {
            get
            {
                // Defaults to the shared black brush from Brushes, whatever the control's
                // Foreground is.
                return (System.Windows.Media.Brush)GetValue(HintForegroundProperty);
            }
            set
            {
                SetValue(HintForegroundProperty, value);
            }
        }

        #endregion

        #region HintFontFamily

        //
        // 摘要:
        //     HintFontFamily 依赖属性的标识符。
        public static readonly DependencyProperty HintFontFamilyProperty = DependencyProperty.Register("HintFontFamily", typeof(System.Windows.Media.FontFamily), typeof(DateTimePickerTextBox), new PropertyMetadata((FontFamily)null));

        //
        // 摘要:
        //     获取或设置提示文字的字体系列。
        //
        // 返回结果:
        //     提示文字的字体系列。
        public System.Windows.Media.FontFamily HintFontFamily
        {
            get
            {
                // The default is null, not the control's own FontFamily.
                return (System.Windows.Media.FontFamily)GetValue(HintFontFamilyProperty);
            }
            set
            {
                SetValue(HintFontFamilyProperty, value);
            }
        }
        #endregion

        #region HintFontSize
        //
        // 摘要:
        //     HintFontSize 依赖属性的标识符。
        public static readonly DependencyProperty HintFontSizeProperty = DependencyProperty.Register("HintFontSize", typeof(double), typeof(DateTimePickerTextBox), new PropertyMetadata(10.0));

        //
        // 摘要:
        //     获取或设置提示文本的字体大小
        public double HintFontSize
        {
            get
            {
                // The default is 10.0, separate from the control's FontSize.
                return (double)GetValue(HintFontSizeProperty);
            }
            set
            {
                SetValue(HintFontSizeProperty, value);
            }
        }
        #endregion

        #region HintFontWeight
        //
        // 摘要:
        //     HintFontWeight 依赖属性的标识符。
        public static readonly DependencyProperty HintFontWeightProperty = DependencyProperty.Register("HintFontWeight", typeof(System.Windows.FontWeight), typeof(DateTimePickerTextBox), new PropertyMetadata(System.Windows.FontWeights.Regular));

        //
        // 摘要:
        //     获取或设置提示文本的的粗细。
        public System.Windows.FontWeight HintFontWeight
        {
            get
            {
                // The default is FontWeights.Regular.
                return (System.Windows.FontWeight)GetValue(HintFontWeightProperty);
            }
            set
            {
                SetValue(HintFontWeightProperty, value);
            }
        }
        #endregion

        #region HorizontalHintAlignment

        //
        // 摘要:
        //     HintHorizontalAlignment 依赖属性的标识符。
        public static readonly DependencyProperty HorizontalHintAlignmentProperty = DependencyProperty.Register("HorizontalHintAlignment", typeof(System.Windows.HorizontalAlignment), typeof(DateTimePickerTextBox), new PropertyMetadata(System.Windows.HorizontalAlignment.Left));

        //
        // 摘要:
        //     获取或设置基于父元素的水平分布参与布局的提示文字的首选水平对齐方式。
        //
        // 返回结果:
        //     首选的水平对齐方式。默认为 Left。
        public System.Windows.HorizontalAlignment HorizontalHintAlignment
        {
            get
            {
                // The default is Left.
                return (System.Windows.HorizontalAlignment)GetValue(HorizontalHintAlignmentProperty);
            }
            set
            {
                SetValue(HorizontalHintAlignmentProperty, value);
            }
        }
        #endregion

        #region VerticalHintAlignment

        //
        // 摘要:
        //     HintVerticalAlignment 依赖属性的标识符。
        public static readonly DependencyProperty VerticalHintAlignmentProperty = DependencyProperty.Register("VerticalHintAlignment", typeof(System.Windows.VerticalAlignment), typeof(DateTimePickerTextBox), new PropertyMetadata(System.Windows.VerticalAlignment.Top));

        //
        // 摘要:
        //     获取或设置基于父元素的垂直分布参与布局的提示文字的首选垂直对齐方式。
        //
        // 返回结果:
        //     首选的垂直对齐方式。默认为 Top。
        public System.Windows.VerticalAlignment VerticalHintAlignment
        {
            get
            {
                // The default is Top.
                return (System.Windows.VerticalAlignment)GetValue(VerticalHintAlignmentProperty);
            }
            set
            {
                SetValue(VerticalHintAlignmentProperty, value);
            }
        }
        #endregion

        #region HintMargin

        /// <summary>
        /// The default is a Thickness of zero on all four sides.
        /// </summary>
        public static readonly DependencyProperty HintMarginProperty =
            DependencyProperty.Register("HintMargin", typeof(Thickness), typeof(DateTimePickerTextBox),
            new PropertyMetadata(default(Thickness)));


        //
        // 摘要:
        //     获取或设置边框外围与提示文本之间的距离。
        //
        // 返回结果:
        //     边框外围与提示文本之间的距离，默认为0。
        public Thickness HintMargin
        {
            get
            {
                return (Thickness)GetValue(HintMarginProperty);
            }
            set
            {
                SetValue(HintMarginProperty, value);
            }
        }

        #endregion

    }
}
