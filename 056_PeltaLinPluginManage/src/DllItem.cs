/*
 * Loads a plugin assembly only if the certificate embedded in its file passes a key check. Load
 * calls EnableLoad, which reads the certificate with GetCertificateFromDll, hashes its public key
 * in GetCertificateThumbPrint and looks the hash up in the allow-list. Only on a match is the file
 * loaded and its AssemblyName recorded.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PeltaLin.PluginManage
{
    public partial class DllItem
    {
        public AssemblyName AssemblyName { get; internal set; }
        public Assembly Assembly { get; internal set; }

        /// <summary>
        /// Allow-list of accepted public-key hashes; an entry here admits assemblies whose
        /// certificate carries that key.
        /// </summary>
        private static readonly string[] peltalinThumbprints = new string[]
        {
            "977802DC474A2F065416793520983112A35FD7F2"
        };

        private bool EnableLoad(string dllFileName)
        {
            if (string.IsNullOrEmpty(dllFileName))
            {
                return false;
            }
            if (!File.Exists(dllFileName))
            {
                return false;
            }
            // A missing or unreadable certificate, or one not signed with SHA-256 and RSA, comes
            // back null, so the file is refused.
            X509Certificate2 certificateFromDll = GetCertificateFromDll(dllFileName);
            if (certificateFromDll == null)
            {
                return false;
            }
            string certificateThumbPrint = GetCertificateThumbPrint(certificateFromDll);
            return IsPeltaLinThumbPrint(certificateThumbPrint);
        }

        public virtual bool Load(string dllFileName)
        {
            if (!EnableLoad(dllFileName)) return false;
            // Assembly.LoadFile requires an absolute path, and its load errors are thrown to the
            // caller rather than returned as false.
            Assembly = Assembly.LoadFile(dllFileName);
            if (Assembly != null)
            {
                AssemblyName = Assembly.GetName();
                return true;
            }
            return false;
        }

        private bool IsPeltaLinThumbPrint(string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
            {
                return false;
            }
            // Contains compares ordinally, so the hex text must match an entry exactly, including
            // letter case.
            return peltalinThumbprints.Contains(thumbprint);
        }

        private string GetCertificateThumbPrint(X509Certificate2 certificate)
        {
            if (certificate == null) return null;
            // Only the public key bytes are hashed, so a certificate reissued on the same key
            // still matches.
            byte[] bytes = certificate.GetPublicKey();
            using (SHA1 sHA = SHA1.Create())
            {
                byte[] value = sHA.ComputeHash(bytes);
                return BinaryConverter.ToHexString(value, true);
            }
        }

        private X509Certificate2 GetCertificateFromDll(string filePath)
        {
            X509Certificate2 result = null;
            try
            {
                X509Certificate2Collection x509Certificate2Collection = new X509Certificate2Collection();
                x509Certificate2Collection.Import(filePath);
                foreach (X509Certificate2 x509Certificate in x509Certificate2Collection)
                {
                    // This OID is sha256WithRSAEncryption; the first certificate signed that way
                    // is taken and later ones are ignored.
                    if (x509Certificate.SignatureAlgorithm.Value.Equals("1.2.840.113549.1.1.11", StringComparison.OrdinalIgnoreCase))
                    {
                        result = x509Certificate;
                        break;
                    }
                }
            }
            catch (Exception arg)
            {
                // An Import failure is logged at Info level and yields null, so EnableLoad refuses
                // the file instead of throwing.
                LoggerFactory.GetLogger().Info("获取代码签名证书失败！", arg);
                return result;
            }
            return result;
        }
    }
}
