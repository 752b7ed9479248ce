/*
 * Returns what opening a backup yields: session and subscription IDs, the session timestamp,
 * algorithm IDs, array details, storage type, and the redirect and batch-size settings, next to
 * the inherited result fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Torroto.Cloud.Common;

namespace Torroto.Cloud.Common.Models
{
    public class OpenBackupOutput : BaseOutputWithException
    {
        public string SessionID { get; set; }
        
        public Int64 SessionTimestamp { get; set; }

        public string SubscriptionID { get; set; }

        /// <summary>
        /// Both algorithm IDs are unsigned 16-bit values, while CompressorFactory and
        /// EncryptorFactory take an int.
        /// </summary>
        public UInt16 EncryptionAlgorithmID { get; set; }
        
        public UInt16 CompressionAlgorithmID { get; set; }
        
        public string ArrayID { get; set; }

        public string ArrayKeyHash { get; set; }

        public string StorageType { get; set; }

        public int RedirectPostThreshold { get; set; }

        public List<string> RedirectPostActions { get; set; }

        public int UploadedBlocksBatchSize { get; set; }
    }
}
