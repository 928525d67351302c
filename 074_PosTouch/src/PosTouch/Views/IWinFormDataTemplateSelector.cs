/*
 * WinForms template selector that computes a parent size from bindable items and the parent's
 * current size.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PosTouch.Views
{
    public interface IWinFormDataTemplateSelector : IDataTemplateSelector
    {
        Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, Size parentCurrentSize)
            where TItemViewModel : IEnableItemsBinding;
    }
}
