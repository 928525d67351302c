/*
 * Contract for loading, validating and saving payment-screen settings, with an event raised when
 * settings are saved.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{

    public interface IPaymentViewSettingsService
    {
        /// <summary>
        /// 设置变更事件
        /// </summary>
        event System.EventHandler<SettingsChangedEventArgs> SettingsChanged;

        /// <summary>
        /// 保存设置到持久化存储
        /// </summary>
        bool SaveSettings(PaymentViewSettings settings);

        /// <summary>
        /// 从持久化存储读取设置
        /// </summary>
        PaymentViewSettings ReadSettings();

        /// <summary>
        /// Returns false and puts a message in errorMessage when settings fail validation.
        /// </summary>
        bool IsSettingsValid(PaymentViewSettings settings, out string errorMessage);
    }

}
