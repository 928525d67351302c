namespace PeltaLin.ScaleManageModule.ViewModels
{
    public partial class ElectronicScalePanelViewModel
    {
        /// <summary>
        /// The older panel (ElectronicScalePanel1) builds its view model with the window handle it
        /// already has; a zero handle is ignored as in UpdateOwner.
        /// </summary>
        public ElectronicScalePanelViewModel(nint owner)
            : this()
        {
            UpdateOwner(owner);
        }
    }
}
