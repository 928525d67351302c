using System.Windows;

using AppInfrastructure.Common;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence.Data;
using PosTouch.Helpers;
using AppInfrastructure.Service;
using PeltaLin.Domain.Objects.Dapper.ClientLocalDatabase;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.GiftPackage
{
    /// <summary>
    /// Blank entry with no caption that does nothing when selected.
    /// </summary>
    public class EmptyCategoryNodeViewModel : GiftPlatterNodeViewModel
    {
        public EmptyCategoryNodeViewModel(GiftPlatterSelectorViewModel parentViewModel)
            : base(string.Empty, parentViewModel)
        { }

        public override bool IsCategory
        {
            get { return false; }
        }

        /// <summary>
        /// The empty command keeps a tap on this entry from acting.
        /// </summary>
        public override PosTouch.Views.IViewCommand SelectCommand
        {
            get
            {
                return PosTouch.Views.ActionCommand.Empty;
            }
        }
    }
}
