/*
 * Builds the PostgreSQL databases mstatus and mrecord for a list of machines and turns each poll
 * of a machine into rows in them. The machine list is held in parallel lists shared across the
 * class: idList, groupList, group2List, machineList, ncmakerList and handleList. curMcn keeps each
 * machine's last seen values so that a poll can tell what changed. The init methods drop, truncate
 * or recreate tables and seed one row per machine. The SetNCListInfoToDB overloads read a machine
 * through the SG controller calls or from a parsed CSV record, then write record rows and the
 * information row, and the AlarmManagement methods mark a failed machine as having no connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Npgsql;
using System.Reflection;
using System.ServiceModel;
using NotifyData;
using ApManager;
using CollectorServiceApi;
using System.IO.Ports;
using StarGate;

namespace CollectorService
{
    public partial class CollectorCommServer : ICollector
    {
        // NC-LISTの情報でmstatus/mrecord DBを作りなおす
        private bool InitNCListDatabase()
        {
            // mstatus DBを削除して一から作りなおす
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                // The rebuild runs in three stages, each on its own connection: drop and recreate
                // mstatus while connected to the postgres database, create and seed the mstatus
                // tables, then make sure mrecord and its per-machine tables exist. One command
                // object is reused and only its Connection is swapped between stages. The first
                // failure logs and returns false, so later stages do not run. A true result means
                // every statement succeeded.
                using (NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Database=postgres"))
                {
                    try
                    {
                        conn.Open();
                        // Sessions still open on mstatus are collected first because PostgreSQL
                        // refuses DROP DATABASE while other sessions are connected to it. The
                        // reader is closed before the next command because the connection is
                        // shared.
                        cmd.CommandText = "select pid from pg_stat_activity where datname='mstatus'";
                        cmd.Connection = conn;
                        NpgsqlDataReader reader = cmd.ExecuteReader();
                        List<int> pidList = new List<int>();
                        while (reader.Read())
                        {
                            pidList.Add(Convert.ToInt32(reader.GetValue(0)));
                        }
                        reader.Close();

                        for (short l = 0; l < pidList.Count; l++)
                        {
                            // Each pid is terminated with its own statement. The pg_backend_pid()
                            // filter keeps this session out of the match. pg_terminate_backend
                            // returns false, and does not fail, for a pid that has already exited.
                            cmd.CommandText = "select pg_terminate_backend (" + pidList[l] +")" +
                                              " from pg_stat_activity where datname='mstatus' and pid <> pg_backend_pid()";
                            cmd.ExecuteNonQuery();
                        }

                        // IF EXISTS lets a first run, when there is no mstatus yet, go straight on
                        // to CREATE.
                        cmd.CommandText = "DROP DATABASE IF EXISTS mstatus";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "CREATE DATABASE mstatus";
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // The log entry includes cmd.CommandText, so it names the statement that
                        // failed together with the database in use.
                        DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, cmd.CommandText, conn.Database);
                        return false;
                    }
                }

                // The second stage runs inside the newly created mstatus. The four tables must
                // exist before the seeding loop below inserts into them.
                using (NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Database=mstatus"))
                {
                    try
                    {
                        conn.Open();
                        cmd.Connection = conn;
                        cmd.CommandText = SqlCmdMakeInformationTable();
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = SqlCmdMakeAlarmTable();
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = SqlCmdMakeOperatorTable();
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = SqlCmdMakeCollectorStatusTable();
                        cmd.ExecuteNonQuery();

                        for (int i = 0; i < idList.Count; i++)
                        {
                            // Information rows are numbered i + 1, so the first machine gets 1.
                            // Each id also gets one alarm row and one operator row. groupList,
                            // group2List and machineList must be at least as long as idList.
                            cmd.CommandText = SqlCmdInitInformationTable(i + 1, idList[i], groupList[i], group2List[i], machineList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdInitAlarmTable(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdInitOperatorTable(idList[i]);
                            cmd.ExecuteNonQuery();
                        }

                        // mrecordDBの有無チェック
                        cmd.CommandText = "SELECT COUNT(*) FROM pg_database WHERE datname='mrecord'";
                        // mrecord is only created when pg_database has no entry for it, so
                        // existing recorded data is not dropped here.
                        object cnt = cmd.ExecuteScalar();
                        if (Convert.ToInt32(cnt) == 0)
                        {
                            cmd.CommandText = "CREATE DATABASE mrecord";
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, cmd.CommandText, conn.Database);
                        return false;
                    }
                }

                // The third stage creates five record tables per machine id. It runs the same
                // statements as InitRecordDatabase and the mrecord stage of ReInitNCListDatabase.
                using (NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Database=mrecord"))
                {
                    try
                    {
                        conn.Open();
                        cmd.Connection = conn;

                        for (short i = 0; i < idList.Count; i++)
                        {
                            cmd.CommandText = SqlCmdMakeChgtmrecordTable(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeStsrecordTable(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeCntrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeSetrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeAlmrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, cmd.CommandText, conn.Database);
                        return false;
                    }
                }
            }

            return true;
        }

        // MstatusBに保存する機器のモニタ情報を初期化する
        private bool InitMonitorDatabase()
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                // Resets mstatus in place without dropping the database: it empties the three
                // tables, drops every infotlc table, and reseeds only machines whose maker is not
                // "N/M". The first failing statement is logged and the method returns false.
                using (NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Database=mstatus"))
                {
                    try
                    {
                        conn.Open();
                        cmd.Connection = conn;
                        // RESTART IDENTITY also resets the sequences owned by the table's columns,
                        // so generated ids start again after the truncate.
                        cmd.CommandText = "truncate table  information restart identity";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "truncate table  alarm restart identity";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "truncate table  operator restart identity";
                        cmd.ExecuteNonQuery();

                        List<string> tblNameList = new List<string>();
                        // In LIKE the underscore matches any single character, so this finds every
                        // ordinary table (relkind 'r') named "infotlc" plus at least one more
                        // character. The names are collected and the reader is closed before any
                        // drop, because the shared connection cannot run another command while the
                        // reader is open.
                        cmd.CommandText = "select relname from pg_class where relkind='r' and relname like 'infotlc_%'";
                        NpgsqlDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            tblNameList.Add(Convert.ToString(reader["relname"]));
                        }
                        reader.Close();

                        foreach(string tblName in tblNameList)
                        {
                            // The name is quoted, with any embedded double quote doubled, so each
                            // table is dropped by its exact stored name, case included.
                            cmd.CommandText = "drop table \"" + tblName.Replace("\"", "\"\"") + "\"";
                            cmd.ExecuteNonQuery();
                        }

                        // newIndex counts only the seeded machines, so the row numbers stay
                        // consecutive. With three machines where the second is "N/M", the first
                        // and third get 1 and 2. Each seeded machine also gets a new infotlc table
                        // in place of the one dropped above.
                        int newIndex = 1;
                        for (int i = 0; i < idList.Count; i++)
                        {
                            if (!ncmakerList[i].Equals("N/M"))
                            {
                                cmd.CommandText = SqlCmdInitInformationTable(newIndex, idList[i], groupList[i], group2List[i], machineList[i]);
                                cmd.ExecuteNonQuery();
                                newIndex++;
                                cmd.CommandText = SqlCmdInitAlarmTable(idList[i]);
                                cmd.ExecuteNonQuery();
                                cmd.CommandText = SqlCmdInitOperatorTable(idList[i]);
                                cmd.ExecuteNonQuery();
                                cmd.CommandText = SqlCmdMakeInfotlcTable(idList[i]);
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, cmd.CommandText, conn.Database);
                        return false;
                    }
                }
            }

            return true;
        }

        // MrecordBに記録しているDBを作りなおす
        private bool InitRecordDatabase()
        {
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                // Creates the five per-machine record tables in mrecord. If mrecord does not
                // exist, Open throws inside the try, and the method logs and returns false.
                using (NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Database=mrecord"))
                {
                    try
                    {
                        conn.Open();
                        cmd.Connection = conn;

                        for (short i = 0; i < idList.Count; i++)
                        {
                            cmd.CommandText = SqlCmdMakeChgtmrecordTable(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeStsrecordTable(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeCntrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeSetrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeAlmrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, cmd.CommandText, conn.Database);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Restores the mstatus rows from the machine lists without recreating any table, then
        /// makes sure mrecord and its record tables exist. Unlike InitMonitorDatabase it uses
        /// DELETE, which leaves identity sequences where they were, and it numbers every machine,
        /// "N/M" included, as i + 1. Failures are only logged, and a failure in the mstatus stage
        /// skips the mrecord stage.
        /// </summary>
        private void ReInitNCListDatabase()
        {
            // テーブルを初期化してNC-LISTの情報を元に戻す
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                using (NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Database=mstatus"))
                {
                    try
                    {
                        conn.Open();
                        cmd.Connection = conn;
                        cmd.CommandText = "delete from information";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "delete from operator";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = "delete from alarm";
                        cmd.ExecuteNonQuery();

                        for (int i = 0; i < idList.Count; i++)
                        {
                            cmd.CommandText = SqlCmdInitInformationTable(i + 1, idList[i], groupList[i], group2List[i], machineList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdInitAlarmTable(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdInitOperatorTable(idList[i]);
                            cmd.ExecuteNonQuery();
                        }

                        // mrecordDBの有無チェック
                        cmd.CommandText = "SELECT COUNT(*) FROM pg_database WHERE datname='mrecord'";
                        object cnt = cmd.ExecuteScalar();
                        if (Convert.ToInt32(cnt) == 0)
                        {
                            cmd.CommandText = "CREATE DATABASE mrecord";
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, cmd.CommandText, conn.Database);
                        return;
                    }
                }

                // テーブルを初期化してNC-LISTの情報を元に戻す mrecord
                using (NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=postgres;Password=<password>;Database=mrecord"))
                {
                    try
                    {
                        conn.Open();
                        cmd.Connection = conn;

                        for (short i = 0; i < idList.Count; i++)
                        {
                            cmd.CommandText = SqlCmdMakeChgtmrecordTable(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeStsrecordTable(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeCntrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeSetrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                            cmd.CommandText = SqlCmdMakeAlmrecord(idList[i]);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        DoLogNpgsqlException(MethodBase.GetCurrentMethod().Name, ex.Message, cmd.CommandText, conn.Database);
                        return;
                    }
                }
            }
        }

        private void SetInfoToDB(int sIndex, int eIndex)
        {
            // The range is inclusive: sIndex 2 and eIndex 4 poll machines 2, 3 and 4. If sIndex is
            // greater than eIndex, nothing runs. Both bounds must lie within the machine lists.
            for (int i = sIndex; i <= eIndex; i++)
            {
                SetNCListInfoToDB(i);
            }
        }

        private void SetNCListInfoToDB(int index)
        {
            // Polls one machine through the SG calls and writes what changed. CSV machines are
            // handled by the CsvReadData overload, and "N/M" machines are not polled here at all.
            if (ncmakerList[index].Equals("CSV"))
            {
                return;
            }

            if (ncmakerList[index].Equals("N/M"))
            {
                return;
            }

            // These defaults (empty names, zero times, fresh data objects) are written for any
            // field not read in this poll. upInfo records which fields were actually read.
            string[] prgName = new string[3] { "", "", "" };
            string[] prgComment = new string[3] { "", "", "" };
            Int16[] cycleTime = new Int16[4] { 0, 0, 0, 0 };
            int[] totalTime = new int[4] { 0, 0, 0, 0 };
            MonitoringData monitorData = new MonitoringData();
            BarChgCalcData barChgData = new BarChgCalcData();
            TlcSettingData tlcSetData = new TlcSettingData();
            UpInformationTable upInfo = new UpInformationTable();

            // A zero handle means the machine is not connected. The information row is still
            // updated, with defaults and no upInfo flags set, and nothing else is read.
            if (handleList[index] == 0)
            {
                UpdateInformationTbl(idList[index], monitorData, prgName, prgComment, cycleTime, totalTime, barChgData, tlcSetData, DateTime.Now, upInfo);
                return;
            }

            // モニタリング情報取得 ++++++++++++++++++++
            bool isCpUpdate = false;    // Status更新
            bool isCntUpdate = false;   // Count更新
            bool isStateUpdate = false; // NCモード更新
            bool isSettingUpdate = false; // Setting更新
            bool isTlcUpdate = false;   // Status,NCモード,Settingいずれかの更新
            bool waitComment = false;   // コメント行を取りきれなかった場合の待ちフラグ
            bool isAliveComment = false;     // コメント取得おける状態か
            bool busyTLData = false;    // ToolLifeCounterを取りきれなかった
            int alarmTblId = -1;
            Int16 retCode;

            UInt16 almMsgNum = 5;
            int[] almDvcNum = new int[5] { 0, 0, 0, 0, 0 };
            string[] almDvcMsg = new string[5] { "", "", "", "", "" };
            string[] alAxisMsg = new string[5] { "", "", "", "", "" };
            int[] almNum = new int[5] { 0, 0, 0, 0, 0 };
            string[] alMsg = new string[5] { "", "", "", "", "" };
            string[] alAxis = new string[5] { "", "", "", "", "" };
            int[] almExtNum = new int[5] { 0, 0, 0, 0, 0 };
            string[] almExtMsg = new string[5] { "", "", "", "", "" };
            string[] alAxisExt = new string[5] { "", "", "", "", "" };

            UInt16 operatorMsgNum = 5;
            int[] operatorNum = new int[operatorMsgNum];
            string[] operatorMsg = new string[operatorMsgNum];
            string[] operatorMsgAppend = new string[operatorMsgNum];

            Int16 path = 0;
            // A pathNum of 0 means the path number is not known yet. It is read once and cached in
            // curMcn, so later polls skip the call. A failed read goes to AlarmManagement, which
            // disconnects this machine.
            if (curMcn[index].pathNum == 0)
            {
                retCode = SG.GetPathNumber(handleList[index], out path);
                if (retCode != 0)
                {
                    AlarmManagement(index, retCode, "GetPathNumber");
                    return;
                }
                else
                {
                    curMcn[index].pathNum = path;
                }
            }

            // The "(OC)" maker variants read their monitoring data through GetMonitoringDataOC.
            // Cycle time, tool life and running time further down are read only for plain "FANUC"
            // and "MITSUBISHI".
            if (ncmakerList[index].Equals("FANUC(OC)") || ncmakerList[index].Equals("MITSUBISHI(OC)"))
            {
                if (!GetMonitoringDataOC(index, handleList[index], curMcn[index].pathNum, monitorData))
                {
                    return;
                }
            }
            else
            {
                if (!GetMonitoringData(index, handleList[index], curMcn[index].pathNum, monitorData))
                {
                    return;
                }
            }
            

            // 機器モニタ情報を比較して更新必要な箇所をフラグ立て
            if (curMcn[index].setting != monitorData.isSettingMode) { isSettingUpdate = true; }
            else { isSettingUpdate = false; }
            // Each field is compared with the value cached from the previous poll, and the cache
            // is overwritten at once. A change therefore raises its flag only in the poll that
            // first sees it, and the cache is updated before any of the reads below.
            curMcn[index].setting = monitorData.isSettingMode;

            if (curMcn[index].status != monitorData.status) { isCpUpdate = true; }
            else { isCpUpdate = false; }
            curMcn[index].status = monitorData.status;

            if (curMcn[index].count != monitorData.count) { isCntUpdate = true; }
            else { isCntUpdate = false; }
            curMcn[index].count = monitorData.count;

            if (curMcn[index].ncMode != monitorData.ncMode) { isStateUpdate = true; }
            else { isStateUpdate = false; }
            curMcn[index].ncMode = monitorData.ncMode;

            // isTlcUpdate collects status, NC mode and setting changes. It is later passed to
            // InsertRecordTbl as the state-change flag.
            if (isCpUpdate || isStateUpdate || isSettingUpdate)
            {
                isTlcUpdate = true;
            }

            if (isStateUpdate && (monitorData.ncMode == 4 || monitorData.ncMode == 5) ||   // 編集/メモリで実行
                curMcn[index].busyComment ||    // 前回のプログラム名/コメント読み込みで取りきれなかったデータがある
                isCpUpdate && monitorData.status == 20 && !monitorData.isSettingMode && monitorData.stsLampMem != 0 ||    // メモリ運転中で起動
                isSettingUpdate && !monitorData.isSettingMode && monitorData.stsLampMem != 0)    // メモリ運転中で立上
            {
                // The program name and comment are read in four cases: the NC mode has just
                // changed to 4 or 5, the previous comment read was incomplete, the status has just
                // changed to 20 outside setting mode with stsLampMem non-zero, or setting mode has
                // just been left with stsLampMem non-zero. Because && binds tighter than ||, each
                // line of the condition is one whole case.
                isAliveComment = true;

                if (!GetPrgName(index, handleList[index], curMcn[index].pathNum, prgName))
                {
                    return;
                }
                else
                {
                    upInfo.prgName = true;
                }

                if (!GetPrgComment(index, handleList[index], curMcn[index].pathNum, prgName, prgComment, out waitComment))
                {
                    // An incomplete comment read (waitComment set) is not treated as a failure.
                    // busyComment is set, which meets the condition above on the next poll so the
                    // read is tried again, and this poll goes on without a comment. Any other
                    // failure returns.
                    if (waitComment)
                    {
                        curMcn[index].busyComment = true;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    curMcn[index].busyComment = false;
                    upInfo.comment = true;
                    curMcn[index].isFirstComment = false;
                }
            }

            if (!isAliveComment)
            {
                // Outside the cases above, the name is still read while isFirstComment is set and
                // on every poll in MDI mode (ncMode 6). In MDI the comment is not read, but
                // upInfo.comment is set, so the empty comment strings are written. isFirstComment
                // is cleared only after a complete comment read.
                if (curMcn[index].isFirstComment || monitorData.ncMode == 6)  // プログラム名コメント情報初回取得 もしくはMDIだったら都度コメント取得
                {
                    if (!GetPrgName(index, handleList[index], curMcn[index].pathNum, prgName))
                    {
                        return;
                    }
                    else
                    {
                        upInfo.prgName = true;
                    }
                    if (monitorData.ncMode != 6)
                    {
                        if (!GetPrgComment(index, handleList[index], curMcn[index].pathNum, prgName, prgComment, out waitComment))
                        {
                            if (!waitComment)
                            {
                                return;
                            }
                        }
                        else
                        {
                            upInfo.comment = true;
                            curMcn[index].isFirstComment = false;
                        }
                    }
                    else    // MDIの場合
                    {
                        upInfo.comment = true;
                    }
                }
            }

            // 操作メッセージ取得
            if (!ReadOperatorMessage(index, handleList[index], ncmodelList[index],
                                     operatorMsgNum, operatorNum, operatorMsg))
            {
                return;
            }
            else
            {
                // Operator messages are read and stored on every connected poll. They are read
                // before the alarm handling, which may store them again as alarm entries.
                SetOprMsgToDB(idList[index], operatorMsgNum, operatorNum, operatorMsg);
            }

            // アラームメッセージ読み込み ステータスが故障状態に変わった場合のみ実行
            if (isCpUpdate && (monitorData.status == 10 || monitorData.status == 11))
            {
                // Alarms are read only in the poll where the status changes to 10 or 11, with up
                // to five entries in each of three groups. While the status stays at 10 or 11, the
                // alarm table is left untouched.
                if (!ReadAlarmMessage(index, handleList[index], ncmodelList[index], curMcn[index].pathNum,
                                      almMsgNum, almNum, alMsg, alAxis,
                                      almDvcNum, almDvcMsg, alAxisMsg,
                                      almExtNum, almExtMsg, alAxisExt))
                {
                    return;
                }
                else
                {
                    // The three groups are inserted as types 1, 2 and 3. alarmTblId starts at -1
                    // and is passed by reference through all three calls and later to
                    // InsertRecordTbl, so any id one call sets is seen by the calls after it.
                    InsertAlarmTbl(idList[index], ref alarmTblId, 1,
                                   almNum, alMsg, alAxis, false);
                    InsertAlarmTbl(idList[index], ref alarmTblId, 2,
                                   almDvcNum, almDvcMsg, alAxisMsg, false);
                    InsertAlarmTbl(idList[index], ref alarmTblId, 3,
                                   almExtNum, almExtMsg, alAxisExt, false);

                    UpdateAlarmTbl(idList[index], almNum, alMsg, alAxis,
                                   almDvcNum, almDvcMsg, alAxisMsg,
                                   almExtNum, almExtMsg, alAxisExt);
                }

                // When no group has an alarm number in its first slot but operator messages exist,
                // the operator messages are inserted as type 0 with the last argument true. When
                // there are neither alarms nor operator messages, only a log line is written.
                if (CalcOprMsgNum(operatorNum) > 0 && almNum[0] == 0 && almDvcNum[0] == 0 && almExtNum[0] == 0)
                {   // アラームNoがすべて0で操作メッセージあり と判定
                    InsertAlarmTbl(idList[index], ref alarmTblId, 0,
                                   operatorNum, operatorMsgAppend, operatorMsg, true);
                }
                else if (CalcOprMsgNum(operatorNum) < 1 && almNum[0] == 0 && almDvcNum[0] == 0 && almExtNum[0] == 0)
                {
                    DoLog(index, "no alarm message");
                }
            }
            else if (monitorData.status != 10 && monitorData.status != 11)
            {
                // When the status is neither 10 nor 11, UpdateAlarmTbl receives the untouched
                // arrays of zeros and empty strings.
                UpdateAlarmTbl(idList[index], almNum, alMsg, alAxis, almDvcNum, almDvcMsg, alAxisMsg,
                               almExtNum, almExtMsg, alAxisExt);
            }

            if (isCntUpdate)
            {
                upInfo.cntchgdttm = true;
                retCode = 0;

                // Cycle time is read only when the count changed, and only for plain FANUC and
                // MITSUBISHI. The out arguments fill cycleTime from index 3 down to 0, the same
                // layout the CSV overload uses for hours, minutes, seconds and milliseconds.
                if (ncmakerList[index].Equals("FANUC") || ncmakerList[index].Equals("MITSUBISHI"))
                {
                    retCode = SG.ReadCycleTime(handleList[index], out cycleTime[3], out cycleTime[2],
                                             out cycleTime[1], out cycleTime[0]);
                    if (retCode != 0)
                    {
                        AlarmManagement(index, retCode, "ReadCycleTime");
                        return;
                    }
                    else
                    {
                        upInfo.cycletime = true;
                    }
                }
            }

            // Tool-life data is read when the count changed or when a previous poll left it
            // incomplete. upInfo.tlcdata is set before SetToolLifeCounterInfoToDB runs, so an
            // incomplete counter read still lets the settings and bar-change data just read be
            // written, and busyTLData makes the next poll try again.
            if (isCntUpdate || curMcn[index].busyTLData)
            {
                if (ncmakerList[index].Equals("FANUC") || ncmakerList[index].Equals("MITSUBISHI"))
                {
                    if (!GetTlcSettingData(index, handleList[index], tlcSetData))
                    {
                        return;
                    }
                    if (!GetBarChgCalcData(index, handleList[index], barChgData))
                    {
                        return;
                    }

                    upInfo.tlcdata = true;
                    if (!SetToolLifeCounterInfoToDB(index, curMcn[index].pathNum, out busyTLData))
                    {
                        if (busyTLData)
                        {
                            curMcn[index].busyTLData = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        curMcn[index].busyTLData = false;
                    }
                }
            }

            if (isCntUpdate || isAliveComment)
            {
                // The counters are read again when the count changed or a comment was read.
                // monitorData.count is replaced by proc here, while curMcn keeps the count read at
                // the start of this poll.
                retCode = SG.ReadCounterDat(handleList[index], out int preset, out int proc, out int total);
                if (retCode != 0)
                {
                    AlarmManagement(index, retCode, "ReadCounterDat");
                    return;
                }
                else
                {
                    monitorData.preset = preset;
                    monitorData.count = proc;
                    monitorData.total = total;
                    upInfo.preset = true;
                    upInfo.total = true;
                }
            }

            // Running time is read when the state, the count or the comment changed. Those are
            // also the cases in which a record row is inserted.
            if (isTlcUpdate || isCntUpdate || isAliveComment)
            {
                if (ncmakerList[index].Equals("FANUC") || ncmakerList[index].Equals("MITSUBISHI"))
                {
                    Int16[] running = new Int16[3];
                    retCode = 0;
                    // The first out value goes to totalTime[3]. The other three arrive as Int16 in
                    // running[2], running[1] and running[0] and are widened into totalTime[2],
                    // totalTime[1] and totalTime[0].
                    retCode = SG.ReadRunningTime(handleList[index], out totalTime[3],
                                                 out running[2], out running[1], out running[0]);
                    if (retCode != 0)
                    {
                        AlarmManagement(index, retCode, "ReadRunningTime");
                        return;
                    }
                    else
                    {
                        totalTime[0] = running[0];
                        totalTime[1] = running[1];
                        totalTime[2] = running[2];
                        upInfo.runningtime = true;
                    }
                }

                InsertRecordTbl(idList[index], ref alarmTblId,
                                isTlcUpdate, isCntUpdate, isAliveComment, monitorData, prgName,
                                prgComment, cycleTime, totalTime);
            }

            // The information row is written last, with upInfo marking which fields hold fresh
            // values. Every early return above skips this write.
            UpdateInformationTbl(idList[index], monitorData, prgName, prgComment, cycleTime, totalTime, barChgData, tlcSetData, DateTime.Now, upInfo);
        }

        private void SetNCListInfoToDB(CsvReadData csvData, out int index)
        {
            // Applies one parsed CSV record to the machine it names. index is set by FindIndex and
            // stays -1 when the identifier is not found, and then nothing is written. Program
            // comments, tool-life data and running time are never filled here, so those arguments
            // keep their defaults.
            index = -1;
            string[] prgName = new string[3] { "", "", "" };
            string[] prgComment = new string[3] { "", "", "" };
            Int16[] cycleTime = new Int16[4] { 0, 0, 0, 0 };
            int[] totalTime = new int[4] { 0, 0, 0, 0 };
            MonitoringData monitorData = new MonitoringData();
            BarChgCalcData barChgData = new BarChgCalcData();
            TlcSettingData tlcSetData = new TlcSettingData();
            UpInformationTable upInfo = new UpInformationTable();

            // csvIdentifierが存在してなければ書き込み無しで終了
            if (!FindIndex(csvData, csvDefine.identifier, out index))
            {
                return;
            }

            // モニタリング情報取得 ++++++++++++++++++++
            bool isCpUpdate = false;    // Status更新
            bool isCntUpdate = false;   // Count更新
            bool isStateUpdate = false; // Status記録更新

            bool isAliveComment = false;     // コメント取得おける状態か

            int alarmTblId = -1;

            // Only a record with stsconn 9 is compared and recorded. Any other value skips to the
            // final update, which writes defaults with no upInfo flags set.
            if (csvData.stsconn == 9)
            {
                // モニタリング情報 ステータス・カウント初期化
                isCntUpdate = false;
                isCpUpdate = false;
                isStateUpdate = false;
                isAliveComment = false;

                alarmTblId = -1;

                if (!GetMonitoringData(csvData, monitorData))
                {
                    return;
                }

                // 機器モニタ情報を比較して更新必要な箇所をフラグ立て
                if (curMcn[index].status != monitorData.status) { isCpUpdate = true; }
                else { isCpUpdate = false; }
                curMcn[index].status = monitorData.status;

                if (curMcn[index].count != monitorData.count) { isCntUpdate = true; }
                else { isCntUpdate = false; }
                curMcn[index].count = monitorData.count;

                // Here a change of status is itself the state change, so isStateUpdate simply
                // follows isCpUpdate.
                if (isCpUpdate)
                {
                    isStateUpdate = true;
                }

                // The program name is taken from the record when the status changes to 20 or when
                // it is anything other than 20. Only a status that stays at 20 leaves the name
                // unset for this update.
                if (isCpUpdate && monitorData.status == 20)
                {
                    isAliveComment = true;
                    prgName[0] = csvData.prgname;
                    upInfo.prgName = true; // コメントは都度取得しない
                }

                if(!isAliveComment && monitorData.status != 20)
                {
                    prgName[0] = csvData.prgname;
                    upInfo.prgName = true; // コメントは都度取得しない
                }

                if (isCntUpdate)
                {
                    upInfo.cntchgdttm = true;
                    // cycletime is a TimeSpan split into the cycleTime layout: 1:02:03.456 gives
                    // [3]=1, [2]=2, [1]=3 and [0]=456. Hours is only the hours part, from 0 to 23,
                    // so whole days are not carried over.
                    cycleTime[3] = (Int16)csvData.cycletime.Hours;
                    cycleTime[2] = (Int16)csvData.cycletime.Minutes;
                    cycleTime[1] = (Int16)csvData.cycletime.Seconds;
                    cycleTime[0] = (Int16)csvData.cycletime.Milliseconds;
                    upInfo.cycletime = true;
                }

                // isAliveComment can only be true together with isCpUpdate here, so a record row
                // is inserted exactly when the status or the count changed.
                if (isStateUpdate || isCntUpdate || isAliveComment)
                {
                    InsertRecordTbl(idList[index], ref alarmTblId,
                                    isStateUpdate, isCntUpdate, isAliveComment, monitorData, prgName,
                                    prgComment, cycleTime, totalTime);
                }
            }
            
            UpdateInformationTbl(idList[index], monitorData, prgName, prgComment, cycleTime, totalTime, barChgData, tlcSetData, DateTime.Now, upInfo);
        }

        private void AlarmManagement(int index, short alarmNo, string sgFuncName)
        {
            // Handles a failed SG call. It logs the function name and return code, disconnects
            // when a handle is held, and zeroes the handle so the next poll takes the unconnected
            // path. reconnect is set to retryNum and the machine is queued with AddReconnectList.
            // A no-connection record is inserted only when the cached status is not -1, and this
            // happens before curMcn[index].Init() is called.
            DoLog(index, "Err SG func=" + sgFuncName + " alm=" + alarmNo.ToString());

            if (handleList[index] != 0)
            {
                SG.DisconnectNC(handleList[index]);
            }
            handleList[index] = 0; //切断
            reconnect[index] = retryNum;
            AddReconnectList(index);

            if (curMcn[index].status != -1)   // mstatus処理はコネクションスレッド側を優先で
            {
                InsertRecordTblNoConnData(idList[index]);
            }

            UpdateMstatusDBNoConnData(idList[index]);
            curMcn[index].Init();
        }

        private void AlarmManagementCsv(int index)
        {
            // Marks a CSV machine as having no connection, the same way AlarmManagement does, but
            // without any handle or reconnect handling.
            DoLog(index, "Err read csv data");

            if (curMcn[index].status != -1)   // mstatus処理はコネクションスレッド側を優先で
            {
                InsertRecordTblNoConnData(idList[index]);
            }
            UpdateMstatusDBNoConnData(idList[index]);
            curMcn[index].Init();
        }

        private void AlarmManagementCsv(List<int> updateIndex)
        {
            // Marks every CSV machine whose index is missing from updateIndex as having no
            // connection. With CSV machines at 0 and 2 and updateIndex {0}, only machine 2 is
            // marked. An empty list marks every CSV machine.
            for (int i = 0; i < ncmakerList.Count; i++)
            {
                if (ncmakerList[i].Equals("CSV"))
                {
                    // flg records whether i appears in updateIndex, and the inner loop stops at
                    // the first match.
                    bool flg = false;
                    foreach(int index in updateIndex)
                    {
                        if(i == index)
                        {
                            flg = true;
                            break;
                        }
                    }
                    if(!flg)
                    {
                        AlarmManagementCsv(i);
                    }
                }
            }
        }

    }



}
