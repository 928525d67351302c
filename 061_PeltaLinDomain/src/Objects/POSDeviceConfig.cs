/*
 * Holds a third-party device's settings and derives values from them: the device type and pay mode
 * are the first and last parts of clientType split on '#', and the pay config is deserialized from
 * the payConfig JSON text. Conversion failures are logged and turned into null instead of being
 * thrown.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Linq;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

/// <summary>
/// 第三方设备的数据对象
/// </summary>
public class POSDeviceConfig
{

    public long userId
    {
        get; set;
    }

    public string deviceId
    {
        get; set;
    }

    public string nameEn
    {
        get; set;
    }

    public string clientShowName
    {
        get; set;
    }

    public string payMethod
    {
        get; set;
    }

    public int payMethodCode
    {
        get; set;
    }

    public int enable
    {
        get; set;
    }

    public string payConfig
    {
        get; set;
    }

    /// <summary>
    /// 客户端类型 第一个表示设备类型 第二个表示收款方式  device#payMode
    /// </summary>
    public string clientType
    {
        get; set;
    }


    /// <summary>
    /// 获取设备类型
    /// </summary>
    /// <returns></returns>
    public string GetDeviceType()
    {
        // For example " pos#scan " trims to "pos#scan" and yields "pos"; text with no '#' returns
        // the whole trimmed text, and whitespace-only text gives an empty string.
        if (!string.IsNullOrEmpty(this.clientType))
        {
            return this.clientType?.Trim()?.Split('#')?.FirstOrDefault() ?? string.Empty;
        }
        else
        {
            return string.Empty;
        }

    }

    /// <summary>
    /// 获取收款方式
    /// </summary>
    /// <returns></returns>
    public string GetPayMode()
    {
        // Takes the last part, so "a#b#c" gives "c", and text without '#' gives the same result as
        // GetDeviceType.
        if (!string.IsNullOrEmpty(this.clientType))
        {
            return this.clientType?.Trim()?.Split('#')?.LastOrDefault() ?? string.Empty;
        }
        else
        {
            return string.Empty;
        }

    }

    /// <summary>
    /// 获取支付参数信息
    /// </summary>
    /// <returns></returns>
    public PayConfig GetPayConfig()
    {
        try
        {
            // An empty payConfig returns null without logging; only a failed conversion is logged.
            if (!string.IsNullOrEmpty(this.payConfig))
            {
                return this.payConfig.ToObject<PayConfig>();
            }
        }
        catch (Exception exception)
        {
            LoggerFactory.GetLogger().Error("获取payConfig失败！", exception);
            return null;
        }

        return null;
    }

    public class PayConfig
    {
        public string currency
        {
            get; set;
        }
    }

}
