/*
 * View model whose only member is a cancel command that the owner assigns.
 */
using PeltaLin.Core;

namespace PeltaLin.SystemModule.FaceCamera.ViewModels
{
    public class FaceCameraViewModel : Bindable
    {
        /// <summary>
        /// 取消
        /// </summary>
        public IViewCommand CloseCommand { get; set; }
    }
}
