/*
 * Mutable record of one license: install and PC identifiers, short and long license IDs, and
 * install and expiry dates, shared by reference between the license classes.
 */
using System;

namespace ApManager
{
    /// <summary>
    /// ライセンスインスタンス情報
    /// </summary>
    class LicenseInfo 
    { 
        public string InstallID { get; set; }
        public string PcID { get; set; }
        public string LicenseID { get; set; }
        public DateTime InstallDatetime { get; set; }
        public DateTime ExpiratonDatetime { get; set; }
        public string LongLicenseID { get; set; }

        // コンストラクタ
        public LicenseInfo()
        {
        }
     }

}
