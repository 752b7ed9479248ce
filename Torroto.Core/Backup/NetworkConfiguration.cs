using System;
using System.Collections.Generic;

namespace Torroto.Core.Backup
{
    /// <summary>
    /// Address and tunnel settings for reaching a Torroto server.
    /// </summary>
    [Serializable]
    public class NetworkConfiguration
    {
        public string Address { get; set; }

        public int Port { get; set; }

        public bool Compress { get; set; }

        public EncryptionTypeEnum EncryptionType { get; set; }

        public int EncryptKeySize { get; set; }

        /// <summary>
        /// A server array's traffic is encrypted with the certificate named by CertificateName.
        /// </summary>
        public bool EncryptTraffic { get; set; }

        public string CertificateName { get; set; }

        public string EncryptPassword { get; set; }

        /// <summary>
        /// 0 means no limit.
        /// </summary>
        public int BandWidthLimit { get; set; }

        public NetworkConfiguration()
        {
            EncryptKeySize = 256;
        }

        /// <summary>
        /// The first entry is the one without encryption.
        /// </summary>
        public static Dictionary<EncryptionTypeEnum, string> GetEncryptionOptions()
        {
            return new Dictionary<EncryptionTypeEnum, string>
            {
                { EncryptionTypeEnum.NotSpecified, "None" },
                { EncryptionTypeEnum.AES, "AES" },
                { EncryptionTypeEnum.SSLAES, "SSL and AES" }
            };
        }

        /// <summary>
        /// AES key sizes in bits.
        /// </summary>
        public static Dictionary<int, int> GetKeySizeOptions()
        {
            return new Dictionary<int, int> { { 128, 128 }, { 192, 192 }, { 256, 256 } };
        }
    }
}
