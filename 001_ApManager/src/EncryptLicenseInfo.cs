namespace ApManager
{
    /// <summary>
    /// Holds each license field as the encrypted string written to, or read from, one registry
    /// value. RegistryLicenseInfo fills it before writing and fills it from the registry before
    /// decrypting.
    /// </summary>
    class EncryptLicenseInfo
    {
        /// <summary>
        /// 暗号化したインストールID
        /// </summary>
        public string EInstallID
        {
            get; set;
        }

        /// <summary>
        /// 暗号化したPCID
        /// </summary>
        public string EPcID
        {
            get; set;
        }

        /// <summary>
        /// 暗号化したライセンスID
        /// </summary>
        public string ELicenseID
        {
            get; set;
        }

        /// <summary>
        /// 暗号化したアプリケーションインストール日
        /// </summary>
        public string EInstallDate
        {
            get; set;
        }

        /// <summary>
        /// 暗号化したライセンス満了日
        /// </summary>
        public string EExpiratonDate
        {
            get; set;
        }

        /// <summary>
        /// ライセンス管理サーバから取得したライセンスID
        /// </summary>
        public string ELongLicenseID
        {
            get; set;
        }
    }
}
