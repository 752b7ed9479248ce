namespace Torroto.Cloud.Common.Models
{
    #region Local Input Backup Proxy

    /// <summary>
    /// Used for reporting which cloud files failed to verify.
    /// </summary>
    public class VerifyFileInput
    {
        /// <summary>
        /// The fully qualified name of the file.
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// The Cloud ID of the file.
        /// </summary>
        public string CloudID { get; set; }

        /// <summary>
        /// This is the ID for the particular restore file record, this is only set when verifying restores.
        /// </summary>
        public string RestoreFileID { get; set; }

        /// <summary>
        /// The length, for file verification purposes.
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// The last modified time, for file verification purposes.
        /// </summary>
        public long LastModified { get; set; }

        /// <summary>
        /// The hash, for file verification purposes.
        /// </summary>
        public byte[] Hash { get; set; }

        /// <summary>
        /// Should the hash be skipped on this verify. This supports the file level force=1 option
        /// </summary>
        public bool SkipVerify { get; set; }

        /// <summary>
        /// This indicates that verifying this file resulted in an error. The VerifyErrorText 
        /// property is then set. Pevent SuccessCount = False but does not count towards a file failure.
        /// </summary>
        public bool VerifyError { get; set; }

        /// <summary>
        /// This is error text if there was an error.
        /// </summary>
        public string VerifyErrorText { get; set; }

        /// <summary>
        /// This is by the restore VerifyFile now to identify the version in the datamodel, I thought since its here, 
        /// we should also pass it back as a result.
        /// </summary>
        public string VersionID { get; set; }
    }
    #endregion

    #region Input Restore Proxy

    /// <summary>
    /// This is similar to VerifyFileListOutput on restores, but for backups
    /// </summary>
    public class VerifyFileOutput : BaseOutput
    {
        /// <summary>
        /// The match flags are set by the verifier. VerifySuccess below reads only the hash, name
        /// and length flags.
        /// </summary>
        public string CloudID { get; set; }
        public string File { get; set; }
        /// <summary>
        /// HashMatches is part of VerifySuccess, so a skipped hash check has to leave it true or
        /// the file reports as failed.
        /// </summary>
        public bool HashMatches { get; set; }
        public bool NameMatches { get; set; }
        public bool LengthMatches { get; set; }
        /// <summary>
        /// LastModifiedMatches is reported but never feeds VerifySuccess, so a timestamp difference
        /// alone does not fail a file.
        /// </summary>
        public bool LastModifiedMatches { get; set; }

        /// <summary>
        /// Indicates that everything matches but the name (if the name is case sensitive) and was not forced.
        /// </summary>
        public bool VerifySuccess { get { return this.HashMatches && this.NameMatches && this.LengthMatches; } }
    }
    #endregion

}
