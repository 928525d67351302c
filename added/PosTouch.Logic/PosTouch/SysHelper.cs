namespace PosTouch
{
    /// <summary>
    /// The till's system helper: the program folder, temp folder and version of SysHelperBase.
    /// </summary>
    public class SysHelper : SysHelperBase
    {
    }
}
