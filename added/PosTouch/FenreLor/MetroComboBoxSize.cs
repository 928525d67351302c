namespace FenreLor
{
    /// <summary>
    /// The text size of a MetroComboBox (its designers set Tall).
    /// </summary>
    public enum MetroComboBoxSize
    {
        Small,
        Medium,
        Tall
    }
}
