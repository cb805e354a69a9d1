/*
 * Data holders and the database-writing half of the collector. CurrentMachine keeps each machine's
 * last values for comparison, and the small classes carry one read of a machine. The partial class
 * builds DDL for the mstatus tables (information, alarm, operator, per-machine infotlc) and the
 * mrecord history tables, and writes to them. History rows for one change share one chgtmrecord
 * serial: whichever of InsertAlarmTbl or InsertRecordTbl runs first creates it and passes the
 * number back through alarmTblId. Each write opens its own connection and logs database errors
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Npgsql;

namespace CollectorService
{
    /// <summary>
    /// 機器毎の前回モニタ情報(比較用)
    /// </summary>
    public class CurrentMachine
    {
        public short pathNum;
        public bool setting;
        public short status;
        public int count;
        public short ncMode;
        public bool busyComment;
        public bool isFirstComment;
        public bool busyTLData;

        public CurrentMachine()
        {
            Init();
        }

        // 未接続の状態に戻す
        public void Init()
        {
            // Status and NC mode are set to their no-connection values. count starts at -1, below
            // any count of 0 or more, so the first comparison with a read count sees a change.
            pathNum = 0;
            setting = false;
            status = Constants.StNoConn;
            count = -1;
            ncMode = Constants.NcNoConn;
            busyComment = false;
            isFirstComment = true;
            busyTLData = false;
        }
    }

    /// <summary>
    /// NCから読んだモニタ情報
    /// </summary>
    public class MonitoringData
    {
        public bool isSettingMode = false;
        /// <summary>
        /// The defaults describe an unconnected machine. This is why the two NoConnData helpers
        /// pass a fresh instance.
        /// </summary>
        public short status = Constants.StNoConn;
        public int count = 0;
        public short ncMode = Constants.NcNoConn;
        public short stsLampMem = Constants.StLmpMemOther;
        public int preset = 0;
        public int total = 0;
    }

    /// <summary>
    /// informationテーブルで更新する項目
    /// </summary>
    public class UpInformationTable
    {
        /// <summary>
        /// All flags are false by default, so UpdateInformationTbl writes only its always-written
        /// columns unless a flag is set.
        /// </summary>
        public bool prgName = false;
        public bool comment = false;
        public bool cntchgdttm = false;
        public bool cycletime = false;
        public bool tlcdata = false;
        public bool preset = false;
        public bool total = false;
        public bool runningtime = false;
    }

    /// <summary>
    /// 材料交換計算データ
    /// </summary>
    public class BarChgCalcData
    {
        public short stscntr = 0;   // 生産カウンタ有効(1)
        public double barlength = 0;
        public double remnant = 0;
        public double partlength = 0;
        public double cutoffwidth = 0;
        public int numpart = 0;
        public TimeSpan barchgtime = TimeSpan.Zero;
    }

    /// <summary>
    /// 工具寿命カウンタ設定データ
    /// </summary>
    public class TlcSettingData
    {
        public short ststlcntr = 0;
        public short ststlcnstp = 0;
        public short tlcnstptms = 0;
        public short tlcnstptme = 0;
    }

    /// <summary>
    /// CSVから読んだ1機器分のデータ
    /// </summary>
    public class CsvReadData
    {
        public DateTime datetime;
        public int id;
        public string ipaddress = "";
        public string name = "";
        public bool stsred;
        public bool stsylw;
        public bool stsgrn;
        public bool stsbl;
        public bool stswht;
        public bool stsset;
        public int stsconn;
        public int count;
        public string prgname = "";
        public TimeSpan cycletime;
    }

    /// <summary>
    /// CSV定義(機器を特定する項目名)
    /// </summary>
    public class CsvDefine
    {
        /// <summary>
        /// Machines are matched by id until a definition file sets identifier.
        /// </summary>
        public string identifier = Constants.CsvId;
    }

    public partial class CollectorCommServer
    {
        /// <summary>
        /// Each caller appends a database name constant (settings, monitor or record) after
        /// Database=.
        /// </summary>
        private const string connStr = "Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Enlist=false;Database=";
        /// <summary>
        /// Static, so every instance and thread in the process writes the log through one lock.
        /// </summary>
        private static readonly object lockObjectLog = new object();

        // ログ出力
        private void DoLog(int index, string msg)
        {
            // An out-of-range index such as -1 logs without the machine prefix. Otherwise the line
            // starts with "name(ip) ".
            string name = (index >= 0 && index < machineList.Count) ? machineList[index] + "(" + ipList[index] + ") " : "";
            WriteLog(Constants.FileNameLog, name + msg);
        }

        private void DoLog(string msg)
        {
            WriteLog(Constants.FileNameLog, msg);
        }

        private void DoLogNpgsqlException(string method, string msg, string sql, string db)
        {
            WriteLog(Constants.FileNameLog, "NpgsqlException Method=" + method + " DB=" + db + " SQL=" + sql + " Message=" + msg);
        }

        // ログフォルダ ("Star Norberia\SMOOSS-i\Log")
        internal static string LogFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                Constants.FldrNameCo, Constants.FldrNameApp, Constants.FldrNameLog);
        }

        // LogMaxLine行を超えたら1世代残して新しいファイルにする
        internal static void WriteLog(string fileName, string msg)
        {
            lock (lockObjectLog)
            {
                // Folder creation, rotation and writing all sit inside the try, and the catch
                // drops any failure, so a log problem never stops collection.
                try
                {
                    string folder = LogFolder();
                    Directory.CreateDirectory(folder);
                    string path = Path.Combine(folder, fileName + ".log");
                    // Once the file holds LogMaxLine lines or more, it is copied over any old .bak
                    // and deleted. Only one previous generation is kept, and the new message
                    // starts a fresh file.
                    if (File.Exists(path) && File.ReadLines(path).Count() >= Constants.LogMaxLine)
                    {
                        File.Copy(path, path + ".bak", true);
                        File.Delete(path);
                    }
                    // Each line is the LogStyleDateTime timestamp followed directly by the
                    // message, written as UTF-8.
                    File.AppendAllText(path, DateTime.Now.ToString(Constants.LogStyleDateTime) + msg + Environment.NewLine, Encoding.UTF8);
                }
                catch (Exception)
                {
                }
            }
        }

        private static string Quote(string s)
        {
            // Wraps the text in single quotes and doubles any embedded quote, so it's becomes
            // 'it''s'. null becomes ''.
            return "'" + (s ?? "").Replace("'", "''") + "'";
        }

        //----------------------------------------------------------------------
        // mstatus DDL
        private string SqlCmdMakeInformationTable()
        {
            // _id is the primary key, so each machine has one row. Status, lamp and NC mode
            // default to -1. _preset, _count and _total are the only nullable columns.
            return "create table information (_sno integer not null, _id integer not null primary key, " +
                   "_name text not null default '', _group text not null default '', _group2 text not null default '', " +
                   "_status smallint not null default -1, _stslamp smallint not null default -1, _ncmode smallint not null default -1, " +
                   "_ctrlmode smallint not null default 0, _onestop smallint not null default 0, _pathnum smallint not null default 0, " +
                   "_prgname1 text not null default '', _prgname2 text not null default '', _prgname3 text not null default '', " +
                   "_comment1 text not null default '', _comment2 text not null default '', _comment3 text not null default '', " +
                   "_preset integer, _count integer, _total integer, _stscntr smallint not null default 0, " +
                   "_cycletime interval not null default '0', _runningtime interval not null default '0', " +
                   "_barlength double precision not null default 0, _remnant double precision not null default 0, " +
                   "_partlength double precision not null default 0, _cutoffwidth double precision not null default 0, " +
                   "_numpart integer not null default 0, _barchgtime interval not null default '0', " +
                   "_ststlcntr smallint not null default 0, _ststlcnstp smallint not null default 0, " +
                   "_tlcnstptms smallint not null default 0, _tlcnstptme smallint not null default 0, " +
                   "_cntchgdttm timestamp not null default now(), _stslampmem smallint not null default -1)";
        }

        private string SqlCmdMakeAlarmTable()
        {
            StringBuilder sb = new StringBuilder("create table alarm (_id integer not null primary key");
            // Three paths times five slots give 15 column triples, such as _almp2no3,
            // _almp2prefix3 and _almp2msg3. UpdateAlarmTbl writes the same names.
            for (int p = 1; p <= 3; p++)
            {
                for (int i = 1; i <= 5; i++)
                {
                    sb.AppendFormat(", _almp{0}no{1} integer not null default 0, _almp{0}prefix{1} text not null default '', _almp{0}msg{1} text not null default ''", p, i);
                }
            }
            return sb.Append(")").ToString();
        }

        private string SqlCmdMakeOperatorTable()
        {
            StringBuilder sb = new StringBuilder("create table operator (_id integer not null primary key");
            // Five number/message pairs, _oprmno1 to _oprmno5, matching the names SetOprMsgToDB
            // writes.
            for (int i = 1; i <= 5; i++)
            {
                sb.AppendFormat(", _oprmno{0} smallint not null default 0, _oprmsg{0} text not null default ''", i);
            }
            return sb.Append(")").ToString();
        }

        // collectorstatus, and power (read by the web app's status list; no code here fills it)
        private string SqlCmdMakeCollectorStatusTable()
        {
            // Both statements use if not exists, so UpdateCollectorStatus can run this on every
            // call.
            return "create table if not exists " + Constants.cltrsts_name + " (_time timestamp with time zone not null primary key);" +
                " create table if not exists power (_id integer primary key, _stseco smallint not null default -1, _seteco smallint not null default -1," +
                " _ecomode smallint not null default 0, _pwrcycle integer not null default 0, _pwrcyclemtr integer not null default 0," +
                " _pwrcycleprp integer not null default 0, _pwrinteg integer not null default 0, _pwrmtr integer not null default 0," +
                " _pwrsp integer not null default 0, _pwrsv integer not null default 0, _pwrprp integer not null default 0)";
        }

        private string SqlCmdInitInformationTable(int sno, int id, string group, string group2, string name)
        {
            // Values are inlined: ids and sno are ints, and the text values go through Quote.
            return "insert into information (_sno, _id, _group, _group2, _name) values (" + sno + ", " + id + ", " +
                   Quote(group) + ", " + Quote(group2) + ", " + Quote(name) + ")";
        }

        private string SqlCmdInitAlarmTable(int id)
        {
            return "insert into alarm (_id) values (" + id + ")";
        }

        private string SqlCmdInitOperatorTable(int id)
        {
            return "insert into operator (_id) values (" + id + ")";
        }

        private string SqlCmdMakeInfotlcTable(int id)
        {
            // One table per machine, named by appending the id to tlctbl_name. The key allows one
            // row per combination of _type, _back, _pathno, _no, _idno and _groupno.
            return "create table if not exists " + Constants.tlctbl_name + id + " (_type smallint not null, _back smallint not null, " +
                   "_stscntr smallint not null default 0, _pathno smallint not null, _stsnotice smallint not null default 0, " +
                   "_usetool smallint not null default 0, _fco smallint not null default 0, _no integer not null, _idno integer not null, " +
                   "_preset integer not null default 0, _count integer not null default 0, _presettime integer not null default 0, " +
                   "_counttime integer not null default 0, _timepercycle integer not null default 0, _notice integer not null default 0, " +
                   "_numpercycle integer not null default 0, _groupno integer not null, _toolinf integer not null default 0, " +
                   "primary key (_type, _back, _pathno, _no, _idno, _groupno))";
        }

        //----------------------------------------------------------------------
        // mrecord DDL (既存の記録は残す)
        private string SqlCmdMakeChgtmrecordTable(int id)
        {
            // The serial _sno here is what the other record tables store as _chgtmsno. stsrecord,
            // cntrecord and setrecord key on _chgtmsno, so each allows one row per change time.
            return "create table if not exists " + Constants.recchgtm_name + id + " (_sno serial not null primary key, _time timestamp with time zone not null default now())";
        }

        private string SqlCmdMakeStsrecordTable(int id)
        {
            return "create table if not exists " + Constants.recststbl_name + id + " (_chgtmsno integer not null primary key, _status smallint not null, _ctrlmode smallint not null default 0, _runningtime interval not null default '0')";
        }

        private string SqlCmdMakeCntrecord(int id)
        {
            return "create table if not exists " + Constants.reccnttbl_name + id + " (_chgtmsno integer not null primary key, _count integer not null, _cycletime interval not null default '0', _preset integer, _runningtime interval)";
        }

        private string SqlCmdMakeSetrecord(int id)
        {
            return "create table if not exists " + Constants.recsettbl_name + id + " (_chgtmsno integer not null primary key, _preset integer, " +
                   "_prgname1 text not null default '', _prgname2 text not null default '', _prgname3 text not null default '', " +
                   "_comment1 text not null default '', _comment2 text not null default '', _comment3 text not null default '')";
        }

        private string SqlCmdMakeAlmrecord(int id)
        {
            // almrecord has its own serial key, and _chgtmsno is not unique, so one change time
            // can hold many alarm rows.
            return "create table if not exists " + Constants.recalmtbl_name + id + " (_sno serial not null primary key, _chgtmsno integer not null, " +
                   "_pathno smallint not null, _almno integer not null, _almprefix text not null default '', _almmsg text not null default '')";
        }

        //----------------------------------------------------------------------
        // 書き込み

        // 時:分:秒:ミリ秒 ([3],[2],[1],[0]) を時間間隔に
        private static TimeSpan ToTimeSpan(int hour, int min, int sec, int msec)
        {
            // Days are fixed at 0, so hours above 23 roll into days. For example, an array
            // {500,5,4,26}, read as [3],[2],[1],[0], gives 26 h 4 min 5.5 s, which is
            // 1.02:04:05.500.
            return new TimeSpan(0, hour, min, sec, msec);
        }

        // 状態変化時刻を記録してそのSNOを返す
        private int InsertChgtmRecord(NpgsqlConnection conn, int id)
        {
            // Runs on the caller's open connection. returning _sno gives back the new serial for
            // the child rows.
            using (NpgsqlCommand cmd = new NpgsqlCommand("insert into " + Constants.recchgtm_name + id + " (_time) values (@t) returning _sno", conn))
            {
                cmd.Parameters.AddWithValue("t", DateTime.Now);
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        private void SetOprMsgToDB(int id, ushort num, int[] oprNo, string[] oprMsg)
        {
            string sql = "";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.mondb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                try
                {
                    conn.Open();
                    cmd.Connection = conn;
                    StringBuilder sb = new StringBuilder("update operator set ");
                    // All five slots are written every time. With num 2, slots 1 and 2 take
                    // oprNo[0..1] and oprMsg[0..1], and slots 3 to 5 are cleared to 0 and empty
                    // text. Numbers are cast to short for the smallint columns.
                    for (int i = 0; i < 5; i++)
                    {
                        if (i > 0) sb.Append(", ");
                        sb.AppendFormat("_oprmno{0}=@no{0}, _oprmsg{0}=@msg{0}", i + 1);
                        cmd.Parameters.AddWithValue("no" + (i + 1), (short)(i < num ? oprNo[i] : 0));
                        cmd.Parameters.AddWithValue("msg" + (i + 1), (i < num ? oprMsg[i] : null) ?? "");
                    }
                    sb.Append(" where _id=@id");
                    cmd.Parameters.AddWithValue("id", id);
                    cmd.CommandText = sql = sb.ToString();
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                }
            }
        }

        /// <summary>
        /// almrecordへ1パス(0は操作メッセージ)分を記録する。最初の記録で状態変化時刻を作り、
        /// そのSNOをalarmTblIdに返す(InsertRecordTblが同じSNOで状態を記録する)。
        /// </summary>
        private void InsertAlarmTbl(int id, ref int alarmTblId, int pathNo, int[] no, string[] msg, string[] sub, bool isOprMsg)
        {
            string sql = "";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.recdb_name))
            {
                try
                {
                    conn.Open();
                    for (int i = 0; i < no.Length; i++)
                    {
                        // 操作メッセージは本文(sub)に付加文(msg)を足し、アラームはmsgが本文でsubがプレフィックス
                        string text = isOprMsg ? (sub[i] ?? "") + (msg[i] ?? "") : (msg[i] ?? "");
                        string prefix = isOprMsg ? "" : (sub[i] ?? "");
                        // An empty slot (number 0 and no text) is skipped, so a path with no
                        // alarms creates no change time at all.
                        if (no[i] == 0 && text.Length == 0)
                        {
                            continue;
                        }
                        // The first real entry creates the change time, and the rest reuse it.
                        // alarmTblId stays -1 when nothing was written.
                        if (alarmTblId == -1)
                        {
                            // sql is kept only for the error log.
                            sql = "insert into " + Constants.recchgtm_name + id;
                            alarmTblId = InsertChgtmRecord(conn, id);
                        }
                        using (NpgsqlCommand cmd = new NpgsqlCommand("insert into " + Constants.recalmtbl_name + id +
                               " (_chgtmsno, _pathno, _almno, _almprefix, _almmsg) values (@c, @p, @n, @pre, @m)", conn))
                        {
                            sql = cmd.CommandText;
                            cmd.Parameters.AddWithValue("c", alarmTblId);
                            cmd.Parameters.AddWithValue("p", (short)pathNo);
                            cmd.Parameters.AddWithValue("n", no[i]);
                            cmd.Parameters.AddWithValue("pre", prefix);
                            cmd.Parameters.AddWithValue("m", text);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                }
            }
        }

        // mstatus.alarmを3パス分(番号・本文・プレフィックス)で更新する
        private void UpdateAlarmTbl(int id, int[] no1, string[] msg1, string[] pre1, int[] no2, string[] msg2, string[] pre2,
                                    int[] no3, string[] msg3, string[] pre3)
        {
            string sql = "";
            int[][] no = { no1, no2, no3 };
            string[][] msg = { msg1, msg2, msg3 };
            string[][] pre = { pre1, pre2, pre3 };
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.mondb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                try
                {
                    conn.Open();
                    cmd.Connection = conn;
                    StringBuilder sb = new StringBuilder("update alarm set ");
                    for (int p = 0; p < 3; p++)
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            // Parameter names carry the path and slot; path 2 slot 3 uses @n2_3,
                            // @p2_3 and @m2_3. An array shorter than five leaves the remaining
                            // slots cleared.
                            string key = (p + 1) + "_" + (i + 1);
                            if (p > 0 || i > 0) sb.Append(", ");
                            sb.AppendFormat("_almp{0}no{1}=@n{2}, _almp{0}prefix{1}=@p{2}, _almp{0}msg{1}=@m{2}", p + 1, i + 1, key);
                            cmd.Parameters.AddWithValue("n" + key, i < no[p].Length ? no[p][i] : 0);
                            cmd.Parameters.AddWithValue("p" + key, (i < pre[p].Length ? pre[p][i] : null) ?? "");
                            cmd.Parameters.AddWithValue("m" + key, (i < msg[p].Length ? msg[p][i] : null) ?? "");
                        }
                    }
                    sb.Append(" where _id=@id");
                    cmd.Parameters.AddWithValue("id", id);
                    cmd.CommandText = sql = sb.ToString();
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                }
            }
        }

        /// <summary>
        /// 履歴を記録する: 状態(NCモード・段取り)変化でstsrecord、カウント変化でcntrecord、
        /// プログラム取得でsetrecord。すべて同じ状態変化時刻(chgtmrecord)に結び付ける。
        /// </summary>
        private void InsertRecordTbl(int id, ref int alarmTblId, bool isStateUpdate, bool isCntUpdate, bool isAliveComment,
                                     MonitoringData md, string[] prgName, string[] prgComment, short[] cycleTime, int[] totalTime)
        {
            string sql = "";
            // Running time is computed once and stored in both stsrecord and cntrecord.
            TimeSpan running = ToTimeSpan(totalTime[3], totalTime[2], totalTime[1], totalTime[0]);
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.recdb_name))
            {
                try
                {
                    conn.Open();
                    // Unlike InsertAlarmTbl, this creates a change time whenever none exists, even
                    // if all three flags are false.
                    if (alarmTblId == -1)
                    {
                        sql = "insert into " + Constants.recchgtm_name + id;
                        alarmTblId = InsertChgtmRecord(conn, id);
                    }
                    if (isStateUpdate)
                    {
                        using (NpgsqlCommand cmd = new NpgsqlCommand("insert into " + Constants.recststbl_name + id +
                               " (_chgtmsno, _status, _ctrlmode, _runningtime) values (@c, @s, @m, @r)", conn))
                        {
                            sql = cmd.CommandText;
                            cmd.Parameters.AddWithValue("c", alarmTblId);
                            cmd.Parameters.AddWithValue("s", md.status);
                            // Setting mode is stored as 1, otherwise 0.
                            cmd.Parameters.AddWithValue("m", (short)(md.isSettingMode ? 1 : 0));
                            cmd.Parameters.AddWithValue("r", running);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    if (isCntUpdate)
                    {
                        using (NpgsqlCommand cmd = new NpgsqlCommand("insert into " + Constants.reccnttbl_name + id +
                               " (_chgtmsno, _count, _cycletime, _preset, _runningtime) values (@c, @n, @t, @p, @r)", conn))
                        {
                            sql = cmd.CommandText;
                            cmd.Parameters.AddWithValue("c", alarmTblId);
                            cmd.Parameters.AddWithValue("n", md.count);
                            cmd.Parameters.AddWithValue("t", ToTimeSpan(cycleTime[3], cycleTime[2], cycleTime[1], cycleTime[0]));
                            cmd.Parameters.AddWithValue("p", md.preset);
                            cmd.Parameters.AddWithValue("r", running);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    if (isAliveComment)
                    {
                        using (NpgsqlCommand cmd = new NpgsqlCommand("insert into " + Constants.recsettbl_name + id +
                               " (_chgtmsno, _preset, _prgname1, _prgname2, _prgname3, _comment1, _comment2, _comment3)" +
                               " values (@c, @p, @n1, @n2, @n3, @c1, @c2, @c3)", conn))
                        {
                            sql = cmd.CommandText;
                            cmd.Parameters.AddWithValue("c", alarmTblId);
                            cmd.Parameters.AddWithValue("p", md.preset);
                            // prgName and prgComment are read at three positions, and null entries
                            // are stored as empty strings.
                            for (int i = 0; i < 3; i++)
                            {
                                cmd.Parameters.AddWithValue("n" + (i + 1), prgName[i] ?? "");
                                cmd.Parameters.AddWithValue("c" + (i + 1), prgComment[i] ?? "");
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                }
            }
        }

        /// <summary>
        /// informationの行を更新する。状態・モードは毎回、その他はupInfoで指定された項目だけ。
        /// 未接続(status -1)のときは状態だけを書く。
        /// </summary>
        private void UpdateInformationTbl(int id, MonitoringData md, string[] prgName, string[] prgComment, short[] cycleTime, int[] totalTime,
                                          BarChgCalcData barChgData, TlcSettingData tlcSetData, DateTime dt, UpInformationTable upInfo)
        {
            string sql = "";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.mondb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                try
                {
                    conn.Open();
                    cmd.Connection = conn;
                    List<string> set = new List<string>();
                    // Each column is added as col=@name, with the leading underscore dropped from
                    // the parameter name; for example, _count becomes _count=@count.
                    Action<string, object> add = (col, val) =>
                    {
                        set.Add(col + "=@" + col.TrimStart('_'));
                        cmd.Parameters.AddWithValue(col.TrimStart('_'), val);
                    };
                    add(Constants.ColStatus, md.status);
                    // The lamp column copies the status, except that StStop2 is shown as the stop
                    // lamp.
                    add(Constants.ColStsLamp, md.status == Constants.StStop2 ? Constants.StLmpStop : md.status);
                    add(Constants.ColNCMode, md.ncMode);
                    add(Constants.ColCtrlMode, (short)(md.isSettingMode ? 1 : 0));
                    add(Constants.ColStsLampMem, md.stsLampMem);
                    // An unconnected machine keeps its last count.
                    if (md.status != Constants.StNoConn)
                    {
                        add(Constants.ColCount, md.count);
                    }
                    if (upInfo.prgName)
                    {
                        add(Constants.ColPrgName1, prgName[0] ?? "");
                        add(Constants.ColPrgName2, prgName[1] ?? "");
                        add(Constants.ColPrgName3, prgName[2] ?? "");
                    }
                    if (upInfo.comment)
                    {
                        add(Constants.ColComment1, prgComment[0] ?? "");
                        add(Constants.ColComment2, prgComment[1] ?? "");
                        add(Constants.ColComment3, prgComment[2] ?? "");
                    }
                    if (upInfo.cntchgdttm) add(Constants.ColCntChgDtTm, dt);
                    if (upInfo.cycletime) add(Constants.ColCycleTime, ToTimeSpan(cycleTime[3], cycleTime[2], cycleTime[1], cycleTime[0]));
                    if (upInfo.runningtime) add(Constants.ColRunningTime, ToTimeSpan(totalTime[3], totalTime[2], totalTime[1], totalTime[0]));
                    if (upInfo.preset) add(Constants.ColPreset, md.preset);
                    if (upInfo.total) add(Constants.ColTotal, md.total);
                    if (upInfo.tlcdata)
                    {
                        add(Constants.ColStsCntr, barChgData.stscntr);
                        add(Constants.ColStsTlCntr, tlcSetData.ststlcntr);
                        add(Constants.ColStsTlcnstp, tlcSetData.ststlcnstp);
                        add(Constants.ColTlcnstpTmS, tlcSetData.tlcnstptms);
                        add(Constants.ColTlcnstpTmE, tlcSetData.tlcnstptme);
                        add(Constants.ColBarLength, barChgData.barlength);
                        add(Constants.ColRemnant, barChgData.remnant);
                        add(Constants.ColPartLength, barChgData.partlength);
                        add(Constants.ColCutoffWidth, barChgData.cutoffwidth);
                        add(Constants.ColNumpart, barChgData.numpart);
                        add(Constants.ColBarchgTime, barChgData.barchgtime);
                    }
                    cmd.Parameters.AddWithValue("id", id);
                    // The set list is never empty, because five columns are always added.
                    cmd.CommandText = sql = "update information set " + string.Join(", ", set) + " where _id=@id";
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                }
            }
        }

        /// <summary>
        /// infotlc_IDを読んだ工具寿命カウンタで入れ替える。1行は パス,種別,裏,カウンタ状態,予告有無,使用中,FCO,
        /// 工具番号,ID番号,プリセット,カウント,プリセット時間,カウント時間,1サイクル時間,予告値,1サイクル数,グループ番号,工具情報
        /// </summary>
        private void UpdateInfotlcTbl(int id, List<int[]> rows)
        {
            // cols follows the row layout in the summary, so row[i] is written to cols[i].
            string[] cols = { Constants.ColPathNo, Constants.ColType, Constants.ColBack, Constants.ColStsCntr, Constants.ColStsNotice,
                              Constants.ColUseTool, Constants.ColFco, Constants.ColNo, Constants.ColIdNo, Constants.ColPreset,
                              Constants.ColCount, Constants.ColPresetTime, Constants.ColCountTime, Constants.ColTimePCycle,
                              Constants.ColNotice, Constants.ColNumPCycle, Constants.ColGroupNo, Constants.ColToolInf };
            string sql = "";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.mondb_name))
            {
                try
                {
                    conn.Open();
                    // The delete and all inserts share one transaction. If any insert throws,
                    // Commit is never reached, the transaction is rolled back on dispose, and the
                    // old rows remain.
                    using (NpgsqlTransaction tran = conn.BeginTransaction())
                    {
                        using (NpgsqlCommand cmd = new NpgsqlCommand("delete from " + Constants.tlctbl_name + id, conn, tran))
                        {
                            sql = cmd.CommandText;
                            cmd.ExecuteNonQuery();
                        }
                        foreach (int[] row in rows)
                        {
                            using (NpgsqlCommand cmd = new NpgsqlCommand("insert into " + Constants.tlctbl_name + id + " (" + string.Join(", ", cols) +
                                   ") values (" + string.Join(", ", cols.Select(c => "@" + c.TrimStart('_'))) + ")", conn, tran))
                            {
                                sql = cmd.CommandText;
                                for (int i = 0; i < cols.Length; i++)
                                {
                                    // smallint列はshortで渡す
                                    bool isShort = i < 7;
                                    // The first seven entries, path through FCO, are the smallint
                                    // columns in the DDL.
                                    cmd.Parameters.AddWithValue(cols[i].TrimStart('_'), isShort ? (object)(short)row[i] : row[i]);
                                }
                                cmd.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                    }
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                }
            }
        }

        // 未接続になったことを履歴に記録する
        private void InsertRecordTblNoConnData(int id)
        {
            // Passing -1 makes a new change time. Only the state flag is set, so the default
            // unconnected status is recorded with zero running time.
            int chgtmSno = -1;
            MonitoringData md = new MonitoringData();
            InsertRecordTbl(id, ref chgtmSno, true, false, false, md, new string[3], new string[3], new short[4], new int[4]);
        }

        // 未接続の状態をmstatusに書く
        private void UpdateMstatusDBNoConnData(int id)
        {
            // A default MonitoringData and all-false flags write only status, lamp, NC mode,
            // control mode and lamp memory. Count and every other column keep their values.
            UpdateInformationTbl(id, new MonitoringData(), new string[3], new string[3], new short[4], new int[4],
                                 new BarChgCalcData(), new TlcSettingData(), DateTime.Now, new UpInformationTable());
        }

        // コレクタの生存時刻(mstatus.collectorstatus._time)
        private void UpdateCollectorStatus()
        {
            string sql = "";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.mondb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                try
                {
                    conn.Open();
                    cmd.Connection = conn;
                    // Creates the tables if needed, then deletes every row and inserts one with
                    // the current time, so collectorstatus keeps a single row.
                    cmd.CommandText = sql = SqlCmdMakeCollectorStatusTable();
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = sql = "delete from " + Constants.cltrsts_name + "; insert into " + Constants.cltrsts_name + " (_time) values (@t)";
                    cmd.Parameters.AddWithValue("t", DateTime.Now);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                }
            }
        }
    }
}
