/*
 * Placeholder node for the gift platter selector: it has an empty name, reports that it is not a
 * category, and its select command is the shared ActionCommand.Empty rather than an action of its
 * own.
 */
using System.Windows;

using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.GiftPackage
{
    public class EmptyCategoryNodeViewModel : GiftPlatterNodeViewModel
    {
        public EmptyCategoryNodeViewModel(GiftPlatterSelectorViewModel parentViewModel)
            : base(string.Empty, parentViewModel)
        { }

        public override bool IsCategory
        {
            get { return false; }
        }

        public override PeltaLin.Core.IViewCommand SelectCommand
        {
            get
            {
                return PeltaLin.Core.ActionCommand.Empty;
            }
        }
    }
}
