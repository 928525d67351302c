namespace PosTouch.ViewModels.SystemSettings.SettingItems
{
    /// <summary>
    /// This is separate from SettingType. Shared names such as TextBox have different numeric
    /// values, so map by name.
    /// </summary>
    public enum SettingItemType
    {
        /// <summary>
        /// 开关型设置项
        /// </summary>
        Switch,

        /// <summary>
        /// 文本输入型设置项
        /// </summary>
        TextBox,

        /// <summary>
        /// 下拉型设置项
        /// </summary>
        ComboBox,

        /// <summary>
        /// 按钮型设置项
        /// </summary>
        Button
    }
}
