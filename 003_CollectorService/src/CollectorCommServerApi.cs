/*
 * Collection-control part of the collector service, run as one shared instance that accepts
 * concurrent calls. ServiceStart reloads registered machines and parameters from the settings
 * database and starts notification. MonitoringStart connects the NC machines, splits them into
 * slices of unitNum, and starts one polling thread per slice, a CSV thread when CSV machines
 * exist, and a reconnect thread. Machines live in parallel lists that share one index. Failed
 * connections go to reconnectList, which the reconnect thread retries every retrySpan seconds
 * until that machine's count in reconnect runs out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using Npgsql;
using NotifyData;
using ApManager;
using CollectorServiceApi;
using StarGate;

namespace CollectorService
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single)]
    public partial class CollectorCommServer
    {
        // 起動後の最初の収集が一巡するまでtrue (Notifyはその間チェックしない)
        public static bool firstStart = true;

        /// <summary>
        /// The lists below are parallel: index i in each one describes the same registermcn row, in
        /// _sno order. ReadRegistData rebuilds them together. handleList[i] is the connection
        /// handle, and 0 means not connected.
        /// </summary>
        private List<int> idList = new List<int>();
        private List<string> groupList = new List<string>();
        private List<string> group2List = new List<string>();
        private List<string> machineList = new List<string>();
        private List<string> ipList = new List<string>();
        private List<int> portList = new List<int>();
        private List<string> ncmakerList = new List<string>();
        private List<string> ncmodelList = new List<string>();
        private List<ushort> handleList = new List<ushort>();
        /// <summary>
        /// ReadRegistData sizes curMcn and reconnect to the machine count. reconnect[i] holds the
        /// retries left for machine i.
        /// </summary>
        private CurrentMachine[] curMcn = new CurrentMachine[0];
        private int[] reconnect = new int[0];
        private List<int> reconnectList = new List<int>();
        private CsvDefine csvDefine = new CsvDefine();

        private int timeout = 3;            // NC機器のタイムアウト時間
        private int interval = 3000;        // 収集間隔[ms]
        private int retryNum = 3;           // 再接続回数 (ContinueRetryは無制限)
        private int retrySpan = 300;        // 再接続間隔[s]
        private int unitNum = 10;           // 1スレッドで収集する機器の台数

        /// <summary>
        /// moniSts moves Loading to Stop in ServiceStart, Stop to Staring to Run in
        /// MonitoringStart, and Run to Stopping to Stop in MonitoringStop.
        /// </summary>
        private short moniSts = Constants.moniStsLoading;
        /// <summary>
        /// isRunning is 1 while the collection threads should keep looping. It is an int so that
        /// Interlocked.Exchange can set it; the threads check it between steps.
        /// </summary>
        private int isRunning;
        /// <summary>
        /// Number of slice threads that have not yet finished their first pass.
        /// </summary>
        private int firstPassLeft;
        private List<Thread> threadList = new List<Thread>();
        /// <summary>
        /// lockObjectMoni serializes start and stop. lockObjectReconnect guards reconnectList,
        /// which the reconnect thread and the API calls both use.
        /// </summary>
        private readonly object lockObjectMoni = new object();
        private readonly object lockObjectReconnect = new object();

        private Notify notify;
        private LicenseStatus licStatus;

        public CollectorCommServer()
        {
            // A nonzero result is only logged; construction continues.
            short ret = SG.InitializeSG();
            if (ret != 0) DoLog("Err SG func=InitializeSG alm=" + ret);
        }

        //----------------------------------------------------------------------
        // サービスの起動/停止

        // 登録機器でmstatus/mrecordを作りなおし、通知を開始する
        public bool ServiceStart()
        {
            moniSts = Constants.moniStsLoading;
            // InitNCListDatabaseが切るmstatusのセッションをプールに残さない(同じプロセスでの再起動)
            NpgsqlConnection.ClearAllPools();
            // The && chain stops at the first failed step, but moniSts still becomes Stop and
            // notification still starts. The return value only tells the caller whether all four
            // steps succeeded.
            bool ret = ReadRegistData() && ReadCommonData() && InitNCListDatabase() && InitMonitorDatabase();
            moniSts = Constants.moniStsStop;

            // A new Notify is created on each start, and StartNotify runs only if Init succeeds.
            notify = new Notify();
            if (notify.Init())
            {
                notify.StartNotify();
            }
            return ret;
        }

        public void ServiceStop()
        {
            // MonitoringStop returns 1 without doing anything when collection is not running, so
            // this can be called in any state.
            MonitoringStop();
            if (notify != null) notify.StopNotify();
        }

        // msetting.registermcnから登録機器を読む
        private bool ReadRegistData()
        {
            string sql = "select _id, _group, _group2, _name, _ipaddress, _portno, _ncmaker, _ncmodel from registermcn order by _sno asc";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.setdb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                try
                {
                    conn.Open();
                    // All nine lists are cleared together before reading, so they stay parallel.
                    idList.Clear(); groupList.Clear(); group2List.Clear(); machineList.Clear();
                    ipList.Clear(); portList.Clear(); ncmakerList.Clear(); ncmodelList.Clear(); handleList.Clear();
                    using (NpgsqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            idList.Add(Convert.ToInt32(dr["_id"]));
                            groupList.Add(dr["_group"].ToString());
                            group2List.Add(dr["_group2"].ToString());
                            machineList.Add(dr["_name"].ToString());
                            ipList.Add(dr["_ipaddress"].ToString());
                            portList.Add(Convert.ToInt32(dr["_portno"]));
                            ncmakerList.Add(dr["_ncmaker"].ToString());
                            ncmodelList.Add(dr["_ncmodel"].ToString());
                            // Every machine starts out unconnected.
                            handleList.Add(0);
                        }
                    }
                    // Each machine gets a fresh CurrentMachine in the unconnected state. The
                    // reconnect counts start at 0, and the pending list is emptied because the old
                    // indexes no longer refer to the same rows.
                    curMcn = idList.Select(x => new CurrentMachine()).ToArray();
                    reconnect = new int[idList.Count];
                    lock (lockObjectReconnect) reconnectList.Clear();
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                    return false;
                }
            }
            return true;
        }

        // msetting.commonから接続パラメータを読む
        private bool ReadCommonData()
        {
            string sql = "select _timeout, _interval, _retrynum, _retryspan, _unitnum from common";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.setdb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                try
                {
                    conn.Open();
                    using (NpgsqlDataReader dr = cmd.ExecuteReader())
                    {
                        // An empty common table returns false and leaves the previous parameters
                        // in place.
                        if (!dr.Read()) return false;
                        timeout = Convert.ToInt32(dr["_timeout"]);
                        interval = Convert.ToInt32(dr["_interval"]);
                        retryNum = Convert.ToInt32(dr["_retrynum"]);
                        retrySpan = Convert.ToInt32(dr["_retryspan"]);
                        unitNum = Convert.ToInt32(dr["_unitnum"]);
                    }
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                    return false;
                }
            }
            return true;
        }

        //----------------------------------------------------------------------
        // 収集スレッド

        // 収集対象(N/M・CSV以外)か
        private bool IsNcMachine(int index)
        {
            // Machines whose maker is NM or CSV are not polled over an NC connection. Every other
            // maker is, even one that DeviceOf does not recognise.
            return !ncmakerList[index].Equals(Constants.NM) && !ncmakerList[index].Equals(Constants.CSV);
        }

        // 分割したスリープ。停止されたらfalse
        private bool SleepWhileRunning(int ms)
        {
            // Sleeps in steps of at most 100 ms, so a stop is noticed within about 100 ms. For
            // example, ms=250 sleeps 100, 100, then 50. A zero or negative ms skips the loop and
            // just reports isRunning.
            for (int slept = 0; slept < ms; slept += 100)
            {
                if (isRunning == 0) return false;
                Thread.Sleep(Math.Min(100, ms - slept));
            }
            return isRunning == 1;
        }

        // unitNum台ずつの収集ループ
        private void MonitoringLoop(object param)
        {
            // pos is {first index, last index}, both inclusive, as built by MonitoringStart.
            int[] pos = (int[])param;
            bool first = true;
            Stopwatch sw = new Stopwatch();
            while (isRunning == 1)
            {
                sw.Restart();
                SetInfoToDB(pos[0], pos[1]);
                if (first)
                {
                    first = false;
                    // Only each thread's first pass decrements the counter. The thread that brings
                    // firstPassLeft to 0 clears firstStart.
                    if (Interlocked.Decrement(ref firstPassLeft) == 0) firstStart = false;
                }
                // Waits out the rest of the interval. With interval 3000 and a 1200 ms pass, it
                // sleeps 1800 ms. A pass longer than the interval gives a negative wait, and the
                // next pass starts at once.
                if (!SleepWhileRunning(interval - (int)sw.ElapsedMilliseconds)) break;
            }
        }

        // 生存時刻の更新と再接続
        private void ReconnectLoop()
        {
            // Writes the liveness time every interval. A reconnect pass runs once at least
            // retrySpan seconds have passed. The stopwatch starts with the thread, so the first
            // pass waits a full span.
            Stopwatch sw = Stopwatch.StartNew();
            while (isRunning == 1)
            {
                UpdateCollectorStatus();
                // The 1000L keeps the product in long; for example, retrySpan 300 gives 300000 ms.
                if (sw.ElapsedMilliseconds >= retrySpan * 1000L)
                {
                    ReconnectPass();
                    sw.Restart();
                }
                if (!SleepWhileRunning(interval)) break;
            }
        }

        /// <summary>
        /// Maps the maker string to the device code passed to ConnectNC. 0 means unsupported.
        /// </summary>
        private short DeviceOf(string ncmaker)
        {
            switch (ncmaker)
            {
                case Constants.FANUC: return 1;
                case Constants.MITSUBISHI: return 2;
                case Constants.FANUC_OC: return 3;
                case Constants.MITSUBISHI_OC: return 4;
                default: return 0;
            }
        }

        // 1台接続する
        private bool ConnectMachine(int index)
        {
            ushort hndl;
            short device = DeviceOf(ncmakerList[index]);
            // An unknown maker fails without any connection attempt.
            if (device == 0) return false;
            // A machine that is already connected counts as success, so repeated calls do not open
            // a second handle.
            if (handleList[index] != 0) return true;

            short ret = SG.ConnectNC(ipList[index], (ushort)portList[index], timeout, device, out hndl);
            // A nonzero return or a zero handle counts as failure, because handle 0 is the list's
            // marker for unconnected.
            if (ret != 0 || hndl == 0)
            {
                DoLog(index, "Connect Error SG_ret=" + ret);
                return false;
            }
            DoLog(index, "Connect Handle=" + hndl);
            // On success, the comparison state is reset, the retry budget is refilled, and the
            // machine leaves the reconnect list.
            curMcn[index].Init();
            handleList[index] = hndl;
            reconnect[index] = retryNum;
            lock (lockObjectReconnect) reconnectList.Remove(index);
            return true;
        }

        private void AddReconnectList(int index)
        {
            lock (lockObjectReconnect)
            {
                // A machine is added only if absent, so it appears at most once.
                if (!reconnectList.Contains(index)) reconnectList.Add(index);
            }
        }

        // 再接続待ちの機器を1回ずつ接続し、回数を使い切ったらリストから外す(切断扱い)
        private void ReconnectPass()
        {
            int[] list;
            // The pass works on a copy, because ConnectMachine removes entries from the live list
            // while this loop runs.
            lock (lockObjectReconnect) list = reconnectList.ToArray();
            foreach (int index in list)
            {
                if (ConnectMachine(index)) continue;
                // A count equal to ContinueRetry is not decremented. Otherwise, for example,
                // retryNum 3 drops the machine after three failed passes (3, 2, 1, 0).
                if (reconnect[index] != Constants.ContinueRetry)
                {
                    reconnect[index]--;
                }
                if (reconnect[index] <= 0)
                {
                    lock (lockObjectReconnect) reconnectList.Remove(index);
                    // A dropped machine that is still unconnected is what GetDisconnectList
                    // reports.
                    DoLog(index, "Reconnect retry over");
                }
            }
        }

        // 指定機器を接続。失敗した機器は再接続待ちへ (収集中のみ)
        private short ConnectList(IEnumerable<int> indexes, bool wait)
        {
            short ret = 0;
            // Works only while running or during MonitoringStart (moniStsStaring). Otherwise it
            // returns -1 and changes nothing.
            if (isRunning == 0 && moniSts != Constants.moniStsStaring) return -1;
            foreach (int index in indexes)
            {
                if (!IsNcMachine(index)) continue;
                // Every requested machine gets a full retry budget again, even one that was
                // already given up.
                reconnect[index] = retryNum;
                // With wait, a connection is tried now, and only a failure queues the machine.
                // Without wait, nothing is tried here: every machine still at handle 0 is queued
                // for the reconnect thread, and 0 is returned.
                if (!wait || !ConnectMachine(index))
                {
                    if (handleList[index] == 0)
                    {
                        AddReconnectList(index);
                        // -1 marks that some machine failed, but the loop carries on with the
                        // rest.
                        if (wait) ret = -1;
                    }
                }
            }
            return ret;
        }

        private IEnumerable<int> IndexesOf(List<int> mId)
        {
            // Turns service ids into list positions. Unknown ids, and a null list, are dropped
            // silently.
            return (mId ?? new List<int>()).Select(id => idList.IndexOf(id)).Where(i => i >= 0).ToList();
        }

        private McnInfo McnInfoOf(int index)
        {
            return new McnInfo(idList[index], machineList[index], groupList[index], group2List[index]);
        }

        //----------------------------------------------------------------------
        // ICollector

        // 収集開始: 0=開始 1=収集中 -1=失敗
        public short MonitoringStart()
        {
            lock (lockObjectMoni)
            {
                // If already running, it returns 1 without rereading anything.
                if (moniSts == Constants.moniStsRun) return 1;
                moniSts = Constants.moniStsStaring;
                // Registrations and parameters are reloaded on every start, so edits made while
                // stopped take effect. Any failure returns the state to Stop and reports -1.
                if (!ReadRegistData() || !ReadCommonData() || !InitMonitorDatabase() || !InitRecordDatabase())
                {
                    moniSts = Constants.moniStsStop;
                    return -1;
                }
                firstStart = true;
                // The result of the initial connect is ignored; failed machines are already queued
                // for the reconnect thread.
                ConnectList(Enumerable.Range(0, idList.Count), true);

                // isRunning must be 1 before the threads start, or their loops would exit at once.
                Interlocked.Exchange(ref isRunning, 1);
                int startPos;
                List<int[]> slices = new List<int[]>();
                // Builds slices of unitNum machines. With 23 machines and unitNum 10, the loop
                // adds {0,9} and {10,19} and stops at 20, and the tail check adds {20,22}. With
                // exactly 20 machines, the loop adds {0,9} and stops at 10, since 10+10 is not
                // below 20, and the tail adds {10,19}.
                for (startPos = 0; startPos + unitNum < idList.Count; startPos += unitNum)
                {
                    slices.Add(new int[] { startPos, startPos + unitNum - 1 });
                }
                if (startPos <= idList.Count - 1)
                {
                    slices.Add(new int[] { startPos, idList.Count - 1 });
                }
                // Set before any thread starts, so their decrements count down from the slice
                // total. With no machines, no thread would clear firstStart, so it is cleared
                // here.
                firstPassLeft = slices.Count;
                if (slices.Count == 0) firstStart = false;
                foreach (int[] slice in slices)
                {
                    Thread t = new Thread(MonitoringLoop);
                    t.IsBackground = true;
                    threadList.Add(t);
                    t.Start(slice);
                }
                // The CSV thread exists only if some registered machine has the CSV maker.
                if (ncmakerList.Contains(Constants.CSV))
                {
                    Thread c = new Thread(CsvMonitoringLoop);
                    c.IsBackground = true;
                    threadList.Add(c);
                    c.Start();
                }
                // The reconnect thread always runs, because it also writes the liveness time.
                Thread r = new Thread(ReconnectLoop);
                r.IsBackground = true;
                threadList.Add(r);
                r.Start();

                // Run is set only after all threads have started, while the lock is still held.
                moniSts = Constants.moniStsRun;
                DoLog("Monitoring start");
                return 0;
            }
        }

        // 収集停止: 0=停止 1=停止中
        public short MonitoringStop()
        {
            lock (lockObjectMoni)
            {
                // Only the Run state can be stopped; any other state returns 1.
                if (moniSts != Constants.moniStsRun) return 1;
                moniSts = Constants.moniStsStopping;
                // Clearing isRunning lets each loop exit within about 100 ms. Join waits for all
                // the threads before the handles are released, so no loop is still using a handle.
                Interlocked.Exchange(ref isRunning, 0);
                foreach (Thread t in threadList) t.Join();
                threadList.Clear();
                for (int i = 0; i < idList.Count; i++)
                {
                    if (handleList[i] != 0)
                    {
                        SG.DisconnectNC(handleList[i]);
                        handleList[i] = 0;
                    }
                    // Every machine except NM ones has its mstatus row rewritten to the
                    // unconnected state, CSV machines included.
                    if (!ncmakerList[i].Equals(Constants.NM)) UpdateMstatusDBNoConnData(idList[i]);
                    curMcn[i].Init();
                }
                lock (lockObjectReconnect) reconnectList.Clear();
                moniSts = Constants.moniStsStop;
                DoLog("Monitoring stop");
                return 0;
            }
        }

        // 指定機器と接続: 0=すべて接続 -1=再接続待ちあり(または収集していない)
        public short Conn(List<int> mId)
        {
            return ConnectList(IndexesOf(mId), true);
        }

        public short AllConn()
        {
            return ConnectList(Enumerable.Range(0, idList.Count), true);
        }

        // パブリックコネクション: 再接続スレッドに接続させる(待たない)
        public short Conn2(List<int> mId)
        {
            return ConnectList(IndexesOf(mId), false);
        }

        public short AllConn2()
        {
            return ConnectList(Enumerable.Range(0, idList.Count), false);
        }

        // 再接続待ちの機器
        public bool GetReconnectList(out List<McnInfo> list)
        {
            lock (lockObjectReconnect)
            {
                // Copied under the lock, so the reconnect thread cannot change the list mid-copy.
                list = reconnectList.Select(McnInfoOf).ToList();
            }
            return true;
        }

        // 再接続をあきらめた(未接続で再接続待ちでない)機器
        public bool GetDisconnectList(out List<McnInfo> list)
        {
            list = new List<McnInfo>();
            // Outside Run, all handles are 0, and every machine would look given up; so the list
            // is returned empty.
            if (moniSts != Constants.moniStsRun) return true;
            lock (lockObjectReconnect)
            {
                for (int i = 0; i < idList.Count; i++)
                {
                    if (IsNcMachine(i) && handleList[i] == 0 && !reconnectList.Contains(i))
                    {
                        list.Add(McnInfoOf(i));
                    }
                }
            }
            return true;
        }

        // 接続パラメータを設定: 0=設定 -1=範囲外 -2=DB失敗
        public short Set(ParamData param)
        {
            // Checks values before touching the database. retryNum may range from 0 up to
            // ContinueRetry, and the other values must be at least 1. A null param also gives -1.
            if (param == null || param._timeout < 1 || param._interval < 1 || param._retryNum < 0 ||
                param._retryNum > Constants.ContinueRetry || param._retrySpan < 1 || param._unitNum < 1)
            {
                return -1;
            }
            string sql = "update common set _timeout=@t, _interval=@i, _retrynum=@rn, _retryspan=@rs, _unitnum=@u";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.setdb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                try
                {
                    conn.Open();
                    cmd.Parameters.AddWithValue("t", param._timeout);
                    cmd.Parameters.AddWithValue("i", param._interval);
                    cmd.Parameters.AddWithValue("rn", param._retryNum);
                    cmd.Parameters.AddWithValue("rs", param._retrySpan);
                    cmd.Parameters.AddWithValue("u", param._unitNum);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                    return -2;
                }
            }
            // The fields change only after the update succeeds. Running loops pick up interval and
            // retrySpan on their next turn, and timeout applies to the next connection. unitNum
            // takes effect only at the next MonitoringStart, because the slices are fixed there.
            timeout = param._timeout;
            interval = param._interval;
            retryNum = param._retryNum;
            retrySpan = param._retrySpan;
            unitNum = param._unitNum;
            if (notify != null) notify.ReConstructCommonData();
            return 0;
        }

        // 接続NGの機器を登録から削除して作りなおす: 0=成功 -1=失敗
        public short UpdateRegistmachine(List<int> delidList)
        {
            // Collection is stopped around the change, because the parallel lists and thread
            // slices depend on the registered set. It is restarted only if it was running.
            bool wasRunning = moniSts == Constants.moniStsRun;
            if (wasRunning) MonitoringStop();
            string sql = "delete from registermcn where _id = any(@ids)";
            using (NpgsqlConnection conn = new NpgsqlConnection(connStr + Constants.setdb_name))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                try
                {
                    conn.Open();
                    // The ids are sent as one array for = any(@ids). A null list deletes nothing.
                    cmd.Parameters.AddWithValue("ids", (delidList ?? new List<int>()).ToArray());
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, sql, conn.Database);
                    return -1;
                }
            }
            // After the delete, the lists are reread, mstatus is rebuilt for the new set, Notify's
            // machine data is refreshed, and collection restarts.
            if (!ReadRegistData()) return -1;
            ReInitNCListDatabase();
            if (notify != null) notify.ReConstructMachineData();
            if (wasRunning) MonitoringStart();
            return 0;
        }

        // ライセンスチェック (結果はGetLicenseDataで返す)
        public void ChkLicense()
        {
            AppLicenseManager lic = new AppLicenseManager(Constants.AppIdCollector, Constants.LicDispString);
            LicenseStatus sts;
            lic.CheckLicense(out sts);
            // Stored for GetLicenseData.
            licStatus = sts;
        }

        public void GetLicenseData(out LicenseData data)
        {
            // Runs the license check on first use if ChkLicense has not yet run.
            if (licStatus == null) ChkLicense();
            data = new LicenseData();
            data._statusNumber = licStatus.StatusNumber;
            data._errorNum = licStatus.ErrorNum;
            data._expDate = licStatus.ExpDate;
        }

        // [開始/停止]ボタンが「開始」か
        public bool GetIsBtnStart()
        {
            // True only in the Stop state; during Loading, Staring or Stopping it is false.
            return moniSts == Constants.moniStsStop;
        }

        public short GetMonitoringStatus()
        {
            return moniSts;
        }
    }
}
