/*
 * Keeps a process-wide guard status and lets callers prove it was set recently through SetStatus.
 * SetStatus writes the status name, a random token, UTC ticks and an HMAC-SHA256 signature into
 * both AppDomain data and process environment variables. It signs with a key made once per
 * process. Readers look in AppDomain data first and then in the environment. GetStatus and
 * WaitReady trust the status text alone. ValidateAttestedStatus rechecks all four values, the
 * 300-second age limit and the signature before it accepts a status.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace PeltaLin.Client.Extend
{
    /// <summary>
    /// 最小网关状态枚举。
    /// NotReady：尚未就绪；Ready：自检通过；
    /// Compromised：已判定侵入态；Blocked：已拦截。
    /// </summary>
    public enum GuardRuntimeStatus
    {
        /// <summary>
        /// Statuses are stored as their name text from ToString and parsed back case-insensitively.
        /// </summary>
        NotReady = 0,
        Ready = 1,
        Compromised = 2,
        Blocked = 3
    }

    internal static class SecurityGateRuntime
    {
        // 进程内状态映射键。
        internal const string StatusDataKey = "PELTALIN_SEC_GUARD_STATUS";
        // 最近一次安全事件映射键。
        internal const string LastEventDataKey = "PELTALIN_SEC_GUARD_EVENT";

        // 用于归因状态来源的本进程 Guard 守护令牌。
        internal const string TokenDataKey = "PELTALIN_SEC_GUARD_TOKEN";
        // 基于会话密钥对状态载荷生成的 HMAC 签名。
        internal const string SignatureDataKey = "PELTALIN_SEC_GUARD_SIG";
        // 签名时间戳，用于防止旧签名重放。
        internal const string IssuedTicksDataKey = "PELTALIN_SEC_GUARD_TS";

        // 证明消息有效期（秒）。
        private const int AttestationMaxAgeSeconds = 300;

        /// <summary>
        /// Serializes SetStatus calls so their four writes do not interleave; readers never take
        /// this lock.
        /// </summary>
        private static readonly object SyncRoot = new object();

        // 本进程最近一次读取到的状态。
        private static GuardRuntimeStatus _cachedStatus = GuardRuntimeStatus.NotReady;

        // 每个进程独立的会话密钥，随进程生命周期变化。
        private static readonly byte[] SessionSigningKey = CreateSessionSigningKey();

        /// <summary>
        /// Each call makes a new token and timestamp, so setting the same status twice still yields
        /// a different signature. Status is written first and the signature last, so a reader in
        /// between can pair the new status with the old signature and fail validation.
        /// </summary>
        internal static void SetStatus(GuardRuntimeStatus status)
        {
            lock (SyncRoot)
            {
                _cachedStatus = status;

                var statusText = status.ToString();
                var token = Guid.NewGuid().ToString("N");
                var issuedTicks = DateTime.UtcNow.Ticks;
                var signature = BuildSignature(statusText, token, issuedTicks);

                WriteGuardData(StatusDataKey, statusText);
                WriteGuardData(TokenDataKey, token);
                WriteGuardData(IssuedTicksDataKey, issuedTicks.ToString(CultureInfo.InvariantCulture));
                WriteGuardData(SignatureDataKey, signature);
            }
        }

        /// <summary>
        /// Only the status text is checked here, with no signature. A successful parse refreshes
        /// the cache; otherwise the last cached value is returned, which is NotReady before any
        /// read or set.
        /// </summary>
        internal static GuardRuntimeStatus GetStatus()
        {
            string text;
            GuardRuntimeStatus status;
            if (TryReadGuardData(StatusDataKey, out text)
                && Enum.TryParse(text, true, out status))
            {
                _cachedStatus = status;
                return status;
            }
            return _cachedStatus;
        }

        internal static string GetStatusText()
        {
            return GetStatus().ToString();
        }

        /// <summary>
        /// Stores the event object only in AppDomain data, not in the environment. A null event
        /// leaves the previous one in place.
        /// </summary>
        internal static void PublishEvent(SecurityEvent securityEvent)
        {
            if (securityEvent == null)
            {
                return;
            }

            // 在当前进程内发布事件，便于前台弹窗为最新拦截提供提示。
            AppDomain.CurrentDomain.SetData(LastEventDataKey, securityEvent);
        }

        /// <summary>
        /// Polls every 50 ms using the unattested status. With timeoutMs=100, it checks at elapsed
        /// 0, 50 and 100, breaks at 100, then checks once more. A negative timeout becomes 0,
        /// giving one check and no sleep. Blocked or Compromised returns false at once.
        /// </summary>
        internal static bool WaitReady(int timeoutMs)
        {
            if (timeoutMs < 0)
            {
                timeoutMs = 0;
            }

            for (int elapsed = 0; elapsed <= timeoutMs; elapsed += 50)
            {
                var status = GetStatus();
                if (status == GuardRuntimeStatus.Ready)
                {
                    return true;
                }
                if (status == GuardRuntimeStatus.Blocked || status == GuardRuntimeStatus.Compromised)
                {
                    return false;
                }

                if (elapsed >= timeoutMs)
                {
                    break;
                }
                Thread.Sleep(50);
            }

            return GetStatus() == GuardRuntimeStatus.Ready;
        }

        internal static bool IsReadyAttested(out string reason)
        {
            return ValidateAttestedStatus(GuardRuntimeStatus.Ready, out reason);
        }

        /// <summary>
        /// Checks run in a fixed order, and reason names the first step that fails. On success
        /// reason stays null.
        /// </summary>
        internal static bool ValidateAttestedStatus(GuardRuntimeStatus expectedStatus, out string reason)
        {
            reason = null;

            string statusText;
            if (!TryReadGuardData(StatusDataKey, out statusText))
            {
                reason = "status_missing";
                return false;
            }
            GuardRuntimeStatus currentStatus;
            if (!Enum.TryParse(statusText, true, out currentStatus))
            {
                reason = "status_invalid:" + statusText;
                return false;
            }
            if (currentStatus != expectedStatus)
            {
                reason = "status_not_expected:" + currentStatus.ToString();
                return false;
            }

            string token;
            if (!TryReadGuardData(TokenDataKey, out token) || string.IsNullOrEmpty(token))
            {
                reason = "token_missing";
                return false;
            }

            string signature;
            if (!TryReadGuardData(SignatureDataKey, out signature) || string.IsNullOrEmpty(signature))
            {
                reason = "signature_missing";
                return false;
            }

            string ticksText;
            if (!TryReadGuardData(IssuedTicksDataKey, out ticksText))
            {
                reason = "issued_ticks_missing";
                return false;
            }
            long issuedTicks;
            if (!long.TryParse(ticksText, NumberStyles.Integer, CultureInfo.InvariantCulture, out issuedTicks))
            {
                reason = "issued_ticks_invalid";
                return false;
            }

            DateTime issuedAt;
            try
            {
                // Ticks below zero or above DateTime.MaxValue make the constructor throw, which is
                // reported here instead of escaping.
                issuedAt = new DateTime(issuedTicks, DateTimeKind.Utc);
            }
            catch
            {
                reason = "issued_ticks_out_of_range";
                return false;
            }

            var age = DateTime.UtcNow - issuedAt;
            // Future-dated stamps are rejected as well. Example: a stamp issued 301 seconds ago
            // fails, while one exactly 300 seconds old passes.
            if (age < TimeSpan.Zero || age > TimeSpan.FromSeconds(AttestationMaxAgeSeconds))
            {
                reason = "attestation_expired";
                return false;
            }

            // The signature is rebuilt from the raw text as read. Text like "ready" still parses
            // as Ready, but it signs differently from the "Ready" that SetStatus wrote, so it
            // mismatches.
            var expectedSignature = BuildSignature(statusText, token, issuedTicks);
            if (!FixedTimeEquals(expectedSignature, signature))
            {
                reason = "signature_mismatch";
                return false;
            }

            return true;
        }

        /// <summary>
        /// The same value goes to both channels, so either one alone can satisfy TryReadGuardData.
        /// </summary>
        private static void WriteGuardData(string key, string value)
        {
            // 进程内通道优先；同时写入进程级环境变量作为兜底。
            AppDomain.CurrentDomain.SetData(key, value);
            Environment.SetEnvironmentVariable(key, value, EnvironmentVariableTarget.Process);
        }

        /// <summary>
        /// A non-empty AppDomain value wins. An empty or missing one falls back to the process
        /// environment variable, and an empty result there counts as missing.
        /// </summary>
        private static bool TryReadGuardData(string key, out string value)
        {
            value = null;

            var appDomainValue = AppDomain.CurrentDomain.GetData(key);
            if (appDomainValue != null)
            {
                var text = appDomainValue.ToString();
                if (!string.IsNullOrEmpty(text))
                {
                    value = text;
                    return true;
                }
            }

            var processValue = Environment.GetEnvironmentVariable(key, EnvironmentVariableTarget.Process);
            if (string.IsNullOrEmpty(processValue))
            {
                return false;
            }

            value = processValue;
            return true;
        }

        /// <summary>
        /// The random seed keys an HMAC-SHA256 over the app domain name, machine, user and process
        /// id. All 32 hash bytes become the key, and the seed is then dropped. Because the seed is
        /// random, a signature made in another process does not match this key.
        /// </summary>
        private static byte[] CreateSessionSigningKey()
        {
            // 先生成随机 32 字节。
            var seed = new byte[32];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(seed);
            }

            // 再绑定进程运行环境，避免跨进程简单拷贝状态。
            var context = Encoding.UTF8.GetBytes(
                AppDomain.CurrentDomain.FriendlyName + "|"
                + Environment.MachineName + "|"
                + Environment.UserName + "|"
                + Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture));

            var key = new byte[32];
            using (var hmac = new HMACSHA256(seed))
            {
                Buffer.BlockCopy(hmac.ComputeHash(context), 0, key, 0, key.Length);
            }

            return key;
        }

        private static string BuildSignature(string statusText, string token, long issuedTicks)
        {
            // For example, the text "Ready|<32 hex chars>|<ticks>" yields a 32-byte hash, which
            // becomes 44 Base64 characters.
            var message = statusText + "|" + token + "|" + issuedTicks.ToString(CultureInfo.InvariantCulture);
            var messageBytes = Encoding.UTF8.GetBytes(message);

            using (var hmac = new HMACSHA256(SessionSigningKey))
            {
                return Convert.ToBase64String(hmac.ComputeHash(messageBytes));
            }
        }

        private static bool FixedTimeEquals(string left, string right)
        {
            if (string.IsNullOrEmpty(left) || string.IsNullOrEmpty(right))
            {
                return false;
            }

            // 按字节异或累积比较，避免提前退出。
            var leftBytes = Encoding.UTF8.GetBytes(left);
            var rightBytes = Encoding.UTF8.GetBytes(right);
            // Length differences return early; only equal-length inputs go through the full XOR
            // loop.
            if (leftBytes.Length != rightBytes.Length)
            {
                return false;
            }

            int diff = 0;
            for (int i = 0; i < leftBytes.Length; i++)
            {
                diff |= leftBytes[i] ^ rightBytes[i];
            }

            return diff == 0;
        }
    }
}
