/*
 * Holds the collector's shared literal names and codes: database and table names, column names,
 * numeric status and mode codes, maker names, log, folder and connection settings, backup codes
 * and CSV definition keys. Every member is const, so the compiler copies each value into the code
 * that reads it, and other assemblies see a change only after they are rebuilt. Related codes sit
 * side by side with fixed numbers, so callers compare against these names rather than raw
 * literals, and changing a number changes its meaning everywhere it is stored or compared.
 */
using System;
using System.Collections.Concurrent;
using System.ServiceProcess;

namespace CollectorService
{
	public static class Constants
	{
		/// <summary>
		/// Fields ending in db_name name databases and those ending in tbl_name name tables; every
		/// value here is lowercase, so a renamed table must keep the same spelling wherever it is
		/// created and read.
		/// </summary>
		public const string setdb_name = "msetting";
		public const string regitbl_name = "registermcn";
		public const string cmntbl_name = "common";
        public const string mondb_name = "mstatus";
		public const string monitbl_name = "information";
		public const string almtbl_name = "alarm";
		public const string opmtbl_name = "operator";
        public const string recdb_name = "mrecord";
        public const string holdb_name = "mholiday";
        public const string workdb_name = "mworking";
		public const string wkhrtbl_name = "worktime";
		/// <summary>
		/// Unlike the names above, each of these ends with an underscore, so a full table name
		/// built from one needs more text appended after it.
		/// </summary>
		public const string recchgtm_name = "chgtmrecord_";
		public const string recststbl_name = "stsrecord_";
		public const string reccnttbl_name = "cntrecord_";
		public const string recsettbl_name = "setrecord_";
		public const string recalmtbl_name = "almrecord_";
        public const string workplantbl_name = "workplans_";
		public const string tlctbl_name = "infotlc_";
		public const string pgcatalog_name = "postgres";
		public const string csvtbl_name = "csv";
		public const string cltrsts_name = "collectorstatus";

		/// <summary>
		/// Every column name starts with an underscore and is lowercase, so a new column should
		/// follow the same form to match the existing schema strings.
		/// </summary>
		public const string ColSNo = "_sno";
		public const string ColChgtmSNo			="_chgtmsno";
		public const string ColID ="_id";									//ID
		public const string ColGroup ="_group";			
		public const string ColGroup2 ="_group2";		
		public const string ColName ="_name";
		public const string ColIPAddress ="_ipaddress";
		public const string ColPortNo ="_portno";
		public const string ColNCMaker ="_ncmaker";
		public const string ColNCModel ="_ncmodel";
		public const string ColTarget ="_target";
		public const string ColPeriodS ="_periods";
		public const string ColPeriodE ="_periode";
		public const string ColHoliDatName ="_holidatname";
		public const string ColWktmDatName ="_worktname";
		public const string ColStatus="_status";
		public const string ColStsLamp="_stslamp";
		public const string ColNCMode		 ="_ncmode";
		public const string ColCtrlMode ="_ctrlmode";
		public const string ColOneStop="_onestop";
		public const string ColPathNum="_pathnum";
		public const string ColPathNo="_pathno";
		public const string ColPrgName1="_prgname1";
		public const string ColPrgName2="_prgname2";
		public const string ColPrgName3="_prgname3";
		public const string ColComment1 = "_comment1";
		public const string ColComment2 = "_comment2";
		public const string ColComment3 = "_comment3";
		public const string ColPreset ="_preset";
		public const string ColCount ="_count";
		public const string ColTotal =		 "_total";
		public const string ColStsCntr= "_stscntr";
		public const string ColCycleTime="_cycletime";
		public const string ColRunningTime="_runningtime";
		public const string ColBarLength="_barlength";
		public const string ColRemnant="_remnant";
		public const string ColPartLength="_partlength";
		public const string ColCutoffWidth="_cutoffwidth";
		public const string ColNumpart="_numpart";
		public const string ColBarchgTime="_barchgtime";
		public const string ColStsTlCntr="_ststlcntr";
		public const string ColStsTlcnstp="_ststlcnstp";
		public const string ColTlcnstpTmS="_tlcnstptms";
		public const string ColTlcnstpTmE="_tlcnstptme";
		public const string ColCntChgDtTm="_cntchgdttm";
		public const string ColStsLampMem="_stslampmem";
		public const string ColCsvID = "_csvid";
		public const string ColEnable="_enable";
		public const string ColDefFile="_deffile";
		public const string ColReadType="_readtype";
		public const string ColFolderPath="_fldrpath";
		public const string ColFilePath="_filepath";
		public const string ColType="_type";
		public const string ColNo="_no";
		public const string ColIdNo="_idno";
		public const string ColBack="_back";
		public const string ColPresetTime = "_presettime";
		public const string ColCountTime = "_counttime";
		public const string ColTimePCycle="_timepercycle";
		public const string ColStsNotice="_stsnotice";
		public const string ColNotice="_notice";
		public const string ColNumPCycle="_numpercycle";
		public const string ColGroupNo="_groupno";
		public const string ColToolInf="_toolinf";
		public const string ColUseTool="_usetool";
		public const string ColFco="_fco";
		public const string ColAlmNo="_almno";
		public const string ColAlmPrefix="_almprefix";
		public const string ColAlmMsg="_almmsg";
		/// <summary>
		/// The path alarm columns form a grid of three paths (the digit after P) by five slots (the
		/// trailing digit), each slot holding a number, a prefix and a message: 3 × 5 × 3 = 45
		/// fields, apart from the unnumbered ColAlmNo, ColAlmPrefix and ColAlmMsg above.
		/// </summary>
		public const string ColAlmP1No1="_almp1no1";
		public const string ColAlmP1Prefix1="_almp1prefix1";
		public const string ColAlmP1Msg1="_almp1msg1";
		public const string ColAlmP1No2="_almp1no2";
		public const string ColAlmP1Prefix2="_almp1prefix2";
		public const string ColAlmP1Msg2="_almp1msg2";
		public const string ColAlmP1No3="_almp1no3";
		public const string ColAlmP1Prefix3="_almp1prefix3";
		public const string ColAlmP1Msg3="_almp1msg3";
		public const string ColAlmP1No4="_almp1no4";
		public const string ColAlmP1Prefix4="_almp1prefix4";
		public const string ColAlmP1Msg4="_almp1msg4";
		public const string ColAlmP1No5="_almp1no5";
		public const string ColAlmP1Prefix5="_almp1prefix5";
		public const string ColAlmP1Msg5="_almp1msg5";
		public const string ColAlmP2No1="_almp2no1";
		public const string ColAlmP2Prefix1="_almp2prefix1";
		public const string ColAlmP2Msg1="_almp2msg1";
		public const string ColAlmP2No2="_almp2no2";
		public const string ColAlmP2Prefix2="_almp2prefix2";
		public const string ColAlmP2Msg2="_almp2msg2";
		public const string ColAlmP2No3="_almp2no3";
		public const string ColAlmP2Prefix3="_almp2prefix3";
		public const string ColAlmP2Msg3="_almp2msg3";
		public const string ColAlmP2No4="_almp2no4";
		public const string ColAlmP2Prefix4="_almp2prefix4";
		public const string ColAlmP2Msg4="_almp2msg4";
		public const string ColAlmP2No5="_almp2no5";
		public const string ColAlmP2Prefix5="_almp2prefix5";
		public const string ColAlmP2Msg5="_almp2msg5";
		public const string ColAlmP3No1="_almp3no1";
		public const string ColAlmP3Prefix1="_almp3prefix1";
		public const string ColAlmP3Msg1="_almp3msg1";
		public const string ColAlmP3No2="_almp3no2";
		public const string ColAlmP3Prefix2="_almp3prefix2";
		public const string ColAlmP3Msg2="_almp3msg2";
		public const string ColAlmP3No3="_almp3no3";
		public const string ColAlmP3Prefix3="_almp3prefix3";
		public const string ColAlmP3Msg3="_almp3msg3";
		public const string ColAlmP3No4="_almp3no4";
		public const string ColAlmP3Prefix4="_almp3prefix4";
		public const string ColAlmP3Msg4="_almp3msg4";
		public const string ColAlmP3No5="_almp3no5";
		public const string ColAlmP3Prefix5="_almp3prefix5";
		public const string ColAlmP3Msg5="_almp3msg5";
		/// <summary>
		/// Operator message columns come as five number-and-message pairs and, unlike the alarm
		/// slots, carry no prefix column.
		/// </summary>
		public const string ColOprMNo1="_oprmno1";
		public const string ColOprMsg1="_oprmsg1";
		public const string ColOprMNo2="_oprmno2";
		public const string ColOprMsg2="_oprmsg2";
		public const string ColOprMNo3="_oprmno3";
		public const string ColOprMsg3="_oprmsg3";
		public const string ColOprMNo4="_oprmno4";
		public const string ColOprMsg4="_oprmsg4";
		public const string ColOprMNo5="_oprmno5";
		public const string ColOprMsg5="_oprmsg5";
		public const string ColTime="_time";
		public const string ColNextID="_nextid";
		public const string ColTimeout="_timeout";
		public const string ColInterval="_interval";
		public const string ColRetryNum="_retrynum";
		public const string ColRetrySpan="_retryspan";
		public const string ColUnitNum="_unitnum";
		public const string ColBkupDisp="_bkupdisp";
		public const string ColBkupParaNum="_bkupparanum";
		public const string ColBkupPathRoot="_bkuppaathroot";
		public const string ColHoliday="_holiday";
		public const string ColStartTm="_starttime";
		public const string ColEndTm="_endtime";
		public const string ColSetupTime="_setuptime";
		public const string ColEfficiency="_efficiency";
		/// <summary>
		/// Spare columns: ten reserve fields, then typed parameters with five int, three TimeSpan,
		/// five text and five DateTime slots.
		/// </summary>
		public const string ColReverve1="_reserve1";
		public const string ColReverve2="_reserve2";
		public const string ColReverve3="_reserve3";
		public const string ColReverve4="_reserve4";
		public const string ColReverve5="_reserve5";
		public const string ColReverve6="_reserve6";
		public const string ColReverve7="_reserve7";
		public const string ColReverve8="_reserve8";
		public const string ColReverve9="_reserve9";
		public const string ColReverve10="_reserve10";
		public const string ColIntParam1="_intparam1";
		public const string ColIntParam2="_intparam2";
		public const string ColIntParam3="_intparam3";
		public const string ColIntParam4="_intparam4";
		public const string ColIntParam5="_intparam5";
		public const string ColTimeSpanParam1="_timespanparam1";
		public const string ColTimeSpanParam2="_timespanparam2";
		public const string ColTimeSpanParam3="_timespanparam3";
		public const string ColTextParam1="_textparam1";
		public const string ColTextParam2="_textparam2";
		public const string ColTextParam3="_textparam3";
		public const string ColTextParam4="_textparam4";
		public const string ColTextParam5="_textparam5";
		public const string ColDateTimeParam1="_datetimeparam1";
		public const string ColDateTimeParam2="_datetimeparam2";
		public const string ColDateTimeParam3="_datetimeparam3";
		public const string ColDateTimeParam4="_datetimeparam4";
		public const string ColDateTimeParam5="_datetimeparam5";





		/// <summary>
		/// Machine status codes are spaced in bands: -1 for no connection, 0 and 1 for stop, 10 and
		/// 11 for alarm, 20 for run.
		/// </summary>
		public const Int16 StNoConn = -1;
		public const Int16 StStop1 = 0;
		public const Int16 StStop2 = 1;
		public const Int16 StAlarm1 = 10;
		public const Int16 StAlarm2 = 11;
		public const Int16 StRun = 20;

		/// <summary>
		/// Lamp codes reuse the status numbers for no connection (-1), alarm (10, 11) and run (20),
		/// but have a single stop value 0, so StStop2 (1) has no lamp counterpart.
		/// </summary>
		public const Int16 StLmpNoConn = -1;
		public const Int16 StLmpStop = 0;
		public const Int16 StLmpAlarm1 = 10;
		public const Int16 StLmpAlarm2 = 11;
		public const Int16 StLmpRun = 20;

		/// <summary>
		/// Memory flag with three states: -1 for anything other than off (0) or on (1).
		/// </summary>
		public const Int16 StLmpMemOther = -1;
		public const Int16 StLmpMemOff = 0;
		public const Int16 StLmpMemOn = 1;

		/// <summary>
		/// The "(OC)" variants are separate strings from the plain maker names, so an equality test
		/// tells FANUC from FANUC(OC).
		/// </summary>
		public const string FANUC = "FANUC";
		public const string MITSUBISHI = "MITSUBISHI";
		public const string FANUC_OC = "FANUC(OC)";
		public const string MITSUBISHI_OC = "MITSUBISHI(OC)";
		public const string NA = "N/A";
		public const string NM = "N/M";
		public const string CSV = "CSV";
		public const string MELDAS700L = "MELDAS700L";
		public const string MELDAS800L = "MELDAS800L";

		/// <summary>
		/// SE_OK is zero and the other codes are distinct positive numbers, so a result code can be
		/// matched by equality.
		/// </summary>
		public const Int16 SE_OK = 0;
		public const Int16 FE_BUSY = 114;
		public const Int16 FE_PROT = 121;
		public const Int16 FE_BUFFER = 124;
		public const Int16 FE_MODE = 126;
		public const Int16 FE_REJECT = 127;
		public const Int16 FE_ALARM = 129;
		public const Int16 ME_EZNC_FILE_COPY_READ = 414;

		/// <summary>
		/// NC mode codes run contiguously from 0 to 9, with -1 kept apart for no connection,
		/// matching the -1 used by StNoConn.
		/// </summary>
		public const Int16 NcNoConn = -1;
		public const Int16 NcInc = 0;
		public const Int16 NcHnd = 1;
		public const Int16 NcJog = 2;
		public const Int16 NcMdi = 3;
		public const Int16 NcDnc = 4;
		public const Int16 NcMem = 5;
		public const Int16 NcEdt = 6;
		public const Int16 NcTch = 7;
		public const Int16 NcRef = 8;
		public const Int16 NcOther = 9;

		/// <summary>
		/// Two separate numberings: TLifeTypeFTLife is 3 while InfotlcTypeFTLife is 2, so a value
		/// from one set cannot be stored as the other without mapping.
		/// </summary>
		public const Int16 TLifeTypeNum = 0;
		public const Int16 TLifeTypeTool1 = 1;
		public const Int16 TLifeTypeTool2 = 2;
		public const Int16 TLifeTypeFTLife = 3;
		public const Int16 TLifeTypeTool4 = 4;
		public const Int16 TLifeTypeTool5 = 5;

		public const Int16 InfotlcTypeNum = 0;
		public const Int16 InfotlcTypeTool = 1;
		public const Int16 InfotlcTypeFTLife = 2;

		/// <summary>
		/// Tool information states are 0 to 3, with 0 meaning none.
		/// </summary>
		public const Int16 ToolInfNone = 0;
		public const Int16 ToolInfRegist = 1;
		public const Int16 ToolInfExpired = 2;
		public const Int16 ToolInfSkipped = 3;

		/// <summary>
		/// Collector run state uses 20, the same number as StRun, with -1 and 0 for closed and
		/// stopped.
		/// </summary>
		public const Int16 StCltrClose = -1;
		public const Int16 StCltrStop = 0;
		public const Int16 StCltrRun = 20;

		/// <summary>
		/// Bare folder-name segments with no separators; a path is built by joining them.
		/// </summary>
		public const string FldrNameCo = "Star Norberia";
		public const string FldrNameApp = "SMOOSS-i";
		public const string FldrNameLog = "Log";

		/// <summary>
		/// Log and data file stems carry no extension, so one must be added where a full file name
		/// is needed.
		/// </summary>
		public const string FileNameLog = "CollectorService"; //Log
		public const string FileNameLogSts = "CollectorServiceStatus"; //Log
		public const string FileNameLogTimeInterval = "CollectorServiceTimeInt"; //Log
		public const string FileNameLogProgram = "CollectorServiceProgram"; //Log
		public const string FileNameLogConnect = "CollectorServiceConnect"; //Log
		public const string FileNameAppData = "CollectorServiceData"; //AppData

		/// <summary>
		/// Upper bound on line count for a log, kept as int.
		/// </summary>
		public const int LogMaxLine = 1000;
		/// <summary>
		/// Standard .NET date-time pattern: four-digit year, 24-hour clock and zzz for the UTC
		/// offset such as +09:00; the trailing space separates the stamp from the message text.
		/// </summary>
		public const string LogStyleDateTime = "yyyy/MM/dd HH:mm:ss zzz ";
		/// <summary>
		/// Time-only stamp for the debug window, again ending in a space before the message.
		/// </summary>
		public const string LogStyleDebugWindow = "HH:mm:ss ";

		/// <summary>
		/// The loopback address means the database server must run on the same machine; the port is
		/// kept as a string, so it can be placed into connection text without conversion.
		/// </summary>
		public const string dbServerIP = "127.0.0.1";
		public const string dbServerPort = "5432";
		public const string dbUserID = "postgres";
		public const string dbPassword = "<DB_PASSWORD>";
		/// <summary>
		/// Cap on how many database attempts are counted.
		/// </summary>
		public const Int16 dbRetryMaxNum = 5;

		/// <summary>
		/// 1041 is the Windows locale identifier for Japanese (ja-JP).
		/// </summary>
		public const Int16 lcidJA = 1041;

		/// <summary>
		/// Verbatim string, so the backslashes stay literal; the key lies in the machine-wide hive,
		/// and RegiSnValue holds the separate value name.
		/// </summary>
		public const string RegiSnKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Star Norberia\Collector\UserInfo";
	  public const string RegiSnValue ="InstallID";

		/// <summary>
		/// Three controller folder paths written with forward slashes, each ending in a slash so a
		/// file name can be appended directly.
		/// </summary>
		public const string PrgFldrPath1 ="//CNC_MEM/USER/PATH1/";
		public const string PrgFldrPath2 ="//CNC_MEM/USER/PATH2/";
		public const string PrgFldrPath3 ="//CNC_MEM/USER/PATH3/";
	  /// <summary>
	  /// Verbatim local folder path used as the backup root.
	  /// </summary>
	  public const string BackSaveRoot = @"C:\CNCBackupData";

	  /// <summary>
	  /// Backup kind codes run 1 to 3.
	  /// </summary>
	  public const Int16 BuTypeProg    = 1;
		public const Int16 BuTypeParam   = 2;
		public const Int16 BuTypeSram    = 3;

	  /// <summary>
	  /// BuErrOther and BuCancel have the same magnitude but opposite signs, so results must be
	  /// compared by exact value, not by absolute size.
	  /// </summary>
	  public const Int16 BuOk        = 0;
	  public const Int16 BuErrOther  = -9999;
	  public const Int16 BuCancel    = 9999;

	  /// <summary>
	  /// Sits one above BuErrOther (-9998 versus -9999), so it stays distinct from the generic
	  /// error.
	  /// </summary>
	  public const Int16 BuMelNoEmg = -9998;

	  public const Int32 EZNC_DISK_SIZE = 1;

	  /// <summary>
	  /// Carriage return plus line feed, written out explicitly rather than taken from the platform
	  /// newline.
	  /// </summary>
	  public const string MelNewLine = "\r\n";

	  /// <summary>
	  /// Slash-prefixed switch text, compared as a literal string.
	  /// </summary>
	  public const string OpNoStsDisconn = "/nostsdisconn";

	  /// <summary>
	  /// Lowercase key words for the CSV definition; a definition must use the same spelling for a
	  /// key to match.
	  /// </summary>
	  public const string CsvDefine = "define";
	  public const string CsvHeader = "header";
	  public const string CsvIdentifier = "identifier";
	  public const string CsvDatetime = "datetime";
	  public const string CsvId = "id";
	  public const string CsvStsRed = "stsred";
	  public const string CsvStsYlw = "stsylw";
	  public const string CsvStsGrn = "stsgrn";
	  public const string CsvStsBl = "stsbl";
	  public const string CsvStsWht = "stswht";
	  public const string CsvStsConn = "stsconn";
	  public const string CsvCount = "count";
	  public const string CsvPrgname = "prgname";
	  public const string CsvCycletime = "cycletime";
	  public const string CsvIpAddress = "ipaddress";
	  public const string CsvName = "name";
	  public const string CsvStsSet = "stsset";

	  /// <summary>
	  /// 30000 fits in Int16, whose maximum is 32767; a const above that would not compile with
	  /// this type.
	  /// </summary>
	  public const Int16 ContinueRetry = 30000;

	  public const Int32 AppIdCollector = 1;
	  public const string LicDispString = "Collector";

	  /// <summary>
	  /// Buffer size kept as an int count of 1000.
	  /// </summary>
	  public const Int32 rwBufSizeM = 1000;

	  /// <summary>
	  /// Monitor states run 0 to 4 in lifecycle order: loading, starting, running, stopping,
	  /// stopped.
	  /// </summary>
	  public const Int16 moniStsLoading = 0;
	  public const Int16 moniStsStaring = 1;
	  public const Int16 moniStsRun = 2;
	  public const Int16 moniStsStopping = 3;
	  public const Int16 moniStsStop = 4;

	}
}
