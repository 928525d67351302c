/*
 * Wraps an H5Message as a web pack, handing it to the H5PageWebPack base and keeping it readable
 * through H5Message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.Domain.Objects
{
    public class H5MesssageWindowWebPack : H5PageWebPack
    {
        public H5MesssageWindowWebPack(H5Message h5Message) : base(h5Message)
        {
            this.H5Message = h5Message;
        }

        public H5Message H5Message { get; private set; }
    }
}
