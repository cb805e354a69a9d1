namespace Collector2
{
    /// <summary>
    /// Holds the PostgreSQL database, table and column names, along with backup codes, folder and
    /// log names, connection settings and startup options. The database holds the string values,
    /// not the constant names. Renaming a constant changes nothing stored, but changing a value no
    /// longer matches existing tables or columns.
    /// </summary>
    internal static class Constants
    {
        // table name postgres database
        public const string setdb_name = "msetting";				// setting database name
        /// <summary>
        /// All names here are lowercase. PostgreSQL folds unquoted identifiers to lowercase, so a
        /// name with an uppercase letter would only match if every SQL statement quoted it.
        /// </summary>
        public const string regitbl_name = "registermcn";			// registered mcn table name
        public const string cmntbl_name = "common";					// common table name

        public const string mondb_name = "mstatus";					// monitery database name
        public const string monitbl_name = "information";			// monitoring table name
        public const string almtbl_name = "alarm";					// alarm table name
        public const string opmtbl_name = "operator";				// operator table name

        public const string recdb_name = "mrecord";					// recording database name

        public const string holdb_name = "mholiday";				// holiday database name

        public const string workdb_name = "mworking";				// working time database name
        public const string wkhrtbl_name = "worktime";				// working time table name

        /// <summary>
        /// Each of these values ends in an underscore, which is part of the value. Whatever is
        /// appended to make a full table name follows it directly.
        /// </summary>
        public const string recchgtm_name = "chgtmrecord_";			// change time record table
        public const string recststbl_name = "stsrecord_";			// status record table
        public const string reccnttbl_name = "cntrecord_";			// count record table
        public const string recsettbl_name = "setrecord_";			// settings record table
        public const string recalmtbl_name = "almrecord_";			// alarm record table

        public const string workplantbl_name = "workplans_";		// working plan

        /// <summary>
        /// Also ends in an underscore; text appended to it follows straight after.
        /// </summary>
        public const string tlctbl_name = "infotlc_";				// machine monitoring with tlc = 1.時分秒ﾐﾘ秒
        // Normal
        public const string pgcatalog_name = "postgres";
        // CSV	
        public const string csvtbl_name = "csv";					// csv file id name

        public const string cltrsts_name = "collectorstatus";			// collector status
        
        // ********************************************msetting database*************************************************** //
        // column name commom table
        public const string ColSNo = "_sno";						// serial no
        public const string ColChgtmSNo = "_chgtmsno";					// changetime record sno
        public const string ColID = "_id";						// id no
        public const string ColGroup = "_group";					// group
        public const string ColGroup2 = "_group2";					// group 2
        public const string ColName = "_name";						// machine name
        public const string ColIPAddress = "_ipaddress";				// ip address
        public const string ColPortNo = "_portno";					// port no
        public const string ColNCMaker = "_ncmaker";					// nc maker
        public const string ColNCModel = "_ncmodel";					// nc model
        public const string ColTarget = "_target";					// emer target
        public const string ColPeriodS = "_periods";					// start holiday
        public const string ColPeriodE = "_periode";					// end holiday
        public const string ColHoliDatName = "_holidatname";			// activated holiday datbase name
        public const string ColWktmDatName = "_worktname";				// activated worktime datbase name
        public const string ColStatus = "_status";					// CollectionStatus
        public const string ColStsLamp = "_stslamp";					// 3 color lamp
        // ********************************************mstatus database*************************************************** //
        // column name monitoring table
        public const string ColNCMode = "_ncmode";					// nc mode
        public const string ColCtrlMode = "_ctrlmode";					// ctrl mode
        public const string ColOneStop = "_onestop";					// nc single block mode
        public const string ColPathNum = "_pathnum";					// total path nm
        public const string ColPathNo = "_pathno";					// current path
        public const string ColPrgName1 = "_prgname1";					// program name 1
        public const string ColPrgName2 = "_prgname2";					// program name 2
        public const string ColPrgName3 = "_prgname3";					// program name 3
        public const string ColComment1 = "_comment1";					// comment 1
        public const string ColComment2 = "_comment2";					// comment 2
        public const string ColComment3 = "_comment3";					// comment 3
        public const string ColPreset = "_preset";					// preset count
        public const string ColCount = "_count";					// count
        public const string ColTotal = "_total";					// total count
        public const string ColStsCntr = "_stscntr";					// status counter
        public const string ColCycleTime = "_cycletime";				// cycle time
        public const string ColRunningTime = "_runningtime";			// bar running time
        public const string ColBarLength = "_barlength";				// bar length
        public const string ColRemnant = "_remnant";					// remnant length
        public const string ColPartLength = "_partlength";				// part length
        public const string ColCutoffWidth = "_cutoffwidth";			// cut off width
        public const string ColNumpart = "_numpart";					// NumberOfPart
        public const string ColBarchgTime = "_barchgtime";				// bar change time
        public const string ColStsTlCntr = "_ststlcntr";				// status tool counter
        public const string ColStsTlcnstp = "_ststlcnstp";				// status tlcnstp
        public const string ColTlcnstpTmS = "_tlcnstptms";				// tlcnstp start time
        public const string ColTlcnstpTmE = "_tlcnstptme";				// tlcnstp end time
        public const string ColCntChgDtTm = "_cntchgdttm";				// count change time
        public const string ColStsLampMem = "_stslampmem";				// prev 3 color lamp

        // ********************************************mrecord database*************************************************** //
        // column name change record table		
        public const string ColCsvID = "_csvid";					// connected csv id name
        public const string ColEnable = "_enable";					// enable file read
        public const string ColDefFile = "_deffile";					// definition file
        public const string ColReadType = "_readtype";					// read file type
        public const string ColFolderPath = "_fldrpath";				// folder path
        public const string ColFilePath = "_filepath";					// file path
        public const string ColType = "_type";						// change type
        public const string ColNo = "_no";						// change no
        public const string ColIdNo = "_idno";						// id no
        public const string ColBack = "_back";						// change time	
        // column name count record table
        public const string ColPresetTime = "_presettime";				// preset count
        public const string ColCountTime = "_counttime";				// actual count
        public const string ColTimePCycle = "_timepercycle";			// cycle time
        public const string ColStsNotice = "_stsnotice";				// status notice information
        public const string ColNotice = "_notice";					// notice information
        public const string ColNumPCycle = "_numpercycle";				// Number Of Part per Cycle
        // column name status record table
        public const string ColGroupNo = "_groupno";					// group no
        // column name setting record table
        public const string ColToolInf = "_toolinf";					// tool inf
        public const string ColUseTool = "_usetool";					// using tool
        public const string ColFco = "_fco";						// foo data
        public const string ColStartTm = "_starttime";					// overload & overheat start
        public const string ColEndTm = "_endtime";					// overload & overheat end		
        // column name alarm record table
        public const string ColAlmNo = "_almno";					// alarm no
        public const string ColAlmPrefix = "_almprefix";				// alarm prefix
        public const string ColAlmMsg = "_almmsg";					// alarm msg
        /// <summary>
        /// These columns follow the pattern _almp{group}{field}{slot}. There are three groups (p1
        /// to p3), each has five slots numbered 1 to 5, and each slot has a no, prefix and msg
        /// column, 45 columns in all. Code that builds these names by formatting depends on this
        /// exact pattern.
        /// </summary>
        public const string ColAlmP1No1 = "_almp1no1";					// alarm p1 no1
        public const string ColAlmP1Prefix1 = "_almp1prefix1";				// alarm p1 prefix1
        public const string ColAlmP1Msg1 = "_almp1msg1";				// alarm p1 msg1
        public const string ColAlmP1No2 = "_almp1no2";					// alarm p1 no2
        public const string ColAlmP1Prefix2 = "_almp1prefix2";				// alarm p1 prefix2
        public const string ColAlmP1Msg2 = "_almp1msg2";				// alarm p1 msg2
        public const string ColAlmP1No3 = "_almp1no3";					// alarm p1 no3
        public const string ColAlmP1Prefix3 = "_almp1prefix3";				// alarm p1 prefix3
        public const string ColAlmP1Msg3 = "_almp1msg3";				// alarm p1 msg3
        public const string ColAlmP1No4 = "_almp1no4";					// alarm p1 no4
        public const string ColAlmP1Prefix4 = "_almp1prefix4";				// alarm p1 prefix4
        public const string ColAlmP1Msg4 = "_almp1msg4";				// alarm p1 msg4
        public const string ColAlmP1No5 = "_almp1no5";					// alarm p1 no5
        public const string ColAlmP1Prefix5 = "_almp1prefix5";				// alarm p1 prefix5
        public const string ColAlmP1Msg5 = "_almp1msg5";				// alarm p1 msg5
        public const string ColAlmP2No1 = "_almp2no1";					// alarm p2 no1
        public const string ColAlmP2Prefix1 = "_almp2prefix1";				// alarm p2 prefix1
        public const string ColAlmP2Msg1 = "_almp2msg1";				// alarm p2 msg1
        public const string ColAlmP2No2 = "_almp2no2";					// alarm p2 no2
        public const string ColAlmP2Prefix2 = "_almp2prefix2";				// alarm p2 prefix2
        public const string ColAlmP2Msg2 = "_almp2msg2";				// alarm p2 msg2
        public const string ColAlmP2No3 = "_almp2no3";					// alarm p2 no3
        public const string ColAlmP2Prefix3 = "_almp2prefix3";				// alarm p2 prefix3
        public const string ColAlmP2Msg3 = "_almp2msg3";				// alarm p2 msg3
        public const string ColAlmP2No4 = "_almp2no4";					// alarm p2 no4
        public const string ColAlmP2Prefix4 = "_almp2prefix4";				// alarm p2 prefix4
        public const string ColAlmP2Msg4 = "_almp2msg4";				// alarm p2 msg4
        public const string ColAlmP2No5 = "_almp2no5";					// alarm p2 no5
        public const string ColAlmP2Prefix5 = "_almp2prefix5";				// alarm p2 prefix5
        public const string ColAlmP2Msg5 = "_almp2msg5";				// alarm p2 msg5
        public const string ColAlmP3No1 = "_almp3no1";					// alarm p3 no1
        public const string ColAlmP3Prefix1 = "_almp3prefix1";				// alarm p3 prefix1
        public const string ColAlmP3Msg1 = "_almp3msg1";				// alarm p3 msg1
        public const string ColAlmP3No2 = "_almp3no2";					// alarm p3 no2
        public const string ColAlmP3Prefix2 = "_almp3prefix2";				// alarm p3 prefix2
        public const string ColAlmP3Msg2 = "_almp3msg2";				// alarm p3 msg2
        public const string ColAlmP3No3 = "_almp3no3";					// alarm p3 no3
        public const string ColAlmP3Prefix3 = "_almp3prefix3";				// alarm p3 prefix3
        public const string ColAlmP3Msg3 = "_almp3msg3";				// alarm p3 msg3
        public const string ColAlmP3No4 = "_almp3no4";					// alarm p3 no4
        public const string ColAlmP3Prefix4 = "_almp3prefix4";				// alarm p3 prefix4
        public const string ColAlmP3Msg4 = "_almp3msg4";				// alarm p3 msg4
        public const string ColAlmP3No5 = "_almp3no5";					// alarm p3 no5
        public const string ColAlmP3Prefix5 = "_almp3prefix5";				// alarm p3 prefix5
        public const string ColAlmP3Msg5 = "_almp3msg5";				// alarm p3 msg5
        /// <summary>
        /// There are five operator message slots, each a number column and a text column. The slot
        /// digit is the same in both names.
        /// </summary>
        public const string ColOprMNo1 = "_oprmno1";					// operator message no 1
        public const string ColOprMsg1 = "_oprmsg1";					// operator message no 1
        public const string ColOprMNo2 = "_oprmno2";					// operator message no 2
        public const string ColOprMsg2 = "_oprmsg2";					// operator message no 2
        public const string ColOprMNo3 = "_oprmno3";					// operator message no 3
        public const string ColOprMsg3 = "_oprmsg3";					// operator message no 3
        public const string ColOprMNo4 = "_oprmno4";					// operator message no 4
        public const string ColOprMsg4 = "_oprmsg4";					// operator message no 4
        public const string ColOprMNo5 = "_oprmno5";					// operator message no 5
        public const string ColOprMsg5 = "_oprmsg5";					// operator message no 5	

        // ********************************************mworking database*************************************************** //		
        // coulmn name workingplan
        public const string ColTime = "_time";						// time

        // ********************************************msetting database*************************************************** //		
        public const string ColNextID = "_nextid";					// next

        // ############################################ Global Setting ####################################################
        public const string ColTimeout = "_timeout";					// timeout setting
        public const string ColInterval = "_interval";					// com and db interval setting
        public const string ColRetryNum = "_retrynum";					// retry number setting
        public const string ColRetrySpan = "_retryspan";				// retry span setting
        public const string ColUnitNum = "_unitnum";					// unit number
        public const string ColBkupDisp = "_bkupdisp";					// backup display		
        public const string ColBkupParaNum = "_bkupparanum";			// backup parameter number
        /// <summary>
        /// The column is found by its value, "_bkuppaathroot", which is spelled differently from
        /// the constant name. The value must stay as it is to match the existing column.
        /// </summary>
        public const string ColBkupPathRoot = "_bkuppaathroot";				// backup path root
        public const string ColHoliday = "_holiday";					// holiday
        public const string ColSetupTime = "_setuptime";				// setup time
        public const string ColEfficiency = "_efficiency";				// efficiency	
        // *********************************************************
        public const string ColReverve1 = "_reserve1";					// reserve
        public const string ColReverve2 = "_reserve2";					// reserve
        public const string ColReverve3 = "_reserve3";					// reserve
        public const string ColReverve4 = "_reserve4";					// reserve
        public const string ColReverve5 = "_reserve5";					// reserve
        public const string ColReverve6 = "_reserve6";					// reserve
        public const string ColReverve7 = "_reserve7";					// reserve
        public const string ColReverve8 = "_reserve8";					// reserve
        public const string ColReverve9 = "_reserve9";					// reserve
        public const string ColReverve10 = "_reserve10";				// reserve	
        // *********************************************************
        public const string ColIntParam1 = "_intparam1";				// int param 1
        public const string ColIntParam2 = "_intparam2";				// int param 2
        public const string ColIntParam3 = "_intparam3";				// int param 3
        public const string ColIntParam4 = "_intparam4";				// int param 4
        public const string ColIntParam5 = "_intparam5";				// int param 5
        // *********************************************************
        public const string ColTimeSpanParam1 = "_timespanparam1";	// time span param 1
        public const string ColTimeSpanParam2 = "_timespanparam2";	// time span param 2
        public const string ColTimeSpanParam3 = "_timespanparam3";	// time span param 3
        // *********************************************************
        public const string ColTextParam1 = "_textparam1";				// text param 1
        public const string ColTextParam2 = "_textparam2";				// text param 2
        public const string ColTextParam3 = "_textparam3";				// text param 3
        public const string ColTextParam4 = "_textparam4";				// text param 4
        public const string ColTextParam5 = "_textparam5";				// text param 5
        // *********************************************************
        public const string ColDateTimeParam1 = "_datetimeparam1";	// datetime param 1
        public const string ColDateTimeParam2 = "_datetimeparam2";	// datetime param 2
        public const string ColDateTimeParam3 = "_datetimeparam3";	// datetime param 3
        public const string ColDateTimeParam4 = "_datetimeparam4";	// datetime param 4
        public const string ColDateTimeParam5 = "_datetimeparam5";	// datetime param 5
        // ########################################### End Global Setting #################################################

        // nc maker name
        public const string FANUC = "FANUC";			                // FANUC (EZSocket)
        public const string MITSUBISHI = "MITSUBISHI";		            // MITSUBISHI (system32\isdataedit.exe)	
        /// <summary>
        /// FANUC_OC and MITSUBISHI_OC begin with the same text as FANUC and MITSUBISHI. A
        /// StartsWith or Contains test on the shorter name would therefore also match the OC
        /// variant, so compare whole values.
        /// </summary>
        public const string FANUC_OC = "FANUC(OC)";			            // FANUC (正規ライセンスを使用)
        public const string MITSUBISHI_OC = "MITSUBISHI(OC)";		    // MITSUBISHI (正規ドライバを使用)
        public const string NA = "N/A";				                    // not available 
        public const string NM = "N/M";				                    // not monitoring 
        public const string CSV = "CSV";				                // file monitoring
        public const string MELDAS700L = "MELDAS700L";                  // set MELDAS700L
        public const string MELDAS800L = "MELDAS800L";                  // set MELDAS800L

        // backup return valure		
        public const short SE_OK = 0;                                   // OK
        public const short FE_BUSY = 114;                               // busy
        public const short FE_BUFFER = 124;                             // internal error
        public const short FE_MODE = 126;                               // change mode
        public const short FE_REJECT = 127;                             // protect sram
        public const short FE_ALARM = 129;                              // alarm
        public const short ME_EZNC_FILE_COPY_READ = 414;                // ftpcopy file error
        // ########################################### Backup Constant #################################################
        // folther and file name definition 	
        // common folder name
        public const string FldrNameCo = "Star Norberia";				// collector folder name
        public const string FldrNameApp = "SMOOSS-i";					// network assistant app folder name

        public const string FldrNameLog = "Log";						// log folder name
        public const string FileNameLog = "Collector";					// log file name
        public const string FileNameLogHoliDatForm = "CollectorHoliDatForm";	// log file name
        public const string FileNameLogRegistForm = "CollectorRegistForm";		// log file name
        public const string FileNameLogSettingForm = "CollectorSettingForm";	// log file name
        public const string FileNameLogBackup = "CollectorBackupForm";			// log file name
        public const string FileNameLogCsvSettingForm = "CollectorCsvSettingForm";	// log file name
        public const string FileNameLogProgram = "CollectorProgram";             // log file name
        public const int LogMaxLine = 1000;								// log max line
        /// <summary>
        /// HH is the 24-hour clock and zzz is the UTC offset, such as +09:00. In .NET format
        /// strings, "/" and ":" are replaced by the current culture's date and time separators, so
        /// the stamp can look different on other machines. The trailing space keeps the stamp apart
        /// from the message text that follows it.
        /// </summary>
        public const string LogStyleDateTime = "yyyy/MM/dd HH:mm:ss zzz ";	// log message start datetime style
        public const string LogStyleDebugWindow = "HH:mm:ss ";			// log message start datetime style

        // ########################################### End Backup Constant #################################################
        public const string dbServerIP = "127.0.0.1";						// データベースサーバＩＰ
        /// <summary>
        /// 5432 is PostgreSQL's default port. It is kept as text rather than as a number.
        /// </summary>
        public const string dbServerPort = "5432";							// データベースサーバポート
        /// <summary>
        /// postgres is the default superuser role that PostgreSQL creates at setup.
        /// </summary>
        public const string dbUserID = "postgres";							// データベースサーバユーザＩＤ
        public const string dbPassword = "<db-password>";					// データベースサーバパスワード
        public const short dbRetryMaxNum = 5;								// 再試行最大回数

        /// <summary>
        /// 1041 is the Windows locale identifier for Japanese, 0x0411.
        /// </summary>
        public const short lcidJA = 1041;									// lcidJA (NC ERROR MESSEGE)

        /// <summary>
        /// On 64-bit Windows, a 32-bit process that reads a HKEY_LOCAL_MACHINE\SOFTWARE path is
        /// redirected to the WOW6432Node subtree. The key actually read therefore depends on the
        /// process bitness.
        /// </summary>
        public const string RegiSnKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Star Norberia\Collector\UserInfo";
        public const string RegiSnValue = "InstallID";

        /// <summary>
        /// These controller-side folders use forward slashes and end with a slash. A file name
        /// appended directly therefore forms a full path.
        /// </summary>
        public const string PrgFldrPath1 = @"//CNC_MEM/USER/PATH1/";
        public const string PrgFldrPath2 = @"//CNC_MEM/USER/PATH2/";
        public const string PrgFldrPath3 = @"//CNC_MEM/USER/PATH3/";
        /// <summary>
        /// This is a verbatim string, so the backslash is literal and the path is absolute on drive
        /// C.
        /// </summary>
        public const string BackSaveRoot = @"C:\CNCBackupData";
        /// <summary>
        /// The backup types are 1 to 3, and 0 is not a type.
        /// </summary>
        public const short BuTypeProg = 1;			                        // TYPE_PROGRAM
        public const short BuTypeParam = 2;			                        // TYPE_PARAMETER
        public const short BuTypeSram = 3;			                        // TYPE_SRAM
        public const short BuOk = 0;                                        // obackup success              
        /// <summary>
        /// BuCancel is positive while BuErrOther and BuMelNoEmg are negative. A "less than zero"
        /// test therefore does not count a cancel as a failure. All of these values fit in a short,
        /// whose range is -32768 to 32767.
        /// </summary>
        public const short BuErrOther = -9999;			                    // ether
        public const short BuCancel = 9999;			                        // cancel
        public const short BuMelNoEmg = -9998;                              // MEマシンEMG疎通断(データマネージャで-1)
        public const int EZNC_DISK_SIZE = 1;                                // DISK SIZE
        /// <summary>
        /// Fixed as CR LF; it does not follow Environment.NewLine.
        /// </summary>
        public const string MelNewLine = "\r\n";			                // MITSUBISHI EDIT NEW LINE

        /// <summary>
        /// Options start with a slash. The language options carry the language after "/l:".
        /// </summary>
        public const string OpLangJa = "/l:ja";		                        // OpLangJa
        public const string OpLangEn = "/l:en";		                        // OpLangEn
        public const string OpCsv = "/csv";                                 // CSV(for collector)
        // license　
        public const int AppIdCollector = 1;                                // AppIdCollector
        public const string LicDispString = "Collector";                    // SentinelLicense DispString

        public const int rwBufSizeM = 1000;                                 // Data Get size
        // *********************************************************
        public const short moniStsLoading = 0;			                    // moniSts loading
        public const short moniStsStaring = 1;			                    // moniSts staring
        public const short moniStsRun = 2;			                        // moniSts startup
        public const short moniStsStopping = 3;			                    // moniSts stopping
        public const short moniStsStop = 4;			                        // moniSts shutdown
        // *********************************************************
        public const string FileNameApManagerApp = ".\\ApManagerApp.exe";           // APMANAGER
        public const string OpOwnerWind = "/ow";                                     // Option owner window(Owner Window)
    }
}
