namespace FenlaTra.Net
{
    /// <summary>
    /// Picks the body object to read for a received header; null lets the body be read as a plain
    /// object.
    /// </summary>
    public interface INetBodyCreator
    {
        INetSerializable CreateReader(NetHeader header);
    }
}
