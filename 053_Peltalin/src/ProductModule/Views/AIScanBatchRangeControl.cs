/*
 * Starts collapsed, stays hidden while its items source is null or empty, and becomes visible once
 * the source yields at least one item.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views
{
	public class AIScanBatchRangeControl : ItemsControl
	{
		public AIScanBatchRangeControl()
		{
			this.Visibility = Visibility.Collapsed;
		}

		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (newValue == null || !newValue.Any(o=>true))
			{
				this.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.Visibility = Visibility.Visible;
			}
		}
	}
}
