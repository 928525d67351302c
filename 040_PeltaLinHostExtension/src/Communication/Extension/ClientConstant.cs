/*
 * Holds fixed values for the extension's client connections: a default public key in XML form, a
 * sentinel index, the TCP buffer size and default port, and heartbeat, retry and response timing
 * limits.
 */
using System;

namespace PeltaLin.HostExtension.Communication.Extension
{
    public class ClientConstant
    {
        public const String DEFAULT_PUBLIC_KEY = "<RSAKeyValue><Modulus>polzGWQilJDY48u9TsPQl7Nc4RwbL5e2XBSeH1pyjh1m6EKwl5psOVErb7fIcs7hMKfDnSZ7d2tOQWAZBYw+s/LpAb1JbnNWIha6fwF3GVVxB+iZTkvsiGGBugKHjzNvFVTLSY8fQUJlk+LCygcwKxoiGMpJrb03sxlfZ9ZJmeU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public const int INVALID_INDEX = -1;
        public const int MAX_TRY_ROUND = 200;       // 重连时，最大尝试次数，暂时无用
        public const int ASYNC_BUFFER_SIZE = 4096; // tcp package buffer size.
        public const int DEFAULT_SERVER_PORT = 9316;
        /// <summary>
        /// Both heartbeat values are milliseconds (30 * 1000 = 30000), so the first beat and every
        /// later one fall 30 seconds apart.
        /// </summary>
        public const int HEART_BEAT_DUE_TIME = 30 * 1000;
        public const int HEART_BEAT_PERIOD = 30 * 1000;
        public const int MAX_NOTIFY_SECONDS = 180;
        public const int MAX_HEART_BEAT_PERIOD = 120;
        /// <summary>
        /// These retry bounds are milliseconds as well, from 1 * 1000 = 1000 up to 30 * 1000 =
        /// 30000.
        /// </summary>
        public const int MAX_TRY_WAIT_TIME = 30 * 1000;
        public const int MIN_TRY_WAIT_TIME = 1 * 1000;
        public const int MAX_SEND_RESP_TIMEOUT = 180; // second.
    }
}
