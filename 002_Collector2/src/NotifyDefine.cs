using System;
using System.Linq;

namespace Collector2
{
    /// <summary>
    /// NotifyControlDialogで使用する定義
    /// </summary>
    public static class NotifyDefine
    {
        // ==================================================================
        // Notifyで使用するデータベース、テーブル名
        // ==================================================================
        public const String FILENAME_LOG = "Notify";                                                                        //COLLECTORﾛｸﾞﾌｧｲﾙ名

        /// <summary>
        /// The two file names differ only by the M before the extension, so a NotifySmtpSession*
        /// pattern matches both.
        /// </summary>
        public const String FILENAME_SMTP_SESSION = "NotifySmtpSession.dat";								                //ｾｯｼｮﾝﾌｧｲﾙ名(ﾏｼﾝ毎)
        public const String FILENAME_SMTP_SESSION_M = "NotifySmtpSessionM.dat";                                             //ｾｯｼｮﾝﾌｧｲﾙ名(共通)
        /// <summary>
        /// Unlike the session file names, this one has no extension.
        /// </summary>
        public const String FILENAME_SMTP_LOG = "NotifySmtp";                                                               //SMTPﾛｸﾞﾌｧｲﾙ名
        public const String GOOGLE_OAUTH2_CLIENTID = "<google-oauth2-client-id>";                                           // GoogleOAuth2ｼﾞｭｱﾝﾄIDｺｰﾄﾞ
        public const String GOOGLE_OAUTH2_CLIENTSECRET = "<google-oauth2-client-secret>";                                   // GoogleOAuth2ｼﾞｭｱﾝﾄｼｰｸﾚｯﾄ
        /// <summary>
        /// If this name changes, credential data cached under the old name is no longer found.
        /// </summary>
        public const String OAUTH2_AUTHDATA_FOLDER = "StarSMOOSSiCollectorCredentialCacheFolder";                           // GoogleOAuth2認証ﾃﾞｰﾀ保管鍵名
        /// <summary>
        /// Google's public SMTP host, used together with the OAuth2 client settings above.
        /// </summary>
        public const String GOOGLE_SMTP_SERVER_NAME = "smtp.gmail.com";                                                     // GoogleSMTPサーバ

        // notify setting   
        public const string setdb_name = "notifysetting";			// notify setting database name
        /// <summary>
        /// Constants also defines setdb_name and cmntbl_name, with different values. Both classes
        /// are in Collector2, so each use must name its class to reach notifysetting rather than
        /// msetting.
        /// </summary>
        public const string cmntbl_name = "ncommon";				// notify common table name
        public const string mcntbl_name = "nmachine";				// mcn table name
        public const string grptbl_name = "ngroup";					// group table name	ファイルコピー通知グループもあるので共用

        // mcn settings
        public const string ColEnableNotify = "_enablenotify";		// enable notify notify message
        public const string ColAddrFrom = "_addrfrom";				// email from
        public const string ColAddrToAllMcn = "_addrtoallmcn";		// email to(見るところが違うので使われない)
        public const string ColNoChkSslCert = "_nochksslcert";		// SSL証明書使用無し
        // mcn setting columns
        public const string ColName2 = "_name2";					// Alias of Machine Name
        public const string ColAddrTo = "_addrto";					// email to(グループのリスト又は個別定義どちらか)
        public const string ColDisConTm = "_discontm";				// disconnect time
        public const string ColMailCntup = "_mailcntup";			// mail count up enable
        public const string ColResendNum = "_resendnum";			// 再送信回数

        // ERROR CODE
        public const short ERR_ADR_TO = -1;							// it is not blank or null
        public const short ERR_ADR_FROM = -2;						// it is not blank or null
        public const short ERR_SMTP_HOST = -3;						// it is not blank or null
        public const short ERR_SMTP_PORT = -4;						// it is not blank or null or ...
        public const short ERR_SMTP_ACCOUNT = -5;					// it is not blank or null
        public const short ERR_SMTP_PASSWORD = -6;					// it is not blank or null
        public const short ERR_SMTP_TIMEOUT = -7;					// it is not blank or null or ...
        public const short ERR_SMTP_EXP_PROTOCOL = -11;				// sms10203
        public const short ERR_SMTP_EXP_SOCKET = -12;				// sms10204
        public const short ERR_SMTP_EXP_FORMAT = -13;				// sms10205
        public const short ERR_SMTP_EXP_IO = -14;					// sms10206
        public const short ERR_SMTP_EXP_AUTHENTICATION = -15;		// sms10207
        public const short ERR_SMTP_EXP_PIPELINESEND = -16;			// sms10208
        public const short ERR_SMTP_EXP_OTHER = -19;				// sms10211
        public const short ERR_SMTP_HOSTNOTFOUND = -20;				// sms10212
    }
}
