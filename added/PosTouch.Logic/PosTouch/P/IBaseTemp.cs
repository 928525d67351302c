namespace PosTouch.P
{
    /// <summary>
    /// Marks a print template object (BaseTemp and its kinds): a print source that already is a
    /// template is printed as it is, any other source is first turned into one by its builder.
    /// </summary>
    public interface IBaseTemp
    {
    }
}
