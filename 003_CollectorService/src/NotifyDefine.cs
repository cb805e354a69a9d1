/*
 * Gathers the fixed names and codes for e-mail notification: log and session file names, the
 * notify settings database with its tables and columns, OAuth 2.0 client settings, the SMTP host,
 * negative error codes and a retry interval. Every member is const, so other assemblies pick up a
 * change only when they are rebuilt.
 */
using System;
using System.ServiceProcess;
using System.Net.NetworkInformation;

namespace CollectorService
{
	public static class NotifyDefine
	{
		//--------------------------------------------------------------------
    //log
    public const string FILENAME_LOG = "Notify";

    //--------------------------------------------------------------------
    //OAuth 2.0
    public const string FILENAME_SMTP_SESSION = "NotifySmtpSession.dat";
    /// <summary>
    /// Both session files carry a .dat extension while FILENAME_LOG and FILENAME_SMTP_LOG have
    /// none, so only these two are complete file names.
    /// </summary>
    public const string FILENAME_SMTP_SESSION_MS = "NotifySmtpSessionMS.dat";
    public const string FILENAME_SMTP_LOG = "NotifySmtp";

    //--------------------------------------------------------------------
    //Database 
    //notifysetting db
    public const string setdb_name = "notifysetting";
		//notifysetting table
		public const string cmntbl_name = "ncommon";
		/// <summary>
		/// setdb_name and cmntbl_name here hold different values from the same-named fields in
		/// Constants, so the class name written before a field decides which one is used.
		/// </summary>
		public const string mcntbl_name = "nmachine";
		public const string grptbl_name = "ngroup";

		public const string ColEnableNotify = "_enablenotify";
		public const string ColAddrFrom = "_addrfrom";
		public const string ColAddrToAllMcn = "_addrtoallmcn";
		public const string ColNoChkSslCert = "_nochksslcert";
		public const string ColName2 = "_name2";
		public const string ColAddrTo = "_addrto";
		public const string ColDisConTm = "_discontm";
		public const string ColMailCntup = "_mailcntup";
		public const string ColResendNum = "_resendnum";

    //--------------------------------------------------------------------
    //Google OAuth 2.0
    public const string GOOGLE_OAUTH2_CLIENTID = "<GOOGLE_OAUTH2_CLIENT_ID>";
    public const string GOOGLE_OAUTH2_CLIENTSECRET = "<GOOGLE_OAUTH2_CLIENT_SECRET>";
    /// <summary>
    /// A bare folder name with no separators.
    /// </summary>
    public const string OAUTH2_AUTHDATA_FOLDER = "StarSMOOSSiCollectorCredentialCacheFolder";

    //--------------------------------------------------------------------
    //Google SMTP Server 
    public const string GOOGLE_SMTP_SERVER_NAME = "smtp.gmail.com";

    //--------------------------------------------------------------------
    //Error code
    public const Int16 ERR_ADR_TO         =   -1;
    /// <summary>
    /// Input checks use -1 to -7, SMTP exceptions -11 to -19 with -17 and -18 unassigned, and host
    /// lookup failure -20; all are negative, so they cannot clash with zero or positive results.
    /// </summary>
    public const Int16 ERR_ADR_FROM       =   -2;
    public const Int16 ERR_SMTP_HOST      =   -3;
    public const Int16 ERR_SMTP_PORT      =   -4;
    public const Int16 ERR_SMTP_ACCOUNT   =   -5;
    public const Int16 ERR_SMTP_PASSWORD  =   -6;
    public const Int16 ERR_SMTP_TIMEOUT  =    -7;
    //SMTP exception
    public const Int16 ERR_SMTP_EXP_PROTOCOL      =  -11;
    public const Int16 ERR_SMTP_EXP_SOCKET        =  -12;
    public const Int16 ERR_SMTP_EXP_FORMAT        =  -13;
    public const Int16 ERR_SMTP_EXP_IO            =  -14;
    public const Int16 ERR_SMTP_EXP_AUTHENTICATION = -15;
    public const Int16 ERR_SMTP_EXP_PIPELINESEND  =  -16;
    public const Int16 ERR_SMTP_EXP_OTHER         =  -19;

    public const Int16 ERR_SMTP_HOSTNOTFOUND = -20;


    //--------------------------------------------------------------------
    //Operation
    public const short retryIntervalMin = 1;  // [minute]

  }
}
