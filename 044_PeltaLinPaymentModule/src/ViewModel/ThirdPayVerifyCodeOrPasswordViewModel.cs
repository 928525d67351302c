/*
 * Handles the check step for a third-party payment verification code or password. ActionName names
 * the input in the prompt shown when nothing was entered.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.ViewModel
{
    public class ThirdPayVerifyCodeOrPasswordViewModel : CheckPasswordViewModel
    {

        public ThirdPayVerifyCodeOrPasswordViewModel(string name)
        {
            ActionName = name;
        }

        /// <summary>
        /// Blocks re-entry into CheckPasswordHandler and is cleared on every exit path.
        /// </summary>
        private bool _isChecking;
        protected override void CheckPasswordHandler()
        {
            if (_isChecking)
            {
                return;
            }

            IsCorrect = false;
            ErrorInfo = string.Empty;
            _isChecking = true;

            if (!AllowCheckPassword)
            {
                _isChecking = false;
                return;
            }

            // Only emptiness is tested here. Any non-empty input sets IsCorrect and decrements
            // _tryTimes.
            if (string.IsNullOrEmpty(InputPassword))
            {
                ErrorInfo = string.Format("请输入{0}！".Localize(), ActionName);
            }
            else
            {
                _tryTimes--;
                IsCorrect = true;
            }
            _isChecking = false;
        }
    }
}
