/*
 * Carries one settable string, keydata, with no logic or validation.
 */
namespace PeltaLin.Domain.Objects
{
    public class HostRegisterResponseModel
    {
        public string keydata { get; set; }

    }
}
