using System.Windows;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// 选择支付方式列表项定制化
    /// </summary>
    public interface ISelectedPaymentListViewCustomable
    {
        /// <summary>
        /// 使用自定义样式模板获取子项的样式模板
        /// </summary>
        /// <param name="item">项目</param>
        /// <param name="container">容器</param>
        /// <returns>子项样式模板</returns>
        DataTemplate SelectTemplate(object item, DependencyObject container);
    }
}
