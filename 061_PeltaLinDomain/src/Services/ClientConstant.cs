/*
 * Holds shared compile-time constants for the client. These are a default RSA public key in XML
 * key-value form, plus integer limits, sizes, a port number and timing values.
 */
namespace PeltaLin.Domain.Services
{
    public class ClientConstant
    {
        /// <summary>
        /// Because this is a const, its value is copied into every assembly that uses it at compile
        /// time. Changing it means rebuilding those assemblies.
        /// </summary>
        public const string DEFAULT_PUBLIC_KEY = "<RSAKeyValue><Modulus>w4bpWTnP0gHDVDjaq1cXPFsl4Ayxtl+fmvhJMqMgsSM55CKM9GHeNs80tSn9vkaIdkCI9NYxVi36O2EL7+/5N1KeYdGUkmoZFLAqfgSJLYwQM3N1H12pgQKTDYpmWmK2Su1Hz4I90bYXcc9uBawLTFN5v4lLLVwWuc87bWnp4/8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        /// <summary>
        /// A value of -1 acts as a sentinel for "no valid index".
        /// </summary>
        public const int INVALID_INDEX = -1;
        public const int MAX_TRY_ROUND = 200;
        public const int ASYNC_BUFFER_SIZE = 4096;
        public const int DEFAULT_SERVER_PORT = 9606;
        public const int HEART_BEAT_DUE_TIME = 30000;
        public const int HEART_BEAT_PERIOD = 30000;
        public const int MAX_NOTIFY_SECONDS = 180;
        public const int MAX_HEART_BEAT_PERIOD = 120;
        public const int MAX_TRY_WAIT_TIME = 30000;
        public const int MIN_TRY_WAIT_TIME = 1000;
        public const int MAX_FETCH_SUB_TABLE = 3;
        public const int PER_SLEEP_TIME = 500;
        public const int MAX_FAIL_TIME_FOR_NOTIFY = 20;
    }
}
