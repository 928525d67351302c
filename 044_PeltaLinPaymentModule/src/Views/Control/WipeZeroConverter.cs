/*
 * One-way WPF value converter that turns a nullable WipeZeroMode into a localized label for the
 * selected rounding or wipe-zero mode. Each known mode has its own label, null shows the automatic
 * label, and anything else shows a generic one.
 */
using System;
using System.Windows.Data;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Views.Control
{
    public class WipeZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be null or a boxed WipeZeroMode. Null is shown as the localized automatic
            // label.
            var wizer = (WipeZeroMode?)value;
            if (wizer == null) return "自动".Localize();

            switch (wizer)
            {
                case WipeZeroMode.WipeZeroJiao:
                    return "抹角".Localize();
                case WipeZeroMode.WipeZeroFen:
                    return "抹分".Localize();
                case WipeZeroMode.WipeZeroYuan:
                    return "抹元".Localize();
                case WipeZeroMode.WipeZeroLi:
                    return "抹厘".Localize();
                case WipeZeroMode.RoundingJiao:
                    return "四舍五入(角)".Localize();
                case WipeZeroMode.RoundingFen:
                    return "四舍五入(分)".Localize();
                case WipeZeroMode.RoundingYuan:
                    return "四舍五入(元)".Localize();
                case WipeZeroMode.MEDIAN_DOWN:
                    return "中位数向下取舍(分)".Localize();
                case WipeZeroMode.MEDIAN:
                    return "中位数取舍(分)".Localize();
                case WipeZeroMode.MEDIAN_UP:
                    return "中位数向上取舍(分)".Localize();
                case WipeZeroMode.MEDIAN_DOWN_JIAO:
                    return "中位数向下取舍(角)".Localize();
                case WipeZeroMode.THREE_HALF_DOWN:
                    return "\u200B三位数舍入(分)".Localize();
                // Any mode without its own case falls back to the generic wipe-zero label rather
                // than throwing.
                default:
                    return "抹零".Localize();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A label cannot be turned back into a mode, so bindings that use this converter must
            // be one-way.
            throw new NotSupportedException();
        }
    }
}
