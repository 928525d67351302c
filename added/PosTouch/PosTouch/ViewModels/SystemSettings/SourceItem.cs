namespace PosTouch.ViewModels.SystemSettings
{
    /// <summary>
    /// One choice of a setting's drop-down list: the text shown and the value stored
    /// (TableMainBackgroundModeSettingHelper, ProductOrderProductionDepartmentHelper, AppointmentSettingDisplayItem).
    /// </summary>
    public class SourceItem
    {
        public SourceItem()
        {
        }

        public SourceItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
