using System;
using System.Windows.Data;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Views.Control
{
    public class WipeZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var wizer = (WipeZeroMode?)value;
            if (wizer == null) return "自动".Localize();

            switch (wizer)
            {
                case WipeZeroMode.WipeJiao:
                    return "抹角".Localize();
                case WipeZeroMode.WipeFen:
                    return "抹分".Localize();
                case WipeZeroMode.WipeYuan:
                    return "抹元".Localize();
                case WipeZeroMode.WipeLi:
                    return "抹厘".Localize();
                case WipeZeroMode.RoundJiao:
                    return "四舍五入(角)".Localize();
                case WipeZeroMode.RoundFen:
                    return "四舍五入(分)".Localize();
                case WipeZeroMode.RoundYuan:
                    return "四舍五入(元)".Localize();
                case WipeZeroMode.MedianRoundFen:
                    return "中位数向下取舍(分)".Localize();
                case WipeZeroMode.MedianNormalRoundFen:
                    return "中位数取舍(分)".Localize();
                case WipeZeroMode.MedianUpRoundFen:
                    return "中位数向上取舍(分)".Localize();
                case WipeZeroMode.WipeMidianToJiao:
                    return "中位数向下取舍(角)".Localize();
                case WipeZeroMode.WipeMidianUpToFen:
                    return "\u200B三位数舍入(分)".Localize();
                default:
                    return "抹零".Localize();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
