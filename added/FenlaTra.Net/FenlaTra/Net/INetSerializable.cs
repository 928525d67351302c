using System.IO;

namespace FenlaTra.Net
{
    /// <summary>
    /// A message body that writes itself to a CacheStream and reads itself back from a stream.
    /// </summary>
    public interface INetSerializable
    {
        void Deserialize(Stream stream);

        void Serialize(CacheStream stream);
    }
}
