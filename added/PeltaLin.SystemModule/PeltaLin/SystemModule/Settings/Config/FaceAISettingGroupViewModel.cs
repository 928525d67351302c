using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// AI识别设置 —— AI人脸识别设置: face recognition on (SystemSettingKey.FaceAIOpen, "1"/"0", read by the
    /// face detect service) and its tries (SystemSettingKey.FaceRetryTimes, "3" by default, read by
    /// the member face service).
    /// </summary>
    internal class FaceAISettingGroupViewModel
    {
        public FaceAISettingGroupViewModel(SystemSettingLoadEventArgs args, SystemSettingGroupViewModel groupViewModel)
        {
            var faceOpen = groupViewModel.AddSettingItem("开启人脸识别".Localize("PeltaLin.SystemModule"), "开启人脸识别")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.FaceAIOpen, false, "0");

            groupViewModel.AddSettingItem("人脸识别重试次数".Localize("PeltaLin.SystemModule"), "人脸识别重试次数")
                .VisibilityBy(faceOpen)
                .TextBox().DefaultResultStringHandler(SystemSettingKey.FaceRetryTimes, "3");
        }
    }
}
