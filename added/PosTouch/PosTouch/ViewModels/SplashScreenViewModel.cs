using System;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The start splash (PeltalinSplashScreen): ApplictionStartCheckCommand runs the till's start check
    /// (ISystemServices.ApplictionStartCheck) away from the screen's thread, Message follows the check's steps,
    /// and Checked runs when the check is over (passed or not: Passed, NeedFirstLogin and Updating tell how).
    /// </summary>
    public class SplashScreenViewModel : BaseWinFormViewModel<SplashScreenViewModel>
    {
        private string message;

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                NotifyPropertyChanged(o => o.Message);
            }
        }

        /// <summary>Runs once the start check is over.</summary>
        public Action Checked { get; set; }

        public bool Passed { get; private set; }

        public bool NeedFirstLogin { get; private set; }

        public bool Updating { get; private set; }

        public IViewCommand ApplictionStartCheckCommand
        {
            get
            {
                return new ActionCommand(o => Task.Factory.StartNew(RunStartCheck));
            }
        }

        /// <summary>
        /// The start check itself; a failure of the check is logged and ends it as not passed.
        /// </summary>
        internal void RunStartCheck()
        {
            try
            {
                bool needFirstLogin, updating;
                Passed = ObjectsContainer.GetObject<ISystemServices>().ApplictionStartCheck(step =>
                {
                    if (step != null && !string.IsNullOrEmpty(step.Message))
                    {
                        Message = step.Message;
                    }
                }, out needFirstLogin, out updating);
                NeedFirstLogin = needFirstLogin;
                Updating = updating;
            }
            catch (Exception ex)
            {
                Passed = false;
                LoggerFactory.GetLogger().ErrorAsync("启动检查失败：" + ex);
            }
            Checked?.Invoke();
        }
    }
}
