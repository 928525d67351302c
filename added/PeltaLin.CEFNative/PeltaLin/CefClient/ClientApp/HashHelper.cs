using System;

namespace PeltaLin.CefClient.ClientApp
{
    /// <summary>
    /// Checks a file against its expected SHA-1, given as hex text in any case.
    /// </summary>
    public class HashHelper
    {
        public bool VerifyFile(string path, string expectedHash)
        {
            var hash = PeltaLin.Infrastructure.Security.HashHelper.GetFileHash(path);
            return string.Equals(hash, expectedHash, StringComparison.OrdinalIgnoreCase);
        }
    }
}
