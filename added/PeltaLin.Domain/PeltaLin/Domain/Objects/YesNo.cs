namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A yes/no flag as the AI product mapping service stores it in its int columns and settings
    /// (AIProductMapping.formAPI = 1 for a mapping from the API, AI study logs handled or not).
    /// </summary>
    public enum YesNo
    {
        NO = 0,
        YES = 1
    }
}
