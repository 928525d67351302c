/*
 * Saves and loads PaymentSettings, validates them with a reason in errorMessage, and raises
 * SettingsChanged for subscribers.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IPaymentSettingsService
    {
        event EventHandler<SettingsChangedEventArgs> SettingsChanged;
        bool SaveSettings(PaymentSettings settings);
        PaymentSettings GetSettings();
        bool IsSettingsValid(PaymentSettings settings, out string errorMessage);
    }
}
