/*
 * Keeps one LicenseInfo in memory and mirrors it, encrypted, into ten string values named value1
 * to value10 under a Connect subkey of HKEY_LOCAL_MACHINE. Six slots hold encrypted fields and
 * four hold filler from CreateDummyData. GetLicenseInfo reads the install ID from a separate
 * UserInfo key, loads and decrypts the slots through GetConnectInfo, and requires both IDs to
 * match. SetInitLicenseInfo, CreateLicenseID and SetLicenseID change only the in-memory copy, and
 * SetInfo2Registory writes all of it back. Results are int codes: 1 for success, 0 or a negative
 * for absence or failure.
 */
using System;
using Microsoft.Win32;

namespace ApManager
{
    /// <summary>
    /// レジストリに登録されたライセンス情報クラス
    /// </summary>
    class RegistryLicenseInfo
    {
        /// <summary>
        /// BravaToのレジストリソフトウェアキー名（32bitOS用）
        /// </summary>
        protected const string RegiSnKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\MivaDex\Collector\UserInfo";

        /// <summary>
        /// BravaToのレジストリソフトウェアキー名（64bitOS用）
        /// </summary>
        protected const string RegiSnKey64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\MivaDex\Collector\UserInfo";

        /// <summary>
        /// BravaTo用のレジストリ値名
        /// </summary>
        protected const string RegiSnValue = "InstallID";

        /// <summary>
        /// BravaToコネクト付属情報のレジストリのサブキー
        /// </summary>
        protected const string RegiConnectSubKey = @"SOFTWARE\MivaDex\Common\Connect";

        /// <summary>
        /// ダミー固定データ１
        /// </summary>
        private const int RegiDumy1 = 0;

        /// <summary>
        /// PCIDデータ
        /// </summary>
        private const int RegiPcID = 1;

        /// <summary>
        /// インストールIDデータ
        /// </summary>
        private const int RegiInstID = 2;

        /// <summary>
        /// インストール日付データ
        /// </summary>
        private const int RegiInstDate = 3;

        /// <summary>
        /// 満了日付データ
        /// </summary>
        private const int RegiExpDate = 4;

        /// <summary>
        /// ライセンスIDデータ
        /// </summary>
        private const int RegiLicID = 5;

        /// <summary>
        /// ライセンス管理サーバから発行されたIDデータ
        /// </summary>
        private const int RegiLnLicId = 6;

        /// <summary>
        /// ダミー固定データ8
        /// </summary>
        private const int RegiDumy8 = 7;

        /// <summary>
        /// ダミー固定データ9
        /// </summary>
        private const int RegiDumy9 = 8;

        /// <summary>
        /// ダミー固定データ10
        /// </summary>
        private const int RegiDumy10 = 9;

        /// <summary>
        /// データ（値名）数
        /// </summary>
        private const int RegiDataSize = 10;

        /// <summary>
        /// 値名定数
        /// </summary>
        private const string RegiName = "value{0}";

        /// <summary>
        /// 暗号クラス
        /// </summary>
        private LicCryptography Cryptog;

        /// <summary>
        /// ライセンス情報
        /// </summary>
        private LicenseInfo License = new LicenseInfo();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegistryLicenseInfo()
        {
            Cryptog = new LicCryptography();
            // Encryption type 0 is selected here, before any other method can use Cryptog.
            Cryptog.SetEncryptionType(0);
        }

        /// <summary>
        /// Returns 1 when cached, or when loaded with matching IDs. -2 means no install ID, 0 means
        /// the Connect key is absent, -4 means it could not be opened, -5 means bad slot data and
        /// -6 means the IDs differ.
        /// </summary>
        public int GetLicenseInfo(out LicenseInfo LicenseInf)
        {
            LicenseInf = License;
            // Once InstallID is non-empty, no registry read happens, so later calls return 1 from
            // memory.
            if (License.InstallID != "" && License.InstallID != null)
            {
                // 既に持っている
                return 1;
            }

            // レジストリからライセンス情報を取得
            // インストールＩＤ取得確認 
            if (GetInstallID(out string instid) == 0)
            {
                // -2 when neither UserInfo location yields a non-empty InstallID.
                return -2;
            }

            // ライセンス情報取得
            int getret = GetConnectInfo();
            if (getret <= 0)
            {
                // On 0 the install ID is kept so a caller can initialise and then write the slots.
                // On -4 or -5 the held record is left as it was.
                if (getret == 0)
                {
                    // 未登録
                    License.InstallID = instid;
                }

                // 取得失敗
                return getret;
            }

            //レジストリライセンス情報がIDと異なる場合
            if (instid != License.InstallID)
            {
                return -6;
            }

            // GetConnectInfo replaced the held record with the decrypted one, so the out parameter
            // is pointed at that new record instead of the one captured at the start.
            LicenseInf = License;
            return 1;
        }

        /// <summary>
        /// インストールＩＤ取得
        /// </summary>
        /// <returns>-2:インストールＩＤ取得失敗(アクセス権限等)</returns>
        public int UpdateInstallID()
        {
            // InstallID 取得
            if (GetInstallID(out string instid) == 0)
            {
                // Same -2 code as GetLicenseInfo, and the held record is left unchanged.
                return -2;
            }

            // メンバに保存
            License.InstallID = instid;
            // Only InstallID is refreshed; nothing is written to the registry.
            return 1;
        }

        /// <summary>
        /// ライセンス情報初期化
        /// </summary>
        /// <param name="Pcid"></param>
        /// <param name="InstDate"></param>       
        /// <param name="ExpDate"></param>
        /// <param name="Licid"></param>
        /// <param name="LgLicid"></param> 
        /// <returns></returns>
        public int SetInitLicenseInfo(string Pcid, DateTime InstDate, DateTime ExpDate, 
            string Licid = null, string LgLicid = null)
        {
            // Memory only: nothing reaches the registry until SetInfo2Registory is called.
            License.PcID = Pcid;
            License.InstallDatetime = InstDate;
            License.ExpiratonDatetime = ExpDate;
            // Both IDs must be given; if either is null, the existing IDs are kept as they are.
            if (Licid != null && LgLicid != null)
            {
                License.LicenseID = Licid;
                License.LongLicenseID = LgLicid;
            }
            return 1;
        }


        /// <summary>
        /// ライセンス情報初期化
        /// </summary>
        /// <param name="LicenseInf"></param>
        /// <returns></returns>
        public int SetInitLicenseInfo(LicenseInfo LicenseInf)
        {
            // Replaces the whole held record, including InstallID, which decides whether
            // GetLicenseInfo answers from memory.
            License = LicenseInf;
            return 1;
        }

        /// <summary>
        /// レジストリ情報設定
        /// </summary>
        /// <returns>1:成功、0:失敗</returns>
        public int SetInfo2Registory()
        {
            // ライセンス情報を暗号化
            EncryptLicenseInfo erlicese;
            // Every field is encrypted before the key is opened, so a failure here writes nothing.
            if (Cryptog.EncryptLicenseInfo(License, out erlicese) < 0)
            {
                // 暗号化失敗
                return 0;
            }

            // レジストリのキー取得
            RegistryKey regikey;
            try
            {
                // CreateSubKey opens the subkey with write access or creates it. Under
                // HKEY_LOCAL_MACHINE this needs sufficient rights, and an exception returns 0.
                regikey = Registry.LocalMachine.CreateSubKey(RegiConnectSubKey);
            }
            catch (Exception)
            {
                return 0;
            }

            if (regikey == null)
            {
                return 0;
            }

            // ランダム値以降設定開始
            int start = new Random().Next();
            for (int i = 0; i < RegiDataSize; i++)
            {
                // Names are one-based: index 0 is value1 and index 9 is value10, the same mapping
                // GetConnectInfo reads back.
                string vname = string.Format(RegiName, i + 1);
                string vdata;
                string num = string.Format("{0}", start + i);
                // Indexes 1 to 6 pick encrypted fields; 0, 7, 8 and 9 fall to default and get
                // filler.
                switch (i)
                {
                    case RegiPcID:
                        vdata = erlicese.EPcID;
                        break;

                    case RegiInstID:
                        vdata = erlicese.EInstallID;
                        break;

                    case RegiInstDate:
                        vdata = erlicese.EInstallDate;
                        break;

                    case RegiExpDate:
                        vdata = erlicese.EExpiratonDate;
                        break;

                    case RegiLicID:
                        vdata = erlicese.ELicenseID;
                        break;

                    case RegiLnLicId:
                        vdata = erlicese.ELongLicenseID;
                        break;

                    default:
                        vdata = Cryptog.CreateDummyData(num);
                        break;
                }

                // 値登録
                try
                {
                    regikey.SetValue(vname, vdata);
                }
                catch (Exception)
                {
                    // A failure part way leaves the earlier slots already rewritten and the later
                    // ones holding their previous values.
                    return 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// ライセンスID生成
        /// </summary>
        /// <returns></returns>
        public int CreateLicenseID()
        {
            // Passed by ref so the cryptography class can fill in or replace the held record.
            return Cryptog.CreateLicenseID(ref License);
        }

        /// <summary>
        ///ライセンスID設定 
        /// </summary>
        /// <param name="LicId"></param>
        /// <param name="LongLicId"></param>
        public void SetLicenseID(string LicId, string LongLicId)
        {
            // Memory only; a later SetInfo2Registory call persists these IDs.
            License.LicenseID = LicId;
            License.LongLicenseID = LongLicId;
        }
        
        /// <summary>
        /// 満了日取得
        /// </summary>
        /// <param name="ExpDate"></param>
        /// <returns>1:成功(値あり),0:成功(値なし)</returns>
        public int GetExpDate(out DateTime ExpDate, out DateTime InstDate)
        {
            // Zero ticks is the default DateTime and counts as unset; both dates must be set for
            // either to be returned.
            if (License.ExpiratonDatetime.Ticks != 0 && License.InstallDatetime.Ticks != 0)
            {
                ExpDate = License.ExpiratonDatetime;
                InstDate = License.InstallDatetime;
            }
            else
            {
                // Both outputs are reset to the default, even when only one of the dates was set.
                ExpDate = new DateTime();
                InstDate = new DateTime();
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 満了日設定
        /// </summary>
        /// <param name="ExpDate"></param>
        /// <returns></returns>
        public int SetExpDate(DateTime ExpDate)
        {
            // Memory is updated before the write, so if the write fails, memory and registry
            // disagree.
            License.ExpiratonDatetime = ExpDate;
            string estr = Cryptog.EncryptDate(ExpDate);
            // Rewrites only value5 (index 4); the other slots keep their values.
            return SetRegistoryValue(estr, RegiExpDate);
        }

        /// <summary>
        /// インストール日設定
        /// </summary>
        /// <param name="Date"></param>
        /// <returns></returns>
        public int SetInstallDate(DateTime Date)
        {
            License.InstallDatetime = Date;
            string estr = Cryptog.EncryptDate(Date);
            // Rewrites only value4 (index 3); the other slots keep their values.
            return SetRegistoryValue(estr, RegiInstDate);
        }

        /// <summary>
        /// レジストリ値設定
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="Num"></param>
        /// <returns></returns>
        protected int SetRegistoryValue(string Value, int Num)
        {
            // レジストリのキー取得
            RegistryKey regikey;
            try
            {
                regikey = Registry.LocalMachine.CreateSubKey(RegiConnectSubKey);
            }
            catch (Exception)
            {
                return 0;
            }

            if (regikey == null)
            {
                return 0;
            }

            // Num is a zero-based slot index: RegiExpDate 4 becomes "value5".
            string vname = string.Format(RegiName, Num + 1);
            // 値登録
            try
            {
                regikey.SetValue(vname, Value);
            }
            catch (Exception)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// InstallID取得
        /// </summary>
        /// <param name="InstallID"></param>
        /// <returns>1:成功、0:失敗</returns>
        protected int GetInstallID(out string InstallID)
        {
            InstallID = "";
            // Registry.GetValue returns null when the key is missing and the default "" when the
            // key exists without the value. So the Wow6432Node path is tried only when the first
            // key is absent.
            string se = (string)Registry.GetValue(RegiSnKey, RegiSnValue, "");
            if (se == null)
            {
                se = (string)Registry.GetValue(RegiSnKey64, RegiSnValue, "");
            }
            // Missing and empty are both treated as no install ID.
            if (se == null || se == "")
            {
                return 0;
            }

            InstallID = se;
            return 1;
        }

        /// <summary>
        /// コネクト付属情報取得
        /// </summary>
        /// <returns></returns>
       protected int GetConnectInfo()
        {
            RegistryKey regikey;
            try
            {
                // Opened read-only; an exception here, such as lacking permission, maps to -4.
                regikey = Registry.LocalMachine.OpenSubKey(RegiConnectSubKey, false);
            }
            catch (Exception)
            {
                return -4;
            }

            // An absent subkey returns 0, which GetLicenseInfo treats as not yet registered.
            if (regikey == null)
            {
                // 未登録
                return 0;
            }

            string[] reg = new string[RegiDataSize];
            // ライセンスデータ取得
            for (int i = 0; i < RegiDataSize; i++)
            {
                string vname = string.Format(RegiName, i + 1);
                // All ten values, filler slots included, must exist and be non-empty, or the whole
                // read fails with -5.
                object ovalue = regikey.GetValue(vname);
                if (ovalue == null)
                {
                    return -5;
                }
                reg[i] = (string)ovalue;

                if (reg[i] == "")
                {
                    return -5;
                }
            }

            // 復号化確認
            EncryptLicenseInfo Erli = new EncryptLicenseInfo();
            Erli.EInstallID = reg[RegiInstID];
            Erli.EPcID = reg[RegiPcID];
            Erli.ELicenseID = reg[RegiLicID];
            Erli.EInstallDate = reg[RegiInstDate];
            Erli.EExpiratonDate = reg[RegiExpDate];
            Erli.ELongLicenseID = reg[RegiLnLicId];

            // Only the six data slots go to decryption; a result of zero or less gives -5 and
            // leaves the held record unchanged.
            if (Cryptog.DecryptLicenseInfo(out LicenseInfo rinfo, Erli) <= 0)
            {
                return -5;
            }

            // The held record is replaced only after every slot was read and decryption succeeded.
            License = rinfo;
            return 1;
        }
    }
}
