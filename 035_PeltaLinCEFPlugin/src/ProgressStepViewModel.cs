/*
 * Holds the bindable state of a multi-step progress display: a maximum, a current value and a
 * message, each raising change notification through Bindable when set. Progress arrives as
 * ProgressStep objects, which ShowProgressStep copies into the two numeric properties.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CEFPlugin
{
    /// <summary>
    /// 多步骤进度界面的ViewModel
    /// </summary>
    public class ProgressStepViewModel : Bindable
    {
        private int progressMaxValue = 100;
        /// <summary>
        /// 进度最大值
        /// </summary>
        public int ProgressMaxValue
        {
            get { return progressMaxValue; }
            set
            {
                // The name string passed here must match the property name, or bound views will
                // not refresh.
                RaiseNotifyPropertyChanged<int>(ref progressMaxValue, value, "ProgressMaxValue");
            }
        }

        private int progressValue = 1;
        /// <summary>
        /// 进度当前值
        /// </summary>
        public int ProgressValue
        {
            get { return progressValue; }
            set
            {
                RaiseNotifyPropertyChanged<int>(ref progressValue, value, "ProgressValue");
            }
        }

        private string message = LocalizeExtensions.Localize("正在下载必要组件...", "Full", false, null);
        /// <summary>
        /// 进度文本说明
        /// </summary>
        public string Message
        {
            get { return message; }
            set
            {
                RaiseNotifyPropertyChanged<string>(ref message, value, "Message");
            }
        }

        public void ShowProgressStep(ProgressStep progressStep)
        {
            // Maximum is assigned before Value, so a step of Maximum 200 and Value 150 never
            // leaves Value above the previous maximum of 100.
            ProgressMaxValue = progressStep.Maximum;
            ProgressValue = progressStep.Value;
        }
    }
}
