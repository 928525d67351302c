namespace PosTouch.ViewModels.SystemSettings
{
    /// <summary>
    /// 设置类型
    /// </summary>
    public enum SettingType
    {
        /// <summary>
        /// 普通文本框
        /// </summary>
        TextBox,

        /// <summary>
        /// 数字文本框
        /// </summary>
        NumberTextBox,

        /// <summary>
        /// 单选框
        /// </summary>
        ComboBox,

        /// <summary>
        /// 开关按钮
        /// </summary>
        CheckBox,

        /// <summary>
        /// 一般按钮
        /// </summary>
        Button,

        /// <summary>
        /// 多选框
        /// </summary>
        MultiCheckBox,

        /// <summary>
        /// 固定选项的多选框
        /// </summary>
        MultiSelect,

        /// <summary>
        /// 文本信息
        /// </summary>
        Text
    }
}
