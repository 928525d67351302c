/*
 * Carries a third-party payment device's configuration: device id, names, pay method and its code,
 * an enable flag, raw pay config text and a device#payMode client type, with no parsing of its
 * own.
 */
namespace PeltaLin.Domain.Objects;


/// <summary>
/// 第三方收款设备
/// </summary>
public class NewThirdPartyDrivePayConfig
{

    public long UserId
    {
        get; set;
    }

    public string DeviceId
    {
        get; set;
    }

    public string NameEN
    {
        get; set;
    }

    public string ClientShowName
    {
        get; set;
    }

    public string Paymethod
    {
        get; set;
    }

    public int PaymethodCode
    {
        get; set;
    }

    public int Enable
    {
        get; set;
    }

    public string PayConfig
    {
        get; set;
    }

    /// <summary>
    /// 客户端类型 第一个表示设备类型 第二个表示收款方式  device#payMode
    /// </summary>
    public string ClientType
    {
        get; set;
    }
}
