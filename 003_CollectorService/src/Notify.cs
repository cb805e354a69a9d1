/*
 * Watches the status records of registered controllers in PostgreSQL and sends alert mails through
 * MimeKit when a machine enters status 10 or 11, or drops to status -1 right after status 20.
 * CheckSettingDB prepares the notifysetting database and reads the recipients. Init and
 * StartNotify then load registrations from msetting, merge recipients by id and group, and split
 * machineList into background threads of unitNum machines each. Each thread polls its machines
 * every interval milliseconds and keeps per-machine state (isNotify, isRetry, retryNum, handle) on
 * the shared NotifyMachineData objects. isThreadRunning is the shared stop signal, and StopNotify
 * must join the threads before machineList is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Diagnostics;
using StarGate;

using Npgsql;

using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MimeKit;

using NotifyData;


namespace CollectorService
{
    class Notify
    {
        /// <summary>
        /// Rebuilt by GetRegistData. The worker threads hold references to these same objects, so
        /// it must not be rebuilt while they run. Before the first GetRegistData it holds only the
        /// id and addressto entries that ReadMachineData read from nmachine.
        /// </summary>
        public List<NotifyMachineData> machineList { get; set; }		//通知のための機会データリスト
        /// <summary>
        /// Holds one entry per distinct (name, name2) pair once MakeGroupData has run, and
        /// MakeAddressTo uses the first matching entry to add group recipients. It is seeded from
        /// ngroup by ReadGroupData, and that seed is what MakeGroupData carries addressto over
        /// from.
        /// </summary>
        public List<NotifyGroupData> groupList { get; set; }		//通知のためのグループデータ(あて先）
        /// <summary>
        /// Filled by ReadCommonData from ncommon. Its values from before that read also become
        /// column defaults when AddCol adds a missing column, because CheckSettingDB runs AddCol
        /// before ReadCommonData.
        /// </summary>
        public NotifySettings settings { get; set; }		//共通設定
        public NotifyCommon nc = new NotifyCommon();
        /// <summary>
        /// Holds the threads started by StartNotify. StopNotify joins every one of them and then
        /// clears the list.
        /// </summary>
        private List<Thread> threadList = new List<Thread>();

        /// <summary>
        /// Passed as the timeout argument of SG.ConnectNC in ConnectNC, and replaced from the
        /// common table by GetCommonDataDB.
        /// </summary>
        private int timeout = 3;            //NC機器のタイムアウト時間
        /// <summary>
        /// Target length of one polling cycle in milliseconds. NotifyMonitoringLoop reads it on
        /// every cycle, so a value reloaded by ReConstructCommonData applies from the next cycle
        /// on.
        /// </summary>
        private int interval = 3000;        //NC機器のアクセス間隔
        /// <summary>
        /// Read only when StartNotify partitions machineList, so a changed value takes effect at
        /// the next start. With 0 the partition loop in StartNotify never advances startPos.
        /// </summary>
        private int unitNum = 10;           //1スレッドで管理するNC機器の台数
        private int retryNum = 3;           //メール送信失敗時のリトライ数
        private int retrySpan = 300;        //メール送信失敗時のリトライ間隔
        /// <summary>
        /// Both flags are 0 until the matching load succeeds and 1 afterwards. Init and StartNotify
        /// load only while a flag is 0, and the Reconstruct methods reset it to force a reload.
        /// NotifyMonitoringLoop also requires isGetRegistData to be 1 before it checks any machine.
        /// </summary>
        private int isGetRegistData;
        private int isGetCommonData;
        /// <summary>
        /// Is 1 while the worker loops should run. StartNotify sets it to 1 and StopNotify to 0.
        /// The loops test it at the top of each cycle, before each machine and between sleep
        /// slices, and ReConstructMachineData reads it to decide whether to restart the threads.
        /// </summary>
        public int isThreadRunning;

        /// <summary>
        /// Touches no database. Init has to run before StartNotify, so that CheckSettingDB fills
        /// settings and the seed recipient lists first.
        /// </summary>
        public Notify()
        {
            nc.DoLog("Notify start");
            machineList = new List<NotifyMachineData>();
            groupList = new List<NotifyGroupData>();
            settings = new NotifySettings();
        }

        /// <summary>
        /// Prepares and reads the notifysetting database, copies the certificate flag read there
        /// into nc, and then loads registrations and common data unless they are already loaded. It
        /// returns false at the first failing step.
        /// </summary>
        public bool Init()
        {
            if (!CheckSettingDB()) return false;

            nc.isNoCheckCertification = settings.isNoCheckCertification;

            // The flag is set only after a successful load, so a failed load leaves it at 0 and
            // the next Init or StartNotify tries again.
            if (isGetRegistData == 0)
            {
                if (GetRegistData())
                {
                    Interlocked.Exchange(ref isGetRegistData, 1);
                }
                else
                {
                    nc.DoLog("Failed GetRegistData() Func=StartNotify()");
                    return false;
                }
            }
            if (isGetCommonData == 0)
            {
                if (GetCommonDataDB())
                {
                    Interlocked.Exchange(ref isGetCommonData, 1);
                }
                else
                {
                    nc.DoLog("Failed GetDBCommonData() Func=StartNotify()");
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 通知の処理を開始する
        /// </summary>
        /// <returns></returns>
        public bool StartNotify()
        {
            // Repeats Init's loading so that a load which failed in Init, or was reset by a
            // Reconstruct method, is retried here. Data that is already loaded is not read again.
            if (isGetRegistData == 0)
            {
                if (GetRegistData())
                {
                    Interlocked.Exchange(ref isGetRegistData, 1);
                }
                else
                {
                    nc.DoLog("Failed GetRegistData() Func=StartNotify()");
                    return false;
                }
            }
            if (isGetCommonData == 0)
            {
                if (GetCommonDataDB())
                {
                    Interlocked.Exchange(ref isGetCommonData, 1);
                }
                else
                {
                    nc.DoLog("Failed GetDBCommonData() Func=StartNotify()");
                    return false;
                }
            }


            // Set before any thread starts, because a thread that saw 0 at its first check would
            // exit immediately.
            Interlocked.Exchange(ref isThreadRunning, 1);

            int startPos;

            Thread t = null;
            // Hands out full blocks of unitNum machines as long as a full block still leaves
            // machines after it. Example with 25 machines and unitNum 10: blocks [0,9] and [10,19]
            // start here, the loop stops at startPos 20, and the tail check below starts [20,24].
            // With exactly 20 machines only [0,9] starts here, and [10,19] comes from the tail
            // check.
            for (startPos = 0; startPos + unitNum < machineList.Count; startPos += unitNum)
            {
                // Inclusive start and end indexes into machineList, unpacked by
                // NotifyMonitoringLoop.
                int[] param = { startPos, startPos + unitNum - 1 };
                t = new Thread(NotifyMonitoringLoop);
                t.IsBackground = true;
                // ManagedThreadId is already assigned before Start, so each thread name carries a
                // distinct number.
                t.Name = "NotifyMonitoringLoop" + t.ManagedThreadId.ToString();
                // Copies the starting thread's UI culture, which MakeEMailDateTimeStr reads on the
                // worker to choose the date format of alert mails.
                t.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                threadList.Add(t);
                t.Start(param);
            }
            // Starts the last, possibly shorter, block. With an empty machineList startPos is 0
            // and 0 <= -1 fails, so no thread starts and the method still returns true.
            if (startPos <= machineList.Count - 1)
            {
                int[] param = { startPos, machineList.Count - 1 };
                t = new Thread(NotifyMonitoringLoop);
                t.IsBackground = true;
                t.Name = "NotifyMonitoringLoop" + t.ManagedThreadId.ToString();
                t.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                threadList.Add(t);
                t.Start(param);
            }

            return true;
        }

        /// <summary>
        /// 機会データの再取得
        /// </summary>
        public void ReConstructMachineData()
        {
            // Samples isThreadRunning once, so threads stopped here are started again only if they
            // were running before the call.
            bool isInitRunning = false;
            if (isThreadRunning == 1)
                isInitRunning = true;

            // The threads must be joined first, because GetRegistData clears and refills
            // machineList and moves open handles between objects that the running loops still use.
            if (isInitRunning) StopNotify();

            Interlocked.Exchange(ref isGetRegistData, 0);
            nc.DoLog("isGetRegistData=0");

            if (GetRegistData())
            {
                Interlocked.Exchange(ref isGetRegistData, 1);
            }
            else
            {
                nc.DoLog("Failed GetRegistData() Func=ReConstructMachineData");
                // On failure the method returns before StartNotify, so threads stopped above stay
                // stopped. isGetRegistData stays 0, which lets the next StartNotify retry the
                // load.
                return;
            }
            // StartNotify finds both load flags already at 1 here, so it only partitions the new
            // machineList into threads.
            if (isInitRunning) StartNotify();
        }

        /// <summary>
        /// 共通情報の再取得
        /// </summary>
        public void ReConstructCommonData()
        {
            // Does not stop the threads. The new interval is used from the next cycle, the timeout
            // at the next ConnectNC, and unitNum only at the next StartNotify. On failure the flag
            // stays 0, and StartNotify retries the load.
            Interlocked.Exchange(ref isGetCommonData, 0);
            nc.DoLog("isGetCommonData=0");

            if (GetCommonDataDB())
            {
                Interlocked.Exchange(ref isGetCommonData, 1);
                nc.DoLog("Sucess GetDBCommonData()");
            }
            else
            {
                nc.DoLog("Failed GetDBCommonData()");
            }
        }

        /// <summary>
        /// 通知の処理を停止する
        /// </summary>
        public void StopNotify()
        {
            // Clearing the flag first lets every loop leave at its next check. Join then waits for
            // each thread, including its finally block, which closes the controller connections.
            Interlocked.Exchange(ref isThreadRunning, 0);
            JoinAllThread();
            // Cleared so that the next StartNotify tracks only the threads it starts itself.
            threadList.Clear();
        }

        /// <summary>
        /// スレッドが全て終了するまで待機
        /// </summary>
        private void JoinAllThread()
        {
            // Join has no timeout, so this returns only after each loop has finished the
            // CheckMachine call in progress, whose database and controller calls can take time.
            foreach (Thread t in threadList)
            {
                t.Join();
            }
        }

        /// <summary>
        /// NCの通信スレッド
        /// </summary>
        /// <param name="param"></param>
        private void NotifyMonitoringLoop(object param)
        {
            // Expects the two-element int[] built by StartNotify. Both ends of the range are
            // inclusive.
            int[] pos = param as int[];
            int startPos = pos[0];
            int endPos = pos[1];
            int sleepMs;
            // Holds references to the shared NotifyMachineData objects, so state set here is the
            // same state seen through machineList.
            List<NotifyMachineData> tmpList = new List<NotifyMachineData>();
            Stopwatch updateElapse = new Stopwatch();

            for (int pos2 = startPos; pos2 <= endPos; pos2++)
			{
                tmpList.Add(machineList[pos2]);
            }

            try
            {
                while (true)
                {
                    if (isThreadRunning != 1) break;
                    updateElapse.Restart();

                    // No machine is checked while CollectorCommServer.firstStart is true, before
                    // registrations are loaded, or when notifications are disabled in ncommon. The
                    // cycle still sleeps, so the thread keeps re-testing these conditions.
                    if (!CollectorCommServer.firstStart && isGetRegistData == 1 && settings.isEnableNotify)
                    {
                        foreach (NotifyMachineData mData in tmpList)
                        {
                            if (isThreadRunning == 0) return;
                            // Machines whose combined recipient string came out empty in
                            // SetAddressToSendData are skipped entirely.
                            if (mData.addresstoSend.Length > 0)
                            {
                                // Each call handles one machine completely, including the mail and
                                // retry bookkeeping. Calls run one after another, so a slow
                                // machine delays the rest of its block.
                                CheckMachine(mData);
                            }
                        }
                    }

                    updateElapse.Stop();
                    // Subtracts the time the pass took from the cycle. With interval 3000 and a
                    // pass of 1250 ms, sleepMs is 1750. When a pass takes interval or longer,
                    // nothing sleeps and the next pass starts at once.
                    sleepMs = interval - (int)updateElapse.ElapsedMilliseconds;//経過時間によるスリープ時間の補正
                    if (sleepMs > 0)
                    {
                        int step = 100;//ms単位
                        int divCount;
                        int remainder;
                        //スリープ中に終了された時にすぐに反応するように分割してスリープする
                        divCount = Math.DivRem(sleepMs, step, out remainder);
                        // 1750 ms splits into 17 slices of 100 ms plus a remainder of 50. The flag
                        // is tested before each slice, so a sleeping thread ends roughly within
                        // one slice plus the remainder after StopNotify.
                        for (int i = 0; i < divCount; i++)
                        {
                            if (isThreadRunning == 0) return;
                            Thread.Sleep(step);
                        }
                        Thread.Sleep(remainder);
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and exceptions. It closes the
                // connections of this block and sets isNotify, so these machines send nothing more
                // until a status 20 reading sets isNotify back to false.
                foreach (NotifyMachineData mData in tmpList)
                {
                    DisconnectNC(mData);
                    mData.isNotify = true;
                }
            }
        }

        /// <summary>
        /// メール送信時間かどうかを判断する
        /// </summary>
        private bool ChkMailSendTime()
        {
			// Tests the current time of day against the send window from ncommon. The bounds keep
			// only hours and minutes, while the current time keeps its seconds, and both bounds
			// are excluded.
			bool isSendTime = false;
            TimeSpan nowDT;
            TimeSpan startDT;
            TimeSpan endDT;
            DateTime nowDate = DateTime.Now;
            int ret;

			nowDT = nowDate.TimeOfDay;
			startDT = new TimeSpan(settings.mailSendStart.Hour, settings.mailSendStart.Minute, 0);
			endDT = new TimeSpan(settings.mailSendEnd.Hour, settings.mailSendEnd.Minute, 0);

			ret = TimeSpan.Compare(startDT, endDT);
			// Equal bounds mean no restriction. The default ncommon row stores 00:00 for both, so
			// mail is allowed all day.
			if (ret == 0)
			{
				isSendTime = true;
			}
			else if (ret == -1)	//開始時刻 < 終了時刻
			{
				// Example with a window from 08:00 to 17:00: 12:30 passes, but exactly 08:00:00
				// and 17:00:00 fail because both comparisons are strict.
				if (TimeSpan.Compare(startDT, nowDT) == -1 && TimeSpan.Compare(nowDT, endDT) == -1)
				{
					isSendTime = true;
				}
			}
			else //開始時刻 > 終了時刻
			{
				// The window wraps past midnight. Example with 22:00 to 06:00: 23:15 passes by the
				// second test, 05:30 by the first, and 12:00 fails both.
				if (TimeSpan.Compare(nowDT, endDT) == -1 || TimeSpan.Compare(startDT, nowDT) == -1)
				{
					isSendTime = true;
				}
			}

            return isSendTime;
        }

        /// <summary>
        /// メール送信失敗時の待機時間を確認する
        /// </summary>
        private bool ChkMailSendRetry(NotifyMachineData mData)
        {
            TimeSpan spanDT;
            TimeSpan compareDT;
            int ret;

            // No pending retry means the mail may go now. Otherwise more than one minute must have
            // passed since retryLastSendDT, which CheckMachineStop sets after each failed send.
            if (!mData.isRetry) return true;

            spanDT = DateTime.Now - mData.retryLastSendDT;
            compareDT = new TimeSpan(0, 1, 0);

            // Exactly one minute compares equal and still returns false. The polling interval
            // decides how soon after the minute the retry actually happens.
            ret = TimeSpan.Compare(spanDT, compareDT);
            if (ret == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 機械の通知確認
        /// </summary>
        /// <param name="mData">機械情報</param>
        /// <returns>普通=0　機械停止=-1　通信エラー=-2</returns>
        private short CheckMachine(NotifyMachineData mData)
        {
            // Maps the three results of CheckMachineStop onto 0 or 1. Only the -1 result, a
            // failure with the controller, can close the connection, and only when CheckDisconnect
            // accepts the retSG code.
            short ret;
            short retSG;

            //DBを参照して機械が停止しているかどうかチェックする
            ret = CheckMachineStop(mData, out retSG);
            if (ret == 0)
            {
                return 0;
            }
            else if (ret == -1)
            {//機械停止
                // Closing resets handle to 0, so the next check that needs the controller
                // reconnects through ConnectNC.
                if (CheckDisconnect(mData, retSG) == 1)
                    DisconnectNC(mData);
                return 1;
            }

            //DBに接続できないため機械状態不明
            return 1;
        }

        /// <summary>
        /// 切断した時のアラート条件か
        /// </summary>
        /// <param name="mData"></param>
        /// <param name="retSG"></param>
        /// <returns></returns>
        private short CheckDisconnect(NotifyMachineData mData, short retSG)
        {
            // Returns 0 to keep the connection open and 1 to close it. For the maker string in the
            // first case, retSG 0, 114 and 124 keep it open. Every other code, and every other
            // maker string (including the second named one and the "(OC)" variants), closes it.
            short ret;

            switch (mData.ncmaker)
            {
                case "FANUC":
                    switch (retSG)
                    {
                        case 0:
                        case 114:
                        case 124:
                            ret = 0;
                            break;
                        default:
                            ret = 1;
                            break;
                    }
                    break;
                case "MITSUBISHI":
                default:
                    ret = 1;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// アラートメール送信する動作モード(通知対象機種×手動モード×ランプON)
        /// </summary>
        /// <param name="mData"></param>
        /// <returns></returns>
        private short IsNotifyModeMachineDB(NotifyMachineData mData)
        {
            // status stays -1 unless isMailCntup is false, so the maintenance branch below runs
            // only when that setting is off and the stored status is 11.
            short status = -1;
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            short modeCNC;
            short stsLampMem;
            short ctrlMode;

            // While CollectorCommServer.firstStart is true, no query runs and 0 is returned.
            // IsNotifyModeMachine treats 0 the same as -1 and reports that no notification is due.
            if (CollectorCommServer.firstStart)
            {//再起動初回は常に送信
                return 0;
            }

            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=mstatus");

            try
            {
                //機械状態
                cn.Open();
                // Only the first information row for this id in mstatus is read, and a missing row
                // returns -1.
                cmd.CommandText = "select * from information where _id = " + mData.id.ToString();
                cmd.Connection = cn;
                dr = cmd.ExecuteReader();
                if (!dr.HasRows)
                {//データ存在しないため送信
                    dr.Close();
                    return -1;
                }
                dr.Read();
                //表示対象モードか
                modeCNC = Convert.ToInt16(dr["_ncmode"]);
                // Each check below returns 0 as soon as it fails. Reaching the maintenance check
                // needs _ncmode 4 or 5, a nonzero _stslampmem and a _ctrlmode other than 1.
                if (modeCNC != 4 && modeCNC != 5)
                {
                    return 0;
                }
                //ランプON
                stsLampMem = Convert.ToInt16(dr["_stslampmem"]);
                if (stsLampMem == 0)
                {
                    return 0;
                }
                //コントロールモードがCNCコントロールでない場合
                ctrlMode = Convert.ToInt16(dr["_ctrlmode"]);
                if (ctrlMode == 1)
                {
                    return 0;
                }
                if (!settings.isMailCntup)
                {
                    status = Convert.ToInt16(dr["_status"]);
                }

                dr.Close();
                // In this branch 0 is returned when one of the listed alarm codes is found. When
                // none is found, the branch falls through to return 1. For maker strings other
                // than the two tested, the branch reads nothing more and 1 is returned.
                if (!settings.isMailCntup && status == 11)
                {//メンテナンス中
                    if (mData.ncmaker.Equals("FANUC"))
                    {
                        cmd.CommandText = "select * from operator where _id = " + mData.id.ToString();
                        dr = cmd.ExecuteReader();
                        if (!dr.HasRows)
                        {//データ存在しないため送信
                            dr.Close();
                            return -1;
                        }
                        dr.Read();
                        short[] alm = new short[5];
                        alm[0] = Convert.ToInt16(dr["_oprmno1"]);
                        alm[1] = Convert.ToInt16(dr["_oprmno2"]);
                        alm[2] = Convert.ToInt16(dr["_oprmno3"]);
                        alm[3] = Convert.ToInt16(dr["_oprmno4"]);
                        alm[4] = Convert.ToInt16(dr["_oprmno5"]);
                        // Slots are scanned in order, and the scan stops at the first 0, so codes
                        // after an empty slot are ignored. Example: the slots 0 and 2070 stop at
                        // once and fall through to return 1.
                        foreach(short x in alm){
                            if (x == 0)
                            {//次から無い
                                break;
                            }
                            switch (x)
                            {
                                case 2070://工具破損
                                case 2085://工具交換
                                case 2086:
                                    dr.Close();//メール送信
                                    return 0;
                            }
                        }
                        dr.Close();
                    }
                    else if (mData.ncmaker.Equals("MITSUBISHI"))
                    {
                        cmd.CommandText = "select * from alarm where _id = " + mData.id.ToString();
                        dr = cmd.ExecuteReader();
                        if (!dr.HasRows)
                        {//データ存在しないため送信
                            dr.Close();
                            return -1;
                        }
                        dr.Read();
                        //新しい順に並んでいる
                        AlmData[] almData = new AlmData[5];
                        // Reads five slots of number and prefix from the alarm row. AlmData only
                        // pairs the two values for the scan below.
                        almData[0] = new AlmData(Convert.ToInt32(dr["_almp1no1"]), Convert.ToString(dr["_almp1prefix1"]));
                        almData[1] = new AlmData(Convert.ToInt32(dr["_almp1no2"]), Convert.ToString(dr["_almp1prefix2"]));
                        almData[2] = new AlmData(Convert.ToInt32(dr["_almp1no3"]), Convert.ToString(dr["_almp1prefix3"]));
                        almData[3] = new AlmData(Convert.ToInt32(dr["_almp1no4"]), Convert.ToString(dr["_almp1prefix4"]));
                        almData[4] = new AlmData(Convert.ToInt32(dr["_almp1no5"]), Convert.ToString(dr["_almp1prefix5"]));
                        foreach (AlmData x in almData)
                        {
                            if (x.no == 0)
                            {//次から無い
                                break;
                            }

                            // Both the number and a prefix equal to "a" or "A" are required. A
                            // listed number with any other prefix is skipped, and the scan
                            // continues.
                            if (x.no == 870 || x.no == 872)
                            {//工具破損
                                if (x.prefix.ToLowerInvariant().Equals("a"))
                                {//メール送信
                                    dr.Close();
                                    return 0;
                                }
                            }
                        }
                        dr.Close();
                    }
                }
            }
            catch (NpgsqlException e)
            {
                // Any failure, whether from the database or from a conversion, yields -1, which
                // the caller handles like 0. The finally block disposes the command and connection
                // on every return path, including the early returns inside try.
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return -1;
            }
            catch (Exception e)
            {
                nc.DoLog(e.GetType().FullName + " Method=" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Exception Message=" + e.Message);
                return -1;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            // Reached only when all mode checks pass and no listed alarm code cut the method
            // short. 1 is the only result that lets IsNotifyModeMachine go on to the controller.
            return 1;
        }

        /// <summary>
        /// 切断した場合のメール通知はするか
        /// </summary>
        /// <param name="mData"></param>
        /// <param name="dateStr"></param>
        /// <param name="timeStr"></param>
        /// <returns></returns>
        private short IsNotifyDisconnMachineDB(NotifyMachineData mData, out string dateStr, out string timeStr)
        {
            // Gives 1, with formatted date and time, only when the two newest status records are
            // -1 and then 20 and the -1 change is at least disConTm minutes old. Every other case
            // gives 0, and exceptions give -1.
            dateStr = "";
            timeStr = "";
            DateTime dt= new DateTime();
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            short state = 0;
            int chgtmSno = 0;

            // With this early 0, no disconnect mail goes out while CollectorCommServer.firstStart
            // is set.
            if (CollectorCommServer.firstStart)
            {//再起動初回は常に送信
                return 0;
            }

            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=mrecord");

            try
            {
                //機械状態切り替わり時間記録
                cn.Open();
                cmd.Connection = cn;
                // Takes the two newest rows by _chgtmsno, and the loop below acts as a small state
                // machine. State 0 needs status -1 in the newest row, state 1 needs status 20 in
                // the second-newest row, and state 2 means both matched.
                cmd.CommandText = "select * from stsrecord_" + mData.id.ToString() + " order by _chgtmsno desc limit 2";
                dr = cmd.ExecuteReader();
                if (!dr.HasRows)
                {//データ存在しない
                    dr.Close();
                    return 0;
                }
                while (dr.Read())
                {
                    if (state == 0)
                    {
                        if (Convert.ToInt16(dr["_status"]) == -1)
                        {
                            chgtmSno = Convert.ToInt32(dr["_chgtmsno"]);
                            state = 1;
                        }
                        else
                        {
                            dr.Close();
                            return 0;
                        }
                    }
                    else if (state == 1)
                    {
                        if (Convert.ToInt16(dr["_status"]) == 20)
                        {

                            state = 2;
                        }
                        else
                        {
                            dr.Close();
                            return 0;
                        }
                    }
                    else
                    {
                        dr.Close();
                        return 0;
                    }
                }

                dr.Close();
                // A single -1 row leaves state at 1 and returns 0. A recorded chgtmsno of 0 is
                // rejected as well.
                if (state != 2 || chgtmSno == 0)
                {
                    return 0;
                }

                // The chgtmrecord row whose _sno equals the _chgtmsno stored with the -1 status
                // supplies _time, which is taken as the moment of the change.
                cmd.CommandText = "select * from chgtmrecord_" + mData.id.ToString() + " where _sno=" + chgtmSno.ToString();
                dr = cmd.ExecuteReader();
                if (!dr.HasRows)
                {//データ存在しない
                    dr.Close();
                    return 0;
                }
                dr.Read();
                dt = (DateTime)dr["_time"];

                dr.Close();
            }
            catch (Exception e)
            {
                // Any exception returns -1, and CheckMachineStop then sends nothing this cycle and
                // checks again on the next one.
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return -1;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            // Example with disConTm 15 and a change at 10:00. At 10:10 the 15-minute span exceeds
            // the 10 elapsed minutes, so 0 is returned. From 10:15 on, CompareTo is no longer
            // positive and 1 is returned. With disConTm 0, any past change passes at once.
            TimeSpan span = new TimeSpan(0, settings.disConTm, 0);
            if(span.CompareTo(DateTime.Now - dt) > 0)
            {
                return 0;
            }

            MakeEMailDateTimeStr(dt, out dateStr, out timeStr);

            return 1;
        }

        /// <summary>
        /// 通知対象の動作モード
        /// </summary>
        /// <param name="mData">機械情報</param>
        /// <param name="status">機械状態</param>
        /// <param name="retSG">SG関数の戻り値</param>
        /// <returns></returns>
        private short IsNotifyModeMachine(NotifyMachineData mData, short status, out short retSG)
        {
            short ret;

            // retSG stays 0 unless IsNotifyModeMachineComm reads the controller.
            retSG = 0;
            // CSV machines are never connected and skip the database mode check. Status 10 gives 1
            // and any other status gives 0.
            if (mData.ncmaker.Equals("CSV", StringComparison.OrdinalIgnoreCase))
            {
                if (status == 10)
                    return 1;
                else
                    return 0;
            }
            ret = IsNotifyModeMachineDB(mData);
            if (ret == 0 || ret == -1)
            {
                return 0; //通知対象機種×手動モードではない
            }
            
            // Connects lazily and keeps the handle in mData, so later cycles reuse the open
            // connection until DisconnectNC resets it.
            if (mData.handle == 0)
            {
                ConnectNC(mData);
            }
            // A handle that is still 0 also covers maker strings that ConnectNC does not accept,
            // so such machines always end here with -1.
            if (mData.handle == 0)
            {//接続失敗
                return -1;
            }

            //通知対象機種か、停止/待機STの場合はさらにチェック
            return IsNotifyModeMachineComm(mData, status, out retSG);
        }

        /// <summary>
        /// 通知対象の動作モード(通信確認)
        /// </summary>
        /// <param name="mData">機械情報</param>
        private short IsNotifyModeMachineComm(NotifyMachineData mData, short status, out short retSG)
        {
            // Status 10 passes without reading the controller. Status 11 passes only when
            // IsMachineStopSleep reports 1, and its -1 is passed up unchanged so that CheckMachine
            // can inspect retSG. Any other status also returns 1, although CheckMachineStop calls
            // this only with 10 or 11.
            retSG = 0;
            if (status == 10)
            {//アラーム中は常に送信
            }
            else if (status == 11)
            {//メンテナンスのみ送信センサチェック
                short ret = IsMachineStopSleep(mData, out retSG);
                if (ret == -1)
                {
                    return -1;//SG関数エラー
                }
                else if (ret == 0)
                {//条件に一致しないため送信しない
                    return 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// 機械停止(SLEEP)かを確認する
        /// </summary>
        /// <param name="mData">機械情報</param>
        /// <param name="retSG">SG関数の戻り値</param>
        private short IsMachineStopSleep(NotifyMachineData mData, out short retSG)
        {
            // Returns 1 when the byte read matches, 0 when it does not, and -1 when the SG call
            // returns nonzero, a code that is also passed out through retSG. Only an exact match
            // on the first maker string uses the first read. Every other string, including the
            // "(OC)" ones, uses the second.
            sbyte data;

            if (mData.ncmaker.Equals("FANUC"))
            {
                retSG = SG.ReadPMCDataByte(mData.handle, 1, 0, out data);
                if (retSG != 0)
                {//エラー
                    return -1;//SG関数エラー
                }
                else	//Ｇ０のみ確認する
                {
                    // The two alternatives differ only in bit 0x10, so the test reduces to bit
                    // 0x20 clear and bit 0x80 set. Example: 0x80 and 0x90 match, 0xA0 does not.
                    // data is an sbyte, but & promotes it to int with sign extension, so 0x80
                    // still tests the top bit of the byte.
                    if (((data & 0x20) == 0) && ((data & 0x10) != 0) && ((data & 0x80) != 0)
                        || ((data & 0x20) == 0) && ((data & 0x10) == 0) && ((data & 0x80) != 0))
                    {
                        return 1;//NCサーボ遮断 + サーボＯＦＦ or NCサーボ遮断
                    }
                }
            }
            else
            {
                retSG = SG.ReadDeviceDataByte(mData.handle, 21, 3088, out data);
                if (retSG != 0)
                {//エラー
                    return -1;//SG関数エラー
                }
                else	//Ｇ１１２のみ確認する
                {
                    // Bit 0x10 cancels out here as well, so a match needs 0x08 clear and 0x04 set.
                    // Example: 0x14 matches, 0x0C does not.
                    if (((data & 0x08) == 0) && ((data & 0x10) != 0) && ((data & 0x04) != 0)
                        || ((data & 0x08) == 0) && ((data & 0x10) == 0) && ((data & 0x04) != 0))
                    {
                        return 1;//NCサーボ遮断 + サーボレディOFF or NCサーボ遮断
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// 機械が停止しているかどうか判断する
        /// </summary>
        /// <param name="mData">機械情報</param>
        private short CheckMachineStop(NotifyMachineData mData, out short retSG)
        {
            short status;
            short ret;
            string alarmStr;
            string dateStr;
            string timeStr;

            // Returns -1 only when IsNotifyModeMachine reports a controller failure. It returns 0
            // when the status could not be read, when no alarm text was available, or when a send
            // failed and a retry is scheduled. Every other case returns 1. isNotify blocks repeat
            // mails, and isRetry, retryNum and retryLastSendDT pace failed sends.
            retSG = 0;

            //機械状態
			if (GetSignalStatusDB(mData, out status) == 0)
			{
				return 0;
			}

            if (status == 10 || status == 11)
            {
                // isNotify true means this episode was already mailed or abandoned. Outside the
                // send window the check is skipped and tried again on the next cycle, so a stop
                // that lasts into the window is still reported.
                if (!mData.isNotify && ChkMailSendTime())
                {
                    ret = IsNotifyModeMachine(mData, status, out retSG);
                    if (ret == -1)
                    {
                        return -1;//NCコントローラとの接続でエラー
                    }
                    else if (ret == 1)
                    {
                        // The status message is written only on the first attempt, so retries do
                        // not repeat it on every cycle.
                        if (!mData.isRetry) 
						{
                            if (status == 10)
                                 nc.DoLog("Alarm Red " + mData.name + "(" + mData.ipaddress + ")");
                            if (status == 11)
                                nc.DoLog("Alarm Yellow " + mData.name + "(" + mData.ipaddress + ")");
                        }
                        // Returns 0 without touching the retry state when no alarm record is
                        // available, so the whole check repeats on the next cycle.
                        if (GetAlarmStr(mData, out alarmStr, out dateStr, out timeStr) == 0)
                        {
                            return 0;
                        }

                        // Still inside the one-minute wait after a failure, so nothing is sent and
                        // 1 is returned.
                        if (!ChkMailSendRetry(mData)) return 1;

                        ret = MailSend(mData, alarmStr, dateStr, timeStr);
                        // Only 1 counts as success. Any other result from MailSend starts or
                        // continues the retry sequence.
                        if (ret == 1)
                        {
                            mData.isNotify = true;
                            mData.isRetry = false;
                            mData.retryNum = 0;
                            mData.retryLastSendDT = new DateTime();
                        }
                        else
                        {
                            // Example with resendNum 3: failures one to three set isRetry and
                            // raise retryNum to 1, 2 and 3. The fourth failure finds 3 >= 3 and
                            // gives up, so at most four sends are tried, each more than a minute
                            // after the last. With resendNum 0, the second failure already gives
                            // up.
                            if (mData.isRetry && mData.retryNum >= settings.resendNum)
                            {
                                mData.isNotify = true;
                                mData.isRetry = false;
                                mData.retryNum = 0;
                                mData.retryLastSendDT = new DateTime();
                                nc.DoLog("Number of transmission exceeded " + mData.name + "(" + mData.ipaddress + ")");
                                return 1;
                            }
                            mData.isRetry = true;
                            mData.retryNum++;
                            mData.retryLastSendDT = DateTime.Now;
                            return 0;
                        }
                    }
                }
            }
            else if (status == -1)
            {
                // Uses the same pacing as above, but the mail text is the disconnect heading from
                // resources instead of alarm records, and IsNotifyDisconnMachineDB supplies the
                // date and time.
                if (!mData.isNotify && ChkMailSendTime())
                {
                    // Results 0 and -1 fall through to return 1 with no state change, so the check
                    // repeats each cycle until disConTm minutes have passed.
                    ret = IsNotifyDisconnMachineDB(mData, out dateStr, out timeStr);
                    if (ret == 1)
                    {
                        if (!mData.isRetry)
                        {
                            nc.DoLog("Disconnect " + mData.name + "(" + mData.ipaddress + ")");
                        }

                        if (!ChkMailSendRetry(mData)) return 1;
                        
                        ret = MailSend(mData, Properties.Resources.IDS_MAIL_DISCONHEAD, dateStr, timeStr);
                        if (ret == 1)
                        {
                            mData.isNotify = true;
                            mData.isRetry = false;
                            mData.retryNum = 0;
                            mData.retryLastSendDT = new DateTime();
                        }
                        else
                        {
                            if (mData.isRetry && mData.retryNum >= settings.resendNum)
                            {
                                mData.isNotify = true;
                                mData.isRetry = false;
                                mData.retryNum = 0;
                                mData.retryLastSendDT = new DateTime();
                                nc.DoLog("Number of transmission exceeded " + mData.name + "(" + mData.ipaddress + ")");
                                return 1;
                            }
                            mData.isRetry = true;
                            mData.retryNum++;
                            mData.retryLastSendDT = DateTime.Now;
                            return 0;
                        }

                    }
                }

            }
            else if (status == 20)
            {//通常に戻った
                // Status 20 re-arms mailing for the next stop or disconnect. It is also the status
                // IsNotifyDisconnMachineDB expects just before a -1.
                mData.isNotify = false;
            }
            else//停止でも無く、通常でもない(起動中など)
            {
                // Any other status suppresses mail until a status 20 reading is seen. For example,
                // a machine first seen in such a state sends nothing on a later 10 unless a 20
                // came in between.
                mData.isNotify = true;
            }

            return 1;
        }

        /// <summary>
        /// 機械の状態を取得
        /// </summary>
        /// <param name="mData"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        private short GetSignalStatusDB(NotifyMachineData mData, out short status)
        {
            // Returns 1 only when the information row for this id was read. firstStart, a missing
            // row and any exception give 0. status is -1 on every 0 return, and -1 is also a real
            // stored status, so callers must test the return value first.
            status = -1;
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;

            if (CollectorCommServer.firstStart)
            {
                return 0;
            }

            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=mstatus");

            try
            {
                cn.Open();
                cmd.CommandText = "select _id , _status from information where _id = " + mData.id.ToString();
                cmd.Connection = cn;
                dr = cmd.ExecuteReader();
                if (!dr.HasRows)
                {
                    dr.Close();
                    return 0;
                }
                dr.Read();
                status = Convert.ToInt16(dr["_status"]);

                dr.Close();
            }
            catch (NpgsqlException e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return 0;
            }
            catch (Exception e)
            {
                nc.DoLog(e.GetType().FullName + " Method=" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Exception Message=" + e.Message);
                return 0;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            return 1;
        }

        /// <summary>
        /// アラーム情報取得(戻り値は0=異常 1=正常)
        /// </summary>
        /// <param name="mData"></param>
        /// <param name="alarmStr"></param>
        /// <returns></returns>
        private short GetAlarmStr(NotifyMachineData mData, out string alarmStr, out string date, out string time)
        {
            // The resource heading and a blank line come first, and the text from GetAlarmStrDB is
            // appended after them. On 0 the caller sends nothing, whatever alarmStr holds.
            alarmStr = Properties.Resources.IDS_MAIL_ALMHEAD + Environment.NewLine + Environment.NewLine;
            date = "";
            time = "";
            string msgStr;

            if (GetAlarmStrDB(mData, out msgStr, out date, out time) == 0)
            {//DBからアラーム情報を取得出来なかったらメールを送らないようにする
                return 0;
            }
            alarmStr += msgStr;

            return 1;
        }
        /// <summary>
        /// アラーム情報取得(戻り値は0=異常 1=正常)
        /// </summary>
        /// <param name="mData"></param>
        /// <param name="alarmStr"></param>
        /// <returns></returns>
        private short GetAlarmStrDB(NotifyMachineData mData, out string alarmStr, out string dateStr, out string timeStr)
        {
            // Builds the alarm listing for the newest status change. The newest stsrecord row must
            // have status 10 or 11, and its _chgtmsno selects both the alarm rows and the change
            // time.
            alarmStr = "";
            dateStr = "";
            timeStr = "";
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            short status;
            int chgtmsno;
            short pathNum;
            long almNo;
            DateTime dt;

            // This early 0 makes GetAlarmStr fail too, so no alarm mail goes out while
            // CollectorCommServer.firstStart is set.
            if (CollectorCommServer.firstStart)
            {//再起動初回は常に送信
                return 0;
            }

            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=mrecord");

            try
            {
                cn.Open();
                cmd.Connection = cn;
                //機械状態切り替わり時間SNO取得
                cmd.CommandText = "select * from stsrecord_" + mData.id.ToString() + " order by _chgtmsno desc limit 1";
                dr = cmd.ExecuteReader();
                if (!dr.HasRows)
                {//データ存在しない
                    dr.Close();
                    return 0;
                }
                dr.Read();
                status = Convert.ToInt16(dr["_status"]);
                // If the newest record is no longer 10 or 11, the machine has changed state since
                // the status read, and nothing is sent this cycle.
                if (status != 10 && status != 11)
                {
                    dr.Close();
                    return 0;
                }                
                chgtmsno = Convert.ToInt32(dr["_chgtmsno"]);
                dr.Close();

                //アラーム情報取得
                cmd.CommandText = "select * from almrecord_" + mData.id.ToString() + " where _chgtmsno=" + chgtmsno.ToString() + " order by _sno";
                // Each alarm row, in _sno order, becomes three lines: a path label, the prefix and
                // number with the message, and an empty line.
                using (NpgsqlDataReader dr2 = cmd.ExecuteReader())
                {
                    if (dr2.HasRows)
                    {
                        while (dr2.Read())
                        {
                            pathNum = Convert.ToInt16(dr2["_pathno"]);
                            // _pathno 0 uses the IDS_OPRMSG resource, and 1 to 3 give PATH1 to
                            // PATH3. Any other value leaves the label empty but still ends the
                            // line.
                            switch (pathNum)
                            {
                                case 0:
                                    alarmStr += Properties.Resources.IDS_OPRMSG;
                                    break;
                                case 1:
                                    alarmStr += "PATH1";
                                    break;
                                case 2:
                                    alarmStr += "PATH2";
                                    break;
                                case 3:
                                    alarmStr += "PATH3";
                                    break;
                            }
                            alarmStr += Environment.NewLine;

                            almNo = Convert.ToInt32(dr2["_almno"]);
                            // Numbers are padded to at least four digits and never cut. With
                            // prefix X, the number 12 gives X0012 and 12345 gives X12345.
                            alarmStr += dr2["_almprefix"].ToString() + almNo.ToString().PadLeft(4, '0') + " " + dr2["_almmsg"].ToString() + Environment.NewLine;

                            alarmStr += Environment.NewLine;
                        }
                    }
                    dr2.Close();
                }

                // Having no alarm rows is allowed and still returns 1 with empty text. A missing
                // change-time row, however, returns 0 and cancels the mail.
                cmd.CommandText = "select * from chgtmrecord_" + mData.id.ToString() + " where _sno=" + chgtmsno.ToString();
                using (NpgsqlDataReader dr3 = cmd.ExecuteReader())
                {
                    if (!dr3.HasRows)
                    {//データ存在しない
                        dr3.Close();
                        return 0;
                    }
                    dr3.Read();
                    dt = (DateTime)dr3["_time"];
                    MakeEMailDateTimeStr(dt, out dateStr, out timeStr);

                    dr3.Close();
                }
            }
            catch (NpgsqlException e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return 0;
            }
            catch (Exception e)
            {
                nc.DoLog(e.GetType().FullName + " Method=" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Exception Message=" + e.Message);
                return 0;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            return 1;
        }

        private void ConnectNC(NotifyMachineData mData)
        {
            // Maps the four accepted maker strings to device codes 1 to 4 for SG.ConnectNC, and
            // the match is exact and case-sensitive. Any other string leaves handle at 0 and
            // returns without trying to connect or writing a message.
            short retSG = 0;
            ushort handle = 0;
            short device = 0;

            if (mData.ncmaker.Equals("FANUC"))
            {
                device = 1;
            }
            else if (mData.ncmaker.Equals("MITSUBISHI"))
            {
                device = 2;
            }
            else if (mData.ncmaker.Equals("FANUC(OC)"))
            {
                device = 3;
            }
            else if (mData.ncmaker.Equals("MITSUBISHI(OC)"))
            {
                device = 4;
            }
            else
            {
                mData.handle = 0;
                return;
            }

            // timeout comes from the common table. The port is cast to ushort, so it must lie
            // between 0 and 65535.
            retSG = SG.ConnectNC(mData.ipaddress, (ushort)mData.portno, this.timeout, device, out handle);

            // A nonzero result forces handle to 0 whatever the call wrote into it, so 0 is the
            // only failure marker that IsNotifyModeMachine checks.
            if (retSG != 0)
            {
                handle = 0;
            }

            mData.handle = handle;

            if (handle == 0) nc.DoLog("Connect Error " + mData.name + "(" + mData.ipaddress + ") SG_ret=" + retSG);
            else nc.DoLog("Connect " + mData.name + "(" + mData.ipaddress + ") Handle=" + handle);

        }

        /// <summary>
        /// NCと切断
        /// </summary>
        /// <param name="mData"></param>
        private void DisconnectNC(NotifyMachineData mData)
        {
            short retSG = 0;

            // A handle of 0 means no connection, so repeated calls do nothing. The handle is reset
            // whatever the SG result is.
            if (mData.handle != 0)
            {
                retSG = SG.DisconnectNC(mData.handle);
                nc.DoLog("Disconnect " + mData.name + "(" + mData.ipaddress + ") Handle=" + mData.handle + " SG_ret=" + retSG);

                mData.handle = 0;
            }
        }

        /// <summary>
        /// データベースから登録機械情報を取得
        /// </summary>
        private bool GetRegistData()
        {
            // Keeps copies of the current entries so that addressto and open handles can be
            // carried over, then rebuilds machineList from registermcn. If that read fails, it
            // returns false before any handle is carried over or the groups are rebuilt.
            List<NotifyMachineData> machineListOld = new List<NotifyMachineData>();
            DeepCopy(this.machineList, machineListOld);
            this.machineList.Clear();

            if (!GetRegistDataDB())
            {
                return false;
            }

            //グループデータを受継ぐため一時的に格納した値をコピーしておく
            foreach (NotifyMachineData mData in machineList)
            {
                // On the first run the old entries are the id and addressto rows ReadMachineData
                // read from nmachine. On later runs they are the previous registrations. Ids that
                // are absent from the old list get no addressto here.
                foreach (NotifyMachineData mDataTemp in machineListOld)
                {
                    if (mData.id == mDataTemp.id)
                    {
                        mData.addressto = mDataTemp.addressto; //機械情報は古い情報も保持する
                    }
                }
            }

            //取得したデータを新しいデータに差し替える(ThreadMonitoringLoopを停止している必要がある)
            foreach (NotifyMachineData newData in machineList)
            {
                // A handle moves to a new entry only when address, port, maker and model all
                // match, so a changed connection setting forces a reconnect. Removing the matched
                // old entry gives each handle to at most one new entry, and the break keeps the
                // removal from disturbing the loop.
                for (int i = 0; i < machineListOld.Count; i++)
                {
                    if (machineListOld[i].handle != 0 && newData.ipaddress == machineListOld[i].ipaddress &&
                        newData.portno == machineListOld[i].portno && newData.ncmaker == machineListOld[i].ncmaker &&
                        newData.ncmodel == machineListOld[i].ncmodel)
                    {
                        newData.handle = machineListOld[i].handle;
                        machineListOld.Remove(machineListOld[i]);
                        break;
                    }
                }
            }

            //システムから削除されている機械の情報
            foreach (NotifyMachineData mData in machineListOld)
            {
                // The old entries that are left either vanished from registermcn or changed their
                // connection settings. Their controllers are closed through the copies, which hold
                // the same handle values.
                DisconnectNC(mData);
            }

            // Groups are rebuilt from the new list before the recipients are computed, because
            // MakeAddressTo looks them up in groupList.
            if (!MakeGroupData())
            {
                return false;
            }

            SetAddressToSendData();

            return true;
        }

        /// <summary>
        /// machineListからグループのリストを作成し、groupListに格納する
        /// </summary>
        private bool MakeGroupData()
        {
            bool add;
            List<NotifyGroupData> groupListOld = new List<NotifyGroupData>();
            DeepCopy(this.groupList, groupListOld);
            this.groupList.Clear();
            NotifyGroupData gData;

            // Collects each distinct (group, group2) pair in which at least one part is non-empty,
            // in machineList order. Machines with both parts empty belong to no group. Example:
            // the pairs (A,""), (A,"") and (A,B) give two groups.
            foreach (NotifyMachineData mData in machineList)
            {
                add = true;
                if (mData.group.Length >= 1 || mData.group2.Length >= 1)
                {
                    foreach (NotifyGroupData gDataCompare in groupList)
                    {
                        if (mData.group == gDataCompare.name && mData.group2 == gDataCompare.name2)
                        {
                            add = false;
                        }
                    }
                    if (add)
                    {
                        gData = new NotifyGroupData();
                        gData.name = mData.group;
                        gData.name2 = mData.group2;
                        groupList.Add(gData);
                    }
                }
            }

            foreach (NotifyGroupData groupNew in groupList)
            {
                foreach (NotifyGroupData groupOld in groupListOld)
                {
                    if (groupNew.name == groupOld.name && groupNew.name2 == groupOld.name2)
                    {
                        // Recipients are matched on the full pair, so renaming a group drops its
                        // stored addressto. If the old list holds the same pair twice, the later
                        // entry wins, because the loop assigns on every match. The method always
                        // returns true.
                        groupNew.addressto = groupOld.addressto;
                    }
                }
            }

            return true;
        }

        private bool GetRegistDataDB()
        {
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=msetting");

            try
            {
                cn.Open();
                // Rows are appended in _sno order to machineList, which GetRegistData has just
                // cleared. That order fixes the thread blocks StartNotify builds.
                cmd.CommandText = "select * from registermcn order by _sno asc";
                cmd.Connection = cn;
                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        NotifyMachineData tempData = new NotifyMachineData();
                        tempData.id = Convert.ToInt32(dr["_id"]);
                        tempData.group = dr["_group"].ToString();
                        tempData.group2 = dr["_group2"].ToString();
                        tempData.name = dr["_name"].ToString();
                        tempData.ipaddress = dr["_ipaddress"].ToString();
                        tempData.portno = Convert.ToInt32(dr["_portno"]);
                        tempData.ncmaker = dr["_ncmaker"].ToString();
                        tempData.ncmodel = dr["_ncmodel"].ToString();
                        machineList.Add(tempData);
                    }
                }
                dr.Close();
            }
            catch (NpgsqlException e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);

                return false;
            }
            catch (Exception e)
            {
                nc.DoLog(e.GetType().FullName + " Method=" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Exception Message=" + e.Message);
                return false;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            return true;
        }

        private bool GetCommonDataDB()
        {
            int to;
            int intv;
            int uni;
            int retrySpa;
            int retryNu;

            using (NpgsqlCommand cmd = new NpgsqlCommand())
            using (NpgsqlConnection cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=msetting"))
            {
                try
                {
                    cn.Open();
                    cmd.CommandText = "select * from common";
                    cmd.Connection = cn;

                    using (NpgsqlDataReader dr = cmd.ExecuteReader())
                    {
                        // An empty common table returns false and leaves all five fields
                        // unchanged. Otherwise only the first row is used.
                        if (!dr.HasRows) return false;
                        dr.Read();
                        to = Convert.ToInt32(dr["_timeout"]);
                        intv = Convert.ToInt32(dr["_interval"]);
                        uni = Convert.ToInt32(dr["_unitnum"]);
                        retrySpa = Convert.ToInt32(dr["_retryspan"]);
                        retryNu = Convert.ToInt32(dr["_retrynum"]);

                        Interlocked.Exchange(ref timeout, to);
                        Interlocked.Exchange(ref interval, intv);
                        Interlocked.Exchange(ref unitNum, uni);
                        Interlocked.Exchange(ref retrySpan, retrySpa);
                        Interlocked.Exchange(ref retryNum, retryNu);
                    }
                }
                catch (NpgsqlException e)
                {
                    nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                    return false;
                }
                catch (Exception e)
                {
                    nc.DoLog(e.GetType().FullName + " Method=" + System.Reflection.MethodBase.GetCurrentMethod().Name + " Exception Message=" + e.Message);
                    return false;
                }
            }

            return true;
        }

        private void MakeAddressTo(NotifyMachineData mData, out string addressTo)
        {
            // Collects recipients from three sources in this order: settings.toall, the machine's
            // own addressto, and the first group whose pair equals the machine's. Each source
            // string goes through nc.SpritStringCommaSpace into addrList, and the entries are then
            // joined with commas and no spaces. Entries A and B give "A,B", and an empty list
            // gives an empty string.
            addressTo = "";
            List<string> addrList = new List<string>();

            if (!String.IsNullOrEmpty(settings.toall))
            { //台数共通のあて先
                nc.SpritStringCommaSpace(settings.toall, ref addrList);
            }
            if (!String.IsNullOrEmpty(mData.addressto))
            {//機械のあて先
                nc.SpritStringCommaSpace(mData.addressto, ref addrList);
            }
            foreach (NotifyGroupData gdata in groupList)
            {//機械が所属しているグループのあて先
                // Only the first matching group is used, and a matching group with empty addressto
                // ends the search without adding anything.
                if (gdata.name == mData.group && gdata.name2 == mData.group2)
                {
                    if (String.IsNullOrEmpty(gdata.addressto))
                    { //データが無い
                        break;
                    }
                    nc.SpritStringCommaSpace(gdata.addressto, ref addrList);
                    break;
                }
            }

            foreach (string addr in addrList)
            {
                if (addressTo.Length > 0)
                    addressTo += ",";

                addressTo += addr;

            }
        }

        /// <summary>
        /// メール送信
        /// </summary>
        /// <param name="mData"></param>
        /// <param name="msg"></param>
        /// <param name="date"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        private short MailSend(NotifyMachineData mData, string msg, string date, string time)
        {
            short ret;
            MimeKit.MimeMessage mineMessage;

            Encoding enc = nc.GetEMailEncoding();

            string mailbody = "";

            // An empty msg returns 1 without sending, and CheckMachineStop records that as a
            // successful notification.
            if (msg.Length < 1)
                return 1;

            // Header errors are returned unchanged, and any value other than 1 counts as a failure
            // in the retry logic.
            ret = nc.MakeMesaageHeader(enc, settings.from, mData.addresstoSend, Properties.Resources.IDS_MAIL_SUBJECT, out mineMessage);
            if (ret != 1)
                return ret;

            var part = new MimeKit.TextPart(MimeKit.Text.TextFormat.Plain);

            // The body is laid out as the heading, a blank line, the date, time, machine name and
            // IP address lines, another blank line, and then msg.
            mailbody = Properties.Resources.IDS_MAIL_MSGHEAD + Environment.NewLine + Environment.NewLine;
            mailbody += Properties.Resources.IDS_DATE + ": " + date + Environment.NewLine;
            mailbody += Properties.Resources.IDS_TIME + ": " + time + Environment.NewLine;
            mailbody += Properties.Resources.IDS_MACHINENAME + ": " + mData.name + Environment.NewLine;
            mailbody += Properties.Resources.IDS_IPADDRESS + ": " + mData.ipaddress + Environment.NewLine;
            mailbody += Environment.NewLine;
            mailbody += msg;
            part.SetText(enc, mailbody);
            if (enc.Equals(Encoding.GetEncoding("iso-2022-jp")))
            {//MimeKitのバグ？で同じ文字コード設定したのに!contentCharsetと判定されてQP化が入ってしまう
                part.ContentTransferEncoding = MimeKit.ContentEncoding.SevenBit;
            }

            mineMessage.Body = part;

            nc.DoLog("Mail send To:" + mineMessage.To + " From:" + mineMessage.From + " Machine:" + mData.name + "(" + mData.ipaddress + ")");
            return (nc.MailSend(mineMessage, settings.isNoCheckCertification));
        }

        /// <summary>
        /// テストメール送信
        /// </summary>
        /// <param name="addrFrom"></param>
        /// <param name="addrTo"></param>
        /// <param name="session"></param>
        /// <param name="isNoCheckCertification"></param>
        /// <returns></returns>
        public short TestMailSend(string addrFrom, string addrTo, NotifySession session, bool isNoCheckCertification)
        {
            short ret;
            NotifySession nSession = new NotifySession();

            // Keeps a clone of nc.nSession and the current certificate flag, then runs the
            // two-argument overload with the caller's session and flag. Only
            // settings.isNoCheckCertification is set back afterwards, and nc.nSession is not
            // reassigned after the call.
            nSession = nc.nSession.Clone();
            bool isNoCheckCert = this.settings.isNoCheckCertification;

            //settingsの値を使用するMailsend()へ渡す値を最後に変更した画面の情報参照する
            nc.nSession = session;
            // The overload reads the certificate flag from settings, so the flag has to be changed
            // in settings itself for the duration of the call.
            this.settings.isNoCheckCertification = isNoCheckCertification;

            ret = TestMailSend(addrFrom, addrTo);

            //settingsの値を確定した値で更新
            nSession.MemberCopy(nc.nSession);

            //settingsの帰っているものを元に戻す
            this.settings.isNoCheckCertification = isNoCheckCert;

            return ret;
        }
        /// <summary>
        /// Sends the fixed test text plus the executing assembly's version to addrTo from addrFrom.
        /// It uses the same header and encoding handling as MailSend and returns the header code or
        /// the result of nc.MailSend.
        /// </summary>
        public short TestMailSend(string addrFrom, string addrTo)
        {
            short ret;
            MimeKit.MimeMessage mineMessage;

            Encoding enc = nc.GetEMailEncoding();

            ret = nc.MakeMesaageHeader(enc, addrFrom, addrTo, Properties.Resources.IDS_MAIL_TESTSUBJECT, out mineMessage);
            if (ret != 1)
                return ret;

            var assm = System.Reflection.Assembly.GetExecutingAssembly();

            var part = new MimeKit.TextPart(MimeKit.Text.TextFormat.Plain);
            string mailbody = Properties.Resources.IDS_MAIL_TESTTEXT;
            mailbody += Environment.NewLine;
            mailbody += "Version " + assm.GetName().Version;
            part.SetText(enc, mailbody);
            if (enc.Equals(Encoding.GetEncoding("iso-2022-jp")))
            {//MimeKitのバグ？で同じ文字コード設定したのに!contentCharsetと判定されてQP化が入ってしまう
                part.ContentTransferEncoding = MimeKit.ContentEncoding.SevenBit;
            }
            mineMessage.Body = part;

            nc.DoLog("Test mail send To:" + mineMessage.To);
            return (nc.MailSend(mineMessage, settings.isNoCheckCertification));
        }

        /// <summary>
        /// 送信先をリストにセットする
        /// </summary>
        public void SetAddressToSendData()
        {
            string addressTo;

            //送信先を作成用のリストへ
            foreach (NotifyMachineData data in this.machineList)
            {
                // Recomputes addresstoSend for each machine. It must run again after recipients in
                // settings, machineList or groupList change, because the worker loops read only
                // addresstoSend and skip machines where it is empty.
                MakeAddressTo(data, out addressTo);
                data.addresstoSend = addressTo;

                if (data.addresstoSend.Length < 1)
                {
                    nc.DoLog("addresstoSend is empty. Machine:" + data.name + "(" + data.ipaddress + ")");
                }
            }
        }

        /// <summary>
        /// Appends to copyData without clearing it, and a null copyData does nothing. Each element
        /// becomes a new object built by the NotifyMachineData constructor that takes an instance,
        /// so GetRegistData can clear and refill the source list while keeping the old values.
        /// </summary>
        private void DeepCopy(List<NotifyMachineData> src, List<NotifyMachineData> copyData)
        {
            if (copyData == null) return;
            NotifyMachineData data;
            foreach (NotifyMachineData data2 in src)
            {
                data = new NotifyMachineData(data2);
                copyData.Add(data);
            }
        }
        /// <summary>
        /// Same as the machine overload, but builds new NotifyGroupData objects so that
        /// MakeGroupData can clear groupList while keeping the old recipients.
        /// </summary>
        private void DeepCopy(List<NotifyGroupData> src, List<NotifyGroupData> copyData)
        {
            if (copyData == null) return;
            NotifyGroupData data;
            foreach (NotifyGroupData data2 in src)
            {
                data = new NotifyGroupData(data2);
                copyData.Add(data);
            }
        }
        /// <summary>
        /// Calls ChkStringNull on each machine entry, and ChkStringNullDataMember runs the machine
        /// and group versions in that order.
        /// </summary>
        private void ChkStringNullMachineList()
        {
            foreach (NotifyMachineData data in this.machineList)
            {
                data.ChkStringNull();
            }
        }
        private void ChkStringNullGroupList()
        {
            foreach (NotifyGroupData data in this.groupList)
            {
                data.ChkStringNull();
            }
        }
        private void ChkStringNullDataMember()
        {
            ChkStringNullMachineList();
            ChkStringNullGroupList();
        }

        //データベース用---------------------------------------------------

        /// <summary>
        /// コレクタDBが正しく設定されているか確認し、必要に応じて修正する
        /// </summary>
        public bool CheckSettingDB()
        {
            // The order matters. The database must exist before its tables, and AddCol must run
            // before ReadCommonData because that method reads _discontm, _mailcntup and
            // _resendnum. A fresh ncommon from MakeCommonTable lacks _resendnum, so
            // AddColResendNum adds it on the first run too.
            if (MakeSettingDB() == -1) return false;
            if (MakeCommonTable() == -1) return false;
            if (!AddCol()) return false;
            if (!ReadCommonData()) return false;

            // A result of 1 means the table already existed and is read into machineList. A result
            // of 0 means it was just created empty, so there is nothing to read.
            short ret = MakeMachineTable();
            if (ret == 1)
            {
                if (!ReadMachineData()) return false;
            }
            else if (ret == -1)
            {
                return false;
            }

            // Uses the same pattern for groups: an existing ngroup is read into groupList, and a
            // newly created one is skipped.
            ret = MakeGroupTable();
            if (ret == 1)
            {
                if (!ReadGroupData()) return false;
            }
            else if (ret == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 接続機器設定のDBが存在しているか確認する
        /// </summary>
        /// <returns></returns>
        public short MakeSettingDB()
        {
            short ret = 1;
            NpgsqlConnection cn;
            NpgsqlCommand cmd;

            cmd = new NpgsqlCommand();
            // Connects to the postgres maintenance database because notifysetting may not exist
            // yet. It returns 0 after creating that database, 1 if it already exists, and -1 on
            // any exception.
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=postgres");

            try
            {
                cn.Open();
                cmd.CommandText = "select count(*) from pg_database where datname='notifysetting'";
                cmd.Connection = cn;
                Object scalar = cmd.ExecuteScalar();
                if (Convert.ToInt32(scalar) == 0)
                {
                    cmd.CommandText = "create database notifysetting";
                    cmd.ExecuteNonQuery();
                    ret = 0;
                }
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return -1;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            return ret;//0=新規作成　1=正常
        }

        /// <summary>
        /// ncommonテーブルが存在しているか確認する
        /// </summary>
        /// <returns></returns>
        private short MakeCommonTable()
        {
            short ret = 1;
            NpgsqlConnection cn;
            NpgsqlCommand cmd;

            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();
                cmd.CommandText = "select count(*) from pg_class where relkind='r' and relname='ncommon'";
                cmd.Connection = cn;
                Object scalar = cmd.ExecuteScalar();
                if (Convert.ToInt32(scalar) == 0)
                {
                    // _enablenotify is the primary key, so the table can hold at most two rows,
                    // and the readers use only the first. The defaults are notifications off,
                    // empty addresses, equal start and end times (no time restriction in
                    // ChkMailSendTime), disConTm 15 and isMailCntup true.
                    cmd.CommandText = "create table ncommon (_enablenotify boolean not null primary key, _addrfrom text not null, _addrtoallmcn text not null, _nochksslcert boolean not null, _starttime time not null, _endtime time not null, _discontm smallint not null, _mailcntup boolean not null)";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = String.Format("insert into ncommon (_enablenotify, _addrfrom, _addrtoallmcn, _nochksslcert, _starttime, _endtime, _discontm, _mailcntup) values(false, '', '', false, '00:00:00', '00:00:00', 15, true)");
                    cmd.ExecuteNonQuery();
                    ret = 0;
                }
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return -1;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            return ret;//0=新規作成　1=正常
        }

        /// <summary>
        /// nmachineテーブルが存在しているか確認する
        /// </summary>
        /// <returns></returns>
        private short MakeMachineTable()
        {
            short ret = 1;
            NpgsqlConnection cn;
            NpgsqlCommand cmd;

            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();
                cmd.CommandText = "select count(*) from pg_class where relkind='r' and relname='nmachine'";
                cmd.Connection = cn;
                Object scalar = cmd.ExecuteScalar();
                if (Convert.ToInt32(scalar) == 0)
                {
                    // Holds only the per-machine recipients keyed by registration id. The other
                    // machine data comes from registermcn.
                    cmd.CommandText = "create table nmachine (_id integer not null primary key, _addrto text not null)";
                    cmd.ExecuteNonQuery();
                    ret = 0;
                }
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return -1;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            return ret;//0=新規作成　1=正常
        }

        /// <summary>
        /// ngroupテーブルが存在しているか確認する
        /// </summary>
        /// <returns></returns>
        private short MakeGroupTable()
        {
            short ret = 1;
            NpgsqlConnection cn;
            NpgsqlCommand cmd;

            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();
                cmd.CommandText = "select count(*) from pg_class where relkind='r' and relname='ngroup'";
                cmd.Connection = cn;
                Object scalar = cmd.ExecuteScalar();
                if (Convert.ToInt32(scalar) == 0)
                {
                    // Groups are keyed by a serial _sno, so name and name2 are not unique in this
                    // table.
                    cmd.CommandText = "create table ngroup (_sno serial not null PRIMARY KEY, _name text not null, _name2 text not null, _addrto text not null)";
                    cmd.ExecuteNonQuery();
                    ret = 0;
                }
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return -1;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }

            return ret;//0=新規作成　1=正常
        }

        /// <summary>
        /// バージョンアップなどでカラムが増えた時の対応
        /// </summary>
        /// <returns></returns>
        private bool AddCol()
        {
            // Each step returns true early when its column is already present, so running this on
            // every start adds each column only once.
            if (!AddColDisConTm()) return false;
            if (!AddColMailCntup()) return false;
            if (!AddColResendNum()) return false;

            return true;
        }

        /// <summary>
        /// 切断した時のメール通知に必要な時間をデフォルト値で作成する
        /// </summary>
        /// <returns></returns>
        private bool AddColDisConTm()
        {
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();

                //カラムの存在確認
                cmd.Connection = cn;
                // Scans the attribute names of ncommon. Finding the column returns true with no
                // change, and a query with no rows at all returns false.
                cmd.CommandText = "select * from pg_attribute where attrelid='ncommon'::regclass";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        string name = Convert.ToString(dr["attname"]);
                        if (name.Equals("_discontm"))
                        {
                            dr.Close();
                            return true;
                        }
                    }
                }
                else
                {
                    dr.Close();
                    return false;
                }
                dr.Close();

                //カラム作成
                cmd.CommandText = "alter table ncommon add column _discontm smallint default " + settings.disConTm.ToString() + " not null";
                // The current settings.disConTm becomes the column default, which PostgreSQL also
                // writes into the existing ncommon rows.
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return false;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }
            return true;
        }
        /// <summary>
        /// メール通知のカラムを追加する
        /// </summary>
        /// <returns></returns>
        private bool AddColMailCntup()
        {
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();

                //カラムの存在確認
                cmd.Connection = cn;
                cmd.CommandText = "select * from pg_attribute where attrelid='ncommon'::regclass";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        string name = Convert.ToString(dr["attname"]);
                        if (name.Equals("_mailcntup"))
                        {
                            dr.Close();
                            return true;
                        }
                    }
                }
                else
                {
                    dr.Close();
                    return false;
                }
                dr.Close();

                //カラム作成
                cmd.CommandText = "alter table ncommon add column _mailcntup boolean default " + settings.isMailCntup.ToString().ToLowerInvariant() + " not null";
                // bool.ToString gives True or False, and lowercasing turns it into the SQL literal
                // true or false.
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return false;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }
            return true;
        }
        /// <summary>
        /// マスタRESENDNum毎のメール通知にカラムを追加する
        /// </summary>
        /// <returns></returns>
        private bool AddColResendNum()
        {
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();

                //カラムの存在確認
                cmd.Connection = cn;
                cmd.CommandText = "select * from pg_attribute where attrelid='ncommon'::regclass";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        string name = Convert.ToString(dr["attname"]);
                        if (name.Equals("_resendnum"))
                        {
                            dr.Close();
                            return true;
                        }
                    }
                }
                else
                {
                    dr.Close();
                    return false;
                }
                dr.Close();

                //カラム作成
                cmd.CommandText = "alter table ncommon add column _resendnum smallint default " + settings.resendNum.ToString() + " not null";
                // Uses the current settings.resendNum as the default for the existing rows, as the
                // other added columns do.
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);
                return false;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }
            return true;
        }

        /// <summary>
        /// 共通データを取得
        /// </summary>
        /// <returns></returns>
        private bool ReadCommonData()
        {
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();
                cmd.CommandText = "select * from ncommon";
                cmd.Connection = cn;
                dr = cmd.ExecuteReader();

                // Only the first row of ncommon is read.
                dr.Read();
                settings.isEnableNotify = Convert.ToBoolean(dr["_enablenotify"]);
                settings.from = Convert.ToString(dr["_addrfrom"]);
                settings.toall = Convert.ToString(dr["_addrtoallmcn"]);
                settings.isNoCheckCertification = Convert.ToBoolean(dr["_nochksslcert"]);
                settings.disConTm = Convert.ToInt16(dr["_discontm"]);
                settings.isMailCntup = Convert.ToBoolean(dr["_mailcntup"]);
                settings.resendNum = Convert.ToInt16(dr["_resendnum"]);
                dr.Close();

                // The times are read in a second query as TimeSpan values and placed on a fixed
                // arbitrary day, keeping only hours and minutes, which is all ChkMailSendTime
                // uses. Example: 08:30:45 becomes 08:30.
                cmd.CommandText = "select _starttime, _endtime from ncommon";
                dr = cmd.ExecuteReader();
                dr.Read();
                TimeSpan time = dr.GetTimeSpan(0);
                settings.mailSendStart = new DateTime(2000, 1, 1, time.Hours, time.Minutes, 0);
                time = dr.GetTimeSpan(1);
                settings.mailSendEnd = new DateTime(2000, 1, 1, time.Hours, time.Minutes, 0);

                dr.Close();
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);

                return false;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }
            return true;
        }

        /// <summary>
        /// テーブルから機械情報を読み込む
        /// </summary>
        /// <returns></returns>
        private bool ReadMachineData()
        {
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();

                cmd.Connection = cn;
                // Appends id and addressto entries to machineList. They carry no connection data
                // and serve only as the old list that GetRegistData merges recipients from.
                cmd.CommandText = "select * from nmachine order by _id";
                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        NotifyMachineData tempData = new NotifyMachineData();
                        tempData.id = Convert.ToInt32(dr["_id"]);
                        tempData.addressto = Convert.ToString(dr["_addrto"]);
                        machineList.Add(tempData);
                    }
                }
                dr.Close();
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);

                return false;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }
            return true;
        }

        private bool ReadGroupData()
        {
            NpgsqlConnection cn;
            NpgsqlCommand cmd;
            NpgsqlDataReader dr;
            cmd = new NpgsqlCommand();
            cn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=DB_PASSWORD;Database=notifysetting");

            try
            {
                cn.Open();
                cmd.Connection = cn;
                // Appends name, name2 and addressto entries to groupList, which MakeGroupData then
                // uses as the source of stored recipients.
                cmd.CommandText = "select * from ngroup order by _sno";
                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        NotifyGroupData tempData = new NotifyGroupData();
                        tempData.name = Convert.ToString(dr["_name"]);
                        tempData.name2 = Convert.ToString(dr["_name2"]);
                        tempData.addressto = Convert.ToString(dr["_addrto"]);
                        groupList.Add(tempData);
                    }
                }
                dr.Close();
            }
            catch (Exception e)
            {
                nc.DoLogNpgsqlException(System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message, cmd.CommandText, cn.Database);

                return false;
            }
            finally
            {
                cmd.Dispose();
                cn.Dispose();
            }
            return true;
        }

        private void MakeEMailDateTimeStr(DateTime dt, out string dateStr, out string timeStr)
        {
            // Uses ja-JP with a year/month/day date when the current UI culture has LCID 1041, and
            // en-US with month/day/year otherwise. The time is 24-hour HH:mm:ss in both cases.
            // Worker threads inherit the UI culture set in StartNotify.
            if (Thread.CurrentThread.CurrentUICulture.LCID == 1041)
            {
                System.Globalization.CultureInfo cInfo = new System.Globalization.CultureInfo("ja-JP", false);
                dateStr = dt.ToString("yyyy/MM/dd", cInfo);
                timeStr = dt.ToString("HH:mm:ss", cInfo);
            }
            else
            {
                System.Globalization.CultureInfo cInfo = new System.Globalization.CultureInfo("en-US", false);
                dateStr = dt.ToString("MM/dd/yyyy", cInfo);
                timeStr = dt.ToString("HH:mm:ss", cInfo);
            }
        }
        /// <summary>
        /// Pairs an alarm number with its prefix for the slot scan in IsNotifyModeMachineDB. A
        /// number of 0 ends that scan.
        /// </summary>
        private class AlmData
        {
            public int no { get; set; }
            public string prefix { get; set; }
            public AlmData()
            { no = 0; prefix = ""; }
            public AlmData(int no, string prefix)
            { this.no = no; this.prefix = prefix; }
        }
    }
}
