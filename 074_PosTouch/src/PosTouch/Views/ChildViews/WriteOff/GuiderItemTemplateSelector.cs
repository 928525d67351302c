/*
 * Picks a view for a write-off guider item by checking the type of the view model wrapped in a
 * GroupItemViewModel, and leaves the parent size unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using FenreLor.Controls;
using PeltaLin.ApplicationServices;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using PosTouch.ViewModels;
using PosTouch.ViewModels.WriteOff;
using Size = System.Drawing.Size;

namespace PosTouch.Views.ChildViews.WriteOff
{
    public class GuiderItemTemplateSelector : IWinFormDataTemplateSelector
    {
        /// <summary>
        /// Returns the caller's size as is, so the items never resize the parent.
        /// </summary>
        public Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            return parentCurrentSize;
        }

        public IView GetView(object viewModel)
        {
            // Stays null unless a type matches, so null input, a non-group item or an unlisted
            // wrapped type all return null.
            IWinFormView view = null;
            if (viewModel != null)
            {
                if (viewModel is GroupItemViewModel)
                {
                    GroupItemViewModel group = viewModel as GroupItemViewModel;
                    // Tests the wrapped ViewModel, not the group; the first matching type wins,
                    // and each call builds a new view.
                    if (group.ViewModel is GuiderViewModel)
                        view = new GuiderItemView();   //向导
                    else if (group.ViewModel is GuiderAddViewModel)
                    {
                        view = new GuiderAddView();
                    }
                    else if (group.ViewModel is GuiderEditViewModel)
                    {
                        view = new GuiderEditView();
                    }


                }
            }
            return view;
        }

    }
}
