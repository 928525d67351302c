/*
 * Carries changed brand settings to listeners; the argument takes the settings in its constructor
 * and exposes them read-only through a private setter.
 */
using PeltaLin.Domain.Objects.Payments;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 当品牌配置被修改时发布该事件
    /// </summary>
    /// <remarks>
    /// 插件或集成模块可能需要特殊对待不同的品牌。当该事件发布时意味着需要重新读取特别标识的品牌并做定制处理
    /// </remarks>
    public class BrandSettingsChangedEvent : BaseEvent<BrandSettingsChangedEventArgs>
    {
    }

    public class BrandSettingsChangedEventArgs
    {
        public BrandSettings BrandSettings { get; private set; }

        public BrandSettingsChangedEventArgs(BrandSettings BrandSettings)
        {
            this.BrandSettings = BrandSettings;
        }
    }
}
