/*
 * Picks the item template for ticket lists.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.TicketModule.Views
{
	/// <summary>
	/// 单据展示模板选择器
	/// </summary>
	public class TicketDataTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Every item gets the same DefaultTicketTemplate, looked up from the container's
			// resources; the item itself is never examined.
			return (container as FrameworkElement).FindResource("DefaultTicketTemplate") as DataTemplate;
		}
	}
}
