using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    // SettingsChangedEventArgs and FaceCode are declared at the end of 061 Services/HangOrderService.cs,
    // which the Domain can't build (its HangOrderService needs PosTouch's internal
    // OperateHangOrderTempByRequestModel). The payment settings and face-pay interfaces of the Domain
    // and the payment module need the two, so they are built from here, as written there; when
    // HangOrderService.cs is built, this file goes.

    #region 支付配置相关变量
    public class SettingsChangedEventArgs : EventArgs
    {
        public PaymentSettings NewSettings { get; }

        public SettingsChangedEventArgs(PaymentSettings newSettings)
        {
            NewSettings = newSettings;
        }
    }
    #endregion

    #region 面部码

    /// <summary>
    /// 面部码
    /// </summary>
    public class FaceCode
    {
        public string faceCodeText { get; set; }
    }

    #endregion
}
