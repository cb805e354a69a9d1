/*
 * Keeps two copies of the license state, one behind RegLic and one behind DbLic, and decides the
 * license status from them. CheckLicense reads the registry copy, then the database copy, and
 * rebuilds whichever is missing; a rebuilt registry record gets an expiry ExpireDatSpan days
 * ahead. It then reconciles the expiry dates and records the result in LicStatus and LicInf.
 * RegisterLicense uses those two fields, so CheckLicense must run first; a correct password stores
 * the decoded expiry in both copies. Dates are compared at day granularity through GetToday, and
 * GetMaxDate marks an unlimited license.
 */
using System;
using System.Management; // ベースボードシリアル取得用
using Microsoft.Win32; // レジストリアクセス用

namespace ApManager
{
    /// <summary>
    /// ライセンスチェック制御クラス
    /// </summary>
    class LicenseCntroller
    {
        DBLicenseInfo DbLic = new DBLicenseInfo();
        RegistryLicenseInfo RegLic = new RegistryLicenseInfo();
        protected const double ExpireDatSpan = 90.0;
        /// <summary>
        /// Replaced on each CheckLicense, shared with the caller through the out parameter, and
        /// read by RegisterLicense.
        /// </summary>
        private LicenseStatus LicStatus;
        private LicenseInfo LicInf;

        private int ApplicationID;
        private string ApplicationName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="AppID">アプリケーションID</param>
        /// <param name="AppName">アプリケーション名</param>
        public LicenseCntroller( int AppID , string AppName)
        {
            ApplicationID = AppID;
            ApplicationName = AppName;
        }
        /// <summary>
        /// アプリケーション名取得
        /// </summary>
        /// <returns></returns>
        public string GetAppName()
        {
            return ApplicationName;
        }
        /// <summary>
        /// ライセンスの状態、ステータスを取得する
        /// </summary>
        /// <param name="Status">out LicenseStatus　status</param>
        /// <returns></returns>
        public int CheckLicense(out LicenseStatus Status)
        {
            int Ret = Constants.InStsInvalid;       // 無効なライセンスで初期化
            int lret;
            int lret2 = Constants.InStsInvalid;       // 無効なライセンスで初期化

            int lret3 = 0;
            int InitRet = Constants.InStsValid;
            LicenseInfo LicIf;
            LicenseInfo DbInfo;

            // OUTパラメータ用 初期化
            LicStatus = new LicenseStatus();
            LicInf = new LicenseInfo();
            Status = LicStatus;

            // レジストリのライセンス情報取得
            lret = RegLic.GetLicenseInfo(out LicIf);
            // A registry install-ID error stops the check at once and returns -1, which is not one
            // of the status constants.
            if (lret == Constants.InErrInstID)    // 初期
            {
                LicStatus.SetStatus(Constants.InStsInvalid, Constants.InErrInstID);
                return -1;
            }
            lret2 = DbLic.GetLicenseInfo(out DbInfo);

            // With a valid registry copy, an empty or newly created database (result 0) is filled
            // from the registry; other database errors are left for CheckExpDate to reconcile.
            if (lret == Constants.InStsValid)
            {
                if (lret2 != Constants.InStsValid)
                {
                    if (lret2 == 0)     // 値の存在チェック
                    {
                        InitDBLicenseInfo();
                    }

                    DateTime dt = LicIf.ExpiratonDatetime;
                    if (dt.CompareTo(GetMaxDate()) >= 0)    // 初期値だった場合
                    {
                        lret3 = 0;
                    }
                }
            }
            else
            {
                if (lret < 0)
                {
                    // Any negative registry result calls RegLic.UpdateInstallID before
                    // InitRegLicenseInfo rebuilds the registry record.
                    RegLic.UpdateInstallID();
                }
                InitRet = InitRegLicenseInfo();
                // For InOK, the database is seeded from the fresh registry record, but only if
                // that rebuild succeeded.
                if (lret == Constants.InOK)
                {
                    if (InitRet == Constants.InStsValid) { 
                        InitRet = InitDBLicenseInfo();
                    }
                }
                // レジストリ値不正時は有効期限をクリア
                else if (lret == Constants.InErrRegVal || lret == Constants.InErrNEInstID)
                {
                    // For InErrRegVal or InErrNEInstID, the registry expiry is set to the default
                    // date and the error is kept, so the result below is invalid.
                    InitRet = RegLic.SetExpDate(new DateTime());
                    lret3 = lret;
                }
                else
                {
                    lret3 = Constants.InErrOther;
                }
                // Reread so that LicInf reflects what was just written.
                InitRet = RegLic.GetLicenseInfo(out LicIf);
             }

            LicInf = LicIf;
            // エラー発生時
            if (lret3 != Constants.InOK)
            {
                LicStatus.SetStatus(Constants.InStsInvalid, lret3);
                return Constants.InStsInvalid;
            }               

            DateTime ExpDate;
            // ライセンス有効期限取得
            int lRet4 = CheckExpDate(out ExpDate);
            LicStatus.ExpDate = ExpDate;

            if (lRet4 == Constants.InStsValid)
            {
                // Only the unlimited date counts as fully valid; any finite expiry that has not
                // passed, a new 90-day period included, reports InStsWithin.
                if (ExpDate.CompareTo(GetMaxDate()) == 0)
                {
                    LicStatus.SetStatus(Constants.InStsValid);
                    Ret = Constants.InStsValid;     // 有効
                }
                else
                {
                    LicStatus.SetStatus(Constants.InStsWithin);
                    Ret = Constants.InStsWithin;    // 間もなく期限切れ
                }
            }
            else if (lRet4 == 0)
            {
                LicStatus.SetStatus(Constants.InStsExpired);
                Ret = Constants.InStsExpired;   // 期限きれ
            }
            else
            {
                LicStatus.SetStatus(Constants.InStsInvalid, lRet4);
                Ret = Constants.InStsInvalid;   // ライセンス不正
            }
            return Ret;
        }

        /// <summary>
        /// ライセンスキー入力処理
        /// </summary>
        /// <param name="ID">ＩＤ入力</param>
        /// <param name="Password">パスワード入力</param>
        /// <returns></returns>
        public  int RegisterLicense(string ID, string Password)
        {
            // ＩＤチェック
            if (LicInf.LicenseID != ID)
            {
                return Constants.InErrOther;
            }
 
            LicenseChecker lcheck = new LicenseChecker();
            
            DateTime date;
            // The application name is part of the hash, so a key made for another name fails here.
            int ret = lcheck.CheckPassword( ID, Password, ApplicationName, out date);
            if (ret == 1)   // 正常にキー確認
            {
                LicInf.ExpiratonDatetime = date;
                // The registry is written first; a failed write stops before the database is
                // touched.
                if (RegLic.SetExpDate(date) == 0) return Constants.InErrOther;

                // If the last check flagged a future install date, it is reset to today, so the
                // next check passes that test.
                if (LicStatus.ErrorNum == Constants.InErrInDate)    // インストールデートがおかしい
                {
                    DateTime today = GetToday();     // 今日の日付取得
                    LicInf.InstallDatetime = today;
                    RegLic.SetInstallDate(today);
                }

                DbLic.SetLicenseInfo(LicInf, false);

            }
            // Returns 1 when the password matched and 0 when it did not.
            return ret;
        }
        /// <summary>
        /// ライセンス情報を取得
        /// </summary>
        /// <param name="Status">out　ライセンスステータス</param>
        /// <param name="Info">out  ライセンス情報</param>
        /// <returns></returns>
        public int GetLicenseInfo(out LicenseStatus Status,out LicenseInfo Info )
        {
            Info = LicInf;
            Status = LicStatus;
            if( LicInf == null || LicStatus == null)
            {
                // InOK (0) here means CheckLicense has not run yet.
                return Constants.InOK;
            }
            return Constants.InStsValid;

        }

       /// <summary>
       /// ライセンスIDの取得
       /// </summary>
       /// <returns></returns>
        public string GetLicenseID( )
        {
            string ID = "";
            if( LicInf != null)
            {
                ID = LicInf.LicenseID;
            }
            return ID;

        }
        /// <summary>
        /// レジストリ　ライセンス情報初期化
        /// </summary>
        /// <returns></returns>
        protected int InitRegLicenseInfo()
        {

            int RetorVal = Constants.InStsValid;
            int resutl;
            string Serial;
            /// パソコンＩＤ取得 
            GetBaseBoardSerialNumber(  out Serial);

            // 日付関連
            DateTime today = GetToday();     // 今日の日付取得
            // 1 January 2025 plus 90 days gives an expiry of 1 April 2025.
            DateTime expdate = today.AddDays(ExpireDatSpan); 
            resutl = RegLic.SetInitLicenseInfo( Serial, today,expdate, (string)null, (string)null);
            if( resutl < 0)
            {
                return resutl;
            }

            LicenseInfo DLInfo;
            LicenseInfo RLInfo;
            RetorVal = DbLic.GetLicenseInfo(out DLInfo);
            RetorVal = RegLic.GetLicenseInfo(out RLInfo);
            // Matching install IDs tie the database record to this installation; on the same
            // board, the whole database record, license ID and dates included, is passed to
            // RegLic.SetInitLicenseInfo.
            if (DLInfo.InstallID == RLInfo.InstallID)
            {
                if (DLInfo.PcID == Serial)
                {
                    RegLic.SetInitLicenseInfo(DLInfo);
                }
                else
                {
                    string Id, LongId;
                    // On a different board, the cached license ID gets its sixth digit advanced,
                    // so a key issued for the old ID no longer matches.
                    if (DbLic.CreateLicenseID(out Id, out LongId) == 0)
                    {
                        return Constants.InErrOther;
                    }
                    RegLic.SetLicenseID(Id, LongId);
                }
            }
            else
            {
                // With no matching database record, RegLic.CreateLicenseID is called, and a
                // negative result is returned as is.
                resutl = RegLic.CreateLicenseID( );  // ライセンスID作成
                if (resutl < 0)
                {
                    return resutl;
                }

            }
  
            resutl = RegLic.SetInfo2Registory();       // レジストリ情報のコピー

            return resutl;
        }
        /// <summary>
        /// データベース　ライセンス情報初期化
        /// </summary>
        /// <returns></returns>
        protected int InitDBLicenseInfo()
        {
            int RetorVal = Constants.InStsValid;
            int resutl;
            LicenseInfo LInfo;

            resutl = RegLic.GetLicenseInfo(out LInfo);
            // Registry errors are passed on, and the database is left untouched.
            if(  resutl < Constants.InOK)
            {
                return resutl;
            }

            resutl = DbLic.SetInitLicenseInfo(LInfo);

            return resutl;
        }
        /// <summary>
        /// ベースボードシリアル　取得
        /// </summary>
        /// <param name="Serial"></param>
        /// <returns></returns>
        private bool GetBaseBoardSerialNumber(out string Serial)
        {
            Serial = "";
            try
            {
                using (ManagementClass mc = new ManagementClass("Win32_BaseBoard"))
                {
                    using (ManagementObjectCollection moc = mc.GetInstances())
                    {
                        // With several board instances, the last serial read wins; a missing
                        // property throws inside the loop, and the method returns false.
                        foreach (ManagementObject mo in moc)
                        {
                            using (mo)
                            {
                                try
                                {
                                    Serial = mo["SerialNumber"].ToString().Trim();
                                }
                                catch {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ライセンス有効期限チェック
        /// </summary>
        /// <returns>1:OK 0:期限切れ -10:データ不正 -11:日付改ざん</returns>
        protected int CheckExpDate( out DateTime ExpDate)
        {
            int ret = 0;
            DateTime today = GetToday();     // 今日の日付取得
            ExpDate = new DateTime();

            DateTime ExpDate1;
            DateTime ExpDate2;

            // レジストリからライセンス有効期限を取得
            if (RegLic.GetExpDate(out ExpDate1, out ExpDate2) <= 0)
            {
                // ExpDate1 receives the registry expiry and ExpDate2 the registry install date.
                return Constants.InErrData;
            }

            DateTime tmpDate;
            DateTime InstDate;
            DateTime WExpDate = ExpDate1;
            DateTime WInstDate = ExpDate2;
            // Until the database copy proves equal, it is assumed wrong and will be rewritten.
            ret = Constants.InErrDbVal;

            // データベースからライセンス有効期限を取得
            if ( DbLic.GetExpDate(out tmpDate,out InstDate) == Constants.InStsValid) { 
                int res = ExpDate1.CompareTo(tmpDate);
                // The earlier expiry wins. A registry date of 1 September against a database date
                // of 1 June gives 1 June and a registry rewrite; when the registry date is
                // earlier, or the database is unreadable, the database is rewritten to the
                // registry date.
                if (res > 0)          // 日付が現在のレジストリより最近の場合
                {
                    WExpDate = tmpDate;
                    WInstDate = InstDate;
                    ret = Constants.InErrRegVal;     // レジストリ日付不正
                }
                else if (res == 0){
                    ret = Constants.InOK;
                }
            }
            // The install-date test runs before the expiry test, so a future install date reports
            // -11 even for an expired license.
            if (WInstDate.CompareTo(today) > 0)     // ライセンスインストール日が現在時刻より後だったら
            {
                return (Constants.InErrInDate);     // インストール日付不正
            }
            else
            {
                ExpDate = WExpDate;
                if (WExpDate.CompareTo(today) < 0)    // ライセンス有効期限が切れているかどうか
                {
                    // An expiry on today itself still counts as valid; this early return also
                    // skips the repair writes below.
                    return 0;   // 期限切れ
                }
            }


            if (ret == Constants.InErrRegVal)      // レジストリの日付不正
            {
                RegLic.SetExpDate(ExpDate);
            }
            else if(ret == Constants.InErrDbVal){    //　データベースの日付不正
                DbLic.SetExpDate(ExpDate);
            }
            return Constants.InStsValid;
        }


        /// <summary>
        /// 今日の日付　を取得
        /// 時刻はすべて０を設定
        /// </summary>
        /// <returns></returns>
        protected DateTime GetToday()
        {
            DateTime Ret = DateTime.Now;
            // Dropping the time of day makes all comparisons work on whole days.
            return new DateTime(Ret.Year, Ret.Month, Ret.Day, 0, 0, 0);
        }
        /// <summary>
        /// 無期限日付　を取得
        /// 時刻はすべて０を設定
        /// </summary>
        /// <returns></returns>
        protected DateTime GetMaxDate()
        {
            DateTime Max = DateTime.MaxValue;
            // Same value as LicenseChecker.GetMaxDate; password matching and the unlimited test
            // rely on the two agreeing.
            return new DateTime(Max.Year, Max.Month, Max.Day, 0, 0, 0);
        }


    }
}
