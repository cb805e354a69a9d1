/*
 * Public front end that binds a LicenseCntroller to one application ID and name and sets the
 * thread's UI language, so resource strings looked up later on this thread come out in Japanese or
 * English. License checks are forwarded to the controller. Registration shows a modal RegistorForm
 * built on the same controller instance, so it sees the state left by the last CheckLicense.
 * CreateInfo stands apart: it validates an ID and an expiry code and returns a registration key
 * built by LicenseChecker.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ApManager
{
    public class AppLicenseManager
    {
        private LicenseCntroller LicCnt;
        protected  const double ExpireDatSpan = 90.0;
        DBLicenseInfo DbLic = new DBLicenseInfo();
        RegistryLicenseInfo RegLic = new RegistryLicenseInfo();
        LicenseStatus LicStatus = new LicenseStatus();

        /// <summary>
        /// license manager コンストラクタ ***.resource
        /// </summary>
        /// <param name="AppID">アプリケーションＩＤ
        /// 各アプリケーション毎に必ず一意になる番号を付ける</param>
        /// <param name="AppName">アプリケーション名 .resourceに記述されたアプリケーション名を指定</param>
        public AppLicenseManager(int AppID, string AppName)
        {
            Init(AppID,AppName, 0);
        }
        /// <summary>
        /// license manager コンストラクタ 日本語, 英語対応
        /// </summary>
        /// <param name="AppID">アプリケーションＩＤ
        /// 各アプリケーション毎に必ず一意になる番号を付ける</param>
        /// <param name="AppName">アプリケーション名 アクションキー送信時に使用するアプリケーション名</param>
        /// <param name="LanguageID">言語ID(win32 API指定) ja:0x0411 en:0x0409 0を指定するとシステムの言語設定環境から自動的に判別する(default)</param>
        public AppLicenseManager(int AppID, string AppName, int LanguageID)
        {
            Init(AppID, AppName, LanguageID);
        }
       /// <summary>
       /// LicenseManager インスタンス初期化
       /// </summary>
       /// <param name="AppID">アプリケーションID</param>
       /// <param name="AppName">アプリケーション名</param>
       /// <param name="LanguageID">言語ID</param>
        protected void Init(int AppID, string AppName, int LanguageID = 0)
        {
           LicCnt = new LicenseCntroller( AppID, AppName);
            
            int LID = LanguageID;
            // Zero means "follow the system": the LCID of the current UI culture is used instead.
            if (LanguageID == 0)
            {
                LID = System.Globalization.CultureInfo.CurrentUICulture.LCID;
            }
            // 1041 is the Japanese LCID (0x0411); every other value, English 0x0409 included,
            // falls through to en-US.
            if (LID == 1041)
            { 
                // Only the calling thread changes; ResourceManager lookups with a null culture, as
                // in LicStatusMessage, follow this setting.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ja-JP", false);
            }
            else
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US", false);
            }
        }

       /// <summary>
       /// ライセンスチェック
       /// </summary>
       /// <param name="Status">Out  ライセンスステータス</param>
       /// <returns></returns>
        public int CheckLicense(out LicenseStatus Status)
        {
            // Returns the controller's status code and hands back its LicenseStatus object; this
            // call also fills the state that RegisterLicense later relies on.
            return LicCnt.CheckLicense(out Status);
        }
       /// <summary>
       /// ライセンス登録
       /// </summary>
       /// <param name="owner">オーナーフォーム</param>
       /// <returns></returns>
        public int RegisterLicense(IWin32Window owner = null)
        {
            RegistorForm f1 = new RegistorForm(LicCnt);
            // With an owner the dialog is centred over it; without one it uses the form's own
            // start position.
            if (owner != null)
            {
                f1.StartPosition = FormStartPosition.CenterParent;
                f1.ShowDialog(owner);
            }
            else
            {
                f1.ShowDialog();
            }

            // The result is 1 whatever happened in the dialog, so the outcome is only visible
            // through a later CheckLicense.
            f1.Dispose();
            return 1;
        }
       /// <summary>
       /// ライセンス登録（指定位置指定サイズ）
       /// </summary>
       /// <param name="oStartX">開始位置X</param>
       /// <param name="oStartY">開始位置Y</param>
       /// <param name="oWidth">オーナー幅</param>
       /// <param name="oHeight">オーナー高さ</param>
       /// <returns></returns>
        public int RegisterLicense(int oStartX, int oStartY, int oWidth, int oHeight)
        {
            RegistorForm f1 = new RegistorForm(LicCnt);
            f1.StartPosition = FormStartPosition.Manual;
            // Centres the form over the given rectangle: an owner at (100, 200) sized 800x600 and
            // a 400x300 form give (300, 350); a form larger than the rectangle gets a negative
            // offset.
            f1.Location = new System.Drawing.Point(oStartX + ((oWidth - f1.Width) / 2), oStartY + ((oHeight - f1.Height) / 2));
            f1.ShowDialog();
            f1.Dispose();
            return 1;
        }
       /// <summary>
       /// ライセンスキー作成
       /// </summary>
       /// <param name="ID">ライセンスＩＤ</param>
       /// <param name="Name">名称</param>
       /// <param name="Date">有効期限　99(無期限)または yyyymm</param>
       /// <returns></returns>
        public string CreateInfo( string ID, string Name , string Date  )
        {
            string ID2 = ID;
            // Only a 14-character ID has its hyphens removed, such as a 12-character key written
            // in three groups of four; any other length is kept as is and must already be 12
            // characters.
            if( ID.Length == 14)
            {
                ID2 = ID.Replace("-", "");
            }
            bool DateOk = false;
            if (Date == "99")
            {
                DateOk = true;
            }
            else if (Date.Length == 6)
            {
                string lstr;
                int y, m;
                // For "202506", lstr is "06" and the first four characters give y = 2025 and m =
                // 6; non-digit text makes Convert.ToInt16 throw to the caller.
                lstr = Date.Remove(0, 4);
                y = Convert.ToInt16(Date.Remove(4, 2));
                m = Convert.ToInt16(lstr);
                // Accepted years are 2020 to 2099, and months 1 to 12.
                if ( y >= 2020 && y < 2100 && m>=1 && m <=12)
                {
                    DateOk = true;
                }
            }
            if( DateOk == false )
            {
                // Errors come back as plain strings in place of a key, so callers must compare the
                // result against "Date Error" and "ID Error".
                return "Date Error";
            }
            if( ID2.Length == 12)
            {
                LicenseChecker Chk = new LicenseChecker();
                return Chk.CreateP(ID2, Name, Date);
            }
            return "ID Error";
        }
    }
}
