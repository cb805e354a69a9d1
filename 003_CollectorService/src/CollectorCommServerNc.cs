/*
 * Reads machine state from CNC controllers through the SG library, or from CSV records, and fills
 * the monitoring, tool-life, bar-change, program and message structures for one machine at a time.
 * The SG-backed methods share one pattern: call an SG function, and on a nonzero return pass the
 * code and function name to AlarmManagement and return false. Machines are addressed by an index
 * into the parallel lists idList, ncmakerList, ipList, machineList and handleList. Paths are
 * capped at three, so arrays indexed by path-1 need three slots. Program-comment and tool-life
 * reads report FE_BUSY through an out flag instead of raising an alarm, so the caller can retry on
 * a later cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StarGate;

namespace CollectorService
{
    public partial class CollectorCommServer
    {
        /// <summary>
        /// 機器の状態(ランプ)を決める: アラームあり=10、自動運転中=20、操作メッセージあり(停止中)=11、
        /// 1サイクル停止=1、それ以外=0
        /// </summary>
        internal static short ToMachineStatus(bool isAlarm, short run, bool isOprMsg)
        {
            // The order of checks sets the priority: alarm beats run, and run beats operator
            // message. For example, isAlarm=false, run=2 and isOprMsg=true gives StAlarm2, not
            // StStop2.
            if (isAlarm) return Constants.StAlarm1;
            if (run == 1) return Constants.StRun;
            if (isOprMsg) return Constants.StAlarm2;
            if (run == 2) return Constants.StStop2;
            return Constants.StStop1;
        }

        // モニタリング情報取得
        private bool GetMonitoringData(int index, ushort hndl, short pathNum, MonitoringData md)
        {
            short ret;
            short setting, run, mode, mem;
            // preset and total are read, but only count is stored.
            int preset, count, total;

            if ((ret = SG.CheckSettingMode(hndl, out setting)) != 0) { AlarmManagement(index, ret, "CheckSettingMode"); return false; }
            if ((ret = SG.ReadSignalStatus(hndl, out run)) != 0) { AlarmManagement(index, ret, "ReadSignalStatus"); return false; }
            if ((ret = SG.GetCncMode(hndl, out mode)) != 0) { AlarmManagement(index, ret, "GetCncMode"); return false; }
            if ((ret = SG.CheckMemoryMode(hndl, out mem)) != 0) { AlarmManagement(index, ret, "CheckMemoryMode"); return false; }
            if ((ret = SG.ReadCounterDat(hndl, out preset, out count, out total)) != 0) { AlarmManagement(index, ret, "ReadCounterDat"); return false; }

            bool isAlarm = false;
            // Only whether any path has an alarm matters here, so the message arrays are thrown
            // away. A pathNum of 0 skips the loop, and a pathNum of 4 still reads only paths 1 to
            // 3.
            for (short path = 1; path <= Math.Min((int)pathNum, 3); path++)
            {
                // This is reset on each pass because the ref argument comes back holding the
                // number of alarms actually read.
                ushort num = 5;
                if ((ret = SG.ReadAlarmMessage(hndl, path, ref num, new int[5], new string[5], new string[5], new string[5], new string[5])) != 0)
                {
                    AlarmManagement(index, ret, "ReadAlarmMessage");
                    return false;
                }
                if (num > 0) isAlarm = true;
            }
            ushort oprNum = 5;
            // Operator messages are read for path 1 only, and a count above zero becomes isOprMsg.
            if ((ret = SG.ReadOperatorMessage(hndl, 1, ref oprNum, new int[5], new string[5], new string[5])) != 0)
            {
                AlarmManagement(index, ret, "ReadOperatorMessage");
                return false;
            }

            // md is written only after every read has succeeded, so a failed read leaves the
            // previous values in md.
            md.isSettingMode = setting != 0;
            md.ncMode = mode;
            md.stsLampMem = mem != 0 ? Constants.StLmpMemOn : Constants.StLmpMemOff;
            md.count = count;
            md.status = ToMachineStatus(isAlarm, run, oprNum > 0);
            return true;
        }

        // モニタリング情報取得(OpenCNC): ハンドルの機種でSGが読み分ける
        private bool GetMonitoringDataOC(int index, ushort hndl, short pathNum, MonitoringData md)
        {
            // This delegates unchanged; the shared method does not branch on the machine type.
            return GetMonitoringData(index, hndl, pathNum, md);
        }

        // モニタリング情報取得(CSV): 信号灯 赤=10 黄=11 緑=20
        private bool GetMonitoringData(CsvReadData csvData, MonitoringData md)
        {
            md.isSettingMode = csvData.stsset;
            md.count = csvData.count;
            md.ncMode = Constants.NcOther;
            md.stsLampMem = Constants.StLmpMemOther;
            // Red is checked first, so red and green both lit gives StAlarm1. CSV data has no NC
            // mode or memory lamp, hence the Other constants.
            if (csvData.stsred) md.status = Constants.StAlarm1;
            else if (csvData.stsylw) md.status = Constants.StAlarm2;
            else if (csvData.stsgrn) md.status = Constants.StRun;
            else md.status = Constants.StStop1;
            return true;
        }

        // CSVの識別子(id / ipaddress / name)で機器を探す
        private bool FindIndex(CsvReadData csvData, string identifier, out int index)
        {
            index = -1;
            for (int i = 0; i < idList.Count; i++)
            {
                // Only CSV machines can match, and the first match wins. An identifier that is
                // none of the three constants never matches, so the method returns false with
                // index -1.
                if (!ncmakerList[i].Equals(Constants.CSV)) continue;
                if ((identifier == Constants.CsvIpAddress && ipList[i] == csvData.ipaddress) ||
                    (identifier == Constants.CsvName && machineList[i] == csvData.name) ||
                    (identifier == Constants.CsvId && idList[i] == csvData.id))
                {
                    index = i;
                    return true;
                }
            }
            return false;
        }

        // パス毎の実行プログラム名
        private bool GetPrgName(int index, ushort hndl, short pathNum, string[] prgName)
        {
            short ret;
            for (short path = 1; path <= Math.Min((int)pathNum, 3); path++)
            {
                string name;
                if ((ret = SG.ReadProgramName(hndl, path, out name)) != 0)
                {
                    AlarmManagement(index, ret, "ReadProgramName");
                    return false;
                }
                // prgName needs at least min(pathNum,3) slots. A null name becomes "", and
                // GetPrgComment then skips that path.
                prgName[path - 1] = name ?? "";
            }
            return true;
        }

        // パス毎のプログラムコメント。読み取り中(FE_BUSY)はwaitCommentで次回に回す
        private bool GetPrgComment(int index, ushort hndl, short pathNum, string[] prgName, string[] prgComment, out bool waitComment)
        {
            short ret;
            waitComment = false;
            for (short path = 1; path <= Math.Min((int)pathNum, 3); path++)
            {
                // A path with an empty program name gets the comment "" without an SG call.
                string comment = "";
                if (!string.IsNullOrEmpty(prgName[path - 1]))
                {
                    ret = SG.ReadProgramComment(hndl, path, prgName[path - 1], out comment);
                    // On a busy read, the comments for earlier paths are already written and the
                    // later ones keep their old values.
                    if (ret == Constants.FE_BUSY)
                    {
                        waitComment = true;
                        return false;
                    }
                    if (ret != 0)
                    {
                        AlarmManagement(index, ret, "ReadProgramComment");
                        return false;
                    }
                }
                prgComment[path - 1] = comment ?? "";
            }
            return true;
        }

        // 操作メッセージ(num件まで)
        private bool ReadOperatorMessage(int index, ushort hndl, string ncmodel, ushort num, int[] oprNo, string[] oprMsg)
        {
            short ret;
            // read is passed by ref, and the count it returns is not used.
            ushort read = num;
            // Prefixes are read into a local array and then discarded.
            string[] prefix = new string[num];
            // The first num slots are cleared because CalcOprMsgNum counts non-zero numbers, so
            // stale entries would be miscounted. oprNo and oprMsg must each hold at least num
            // elements.
            for (int i = 0; i < num; i++) { oprNo[i] = 0; oprMsg[i] = ""; }
            if ((ret = SG.ReadOperatorMessage(hndl, 1, ref read, oprNo, prefix, oprMsg)) != 0)
            {
                AlarmManagement(index, ret, "ReadOperatorMessage");
                return false;
            }
            for (int i = 0; i < num; i++) { oprMsg[i] = oprMsg[i] ?? ""; }
            return true;
        }

        // パス1～3のアラーム(番号・本文・プレフィックス)
        private bool ReadAlarmMessage(int index, ushort hndl, string ncmodel, short pathNum, ushort num,
                                      int[] no1, string[] msg1, string[] pre1, int[] no2, string[] msg2, string[] pre2,
                                      int[] no3, string[] msg3, string[] pre3)
        {
            // The per-path arrays are grouped so that path p uses index p-1. Arrays for paths
            // beyond pathNum are left untouched.
            int[][] no = { no1, no2, no3 };
            string[][] msg = { msg1, msg2, msg3 };
            string[][] pre = { pre1, pre2, pre3 };
            for (short path = 1; path <= Math.Min((int)pathNum, 3); path++)
            {
                ushort read = num;
                // The prefix array goes in the fourth argument and the message array in the fifth.
                // The last two arrays are scratch space and are discarded.
                short ret = SG.ReadAlarmMessage(hndl, path, ref read, no[path - 1], pre[path - 1], msg[path - 1], new string[num], new string[num]);
                if (ret != 0)
                {
                    AlarmManagement(index, ret, "ReadAlarmMessage");
                    return false;
                }
                // Nulls are replaced across all num slots, not only the number returned in read.
                for (int i = 0; i < num; i++)
                {
                    msg[path - 1][i] = msg[path - 1][i] ?? "";
                    pre[path - 1][i] = pre[path - 1][i] ?? "";
                }
            }
            return true;
        }

        // 操作メッセージの件数
        private int CalcOprMsgNum(int[] oprNo)
        {
            int num = 0;
            foreach (int no in oprNo)
            {
                // Zero means an empty slot; for example, {12,0,7,0,0} gives 2.
                if (no != 0) num++;
            }
            return num;
        }

        // 工具寿命カウンタ設定: カウンタ有効と工具交換停止(夜間停止)の有無・開始時・終了時
        private bool GetTlcSettingData(int index, ushort hndl, TlcSettingData tlcSetData)
        {
            short ret, on, stop, start, end;
            if ((ret = SG.CheckTLCounterFunc(hndl, out on)) != 0) { AlarmManagement(index, ret, "CheckTLCounterFunc"); return false; }
            if ((ret = SG.ReadTLCounterStopTime(hndl, out stop, out start, out end)) != 0) { AlarmManagement(index, ret, "ReadTLCounterStopTime"); return false; }
            // The raw SG values are copied without conversion.
            tlcSetData.ststlcntr = on;
            tlcSetData.ststlcnstp = stop;
            tlcSetData.tlcnstptms = start;
            tlcSetData.tlcnstptme = end;
            return true;
        }

        // 材料交換計算データ: 生産カウンタ有効と材料長・残材長・製品長・突切り幅・1本の製品数・交換時間(0.01秒)
        private bool GetBarChgCalcData(int index, ushort hndl, BarChgCalcData barChgData)
        {
            short ret, on;
            int numPart, chgTime;
            if ((ret = SG.CheckCounterFunc(hndl, out on)) != 0) { AlarmManagement(index, ret, "CheckCounterFunc"); return false; }
            // Out arguments write straight into the barChgData fields, so those four lengths are
            // overwritten even when the call returns an error, while stscntr, numpart and
            // barchgtime are not.
            if ((ret = SG.ReadBarChgData(hndl, out barChgData.barlength, out barChgData.remnant, out barChgData.partlength,
                                         out barChgData.cutoffwidth, out numPart, out chgTime)) != 0)
            {
                AlarmManagement(index, ret, "ReadBarChgData");
                return false;
            }
            barChgData.stscntr = on;
            barChgData.numpart = numPart;
            // chgTime is in hundredths of a second; for example, 150 × 10 = 1500 ms, which is 1.5
            // s.
            barChgData.barchgtime = TimeSpan.FromMilliseconds(chgTime * 10.0);
            return true;
        }

        // 機械の工具寿命種別をinfotlcの種別に: 番号=0、FTLife=2、それ以外(工具1,2,4,5)=1
        internal static short ToInfotlcType(int tlifeType)
        {
            // Any type other than the number or FTLife constants, including unknown values, maps
            // to the tool type.
            if (tlifeType == Constants.TLifeTypeNum) return Constants.InfotlcTypeNum;
            if (tlifeType == Constants.TLifeTypeFTLife) return Constants.InfotlcTypeFTLife;
            return Constants.InfotlcTypeTool;
        }

        // 工具寿命カウンタ情報をinfotlcへ: パス毎に使用カウンタ数だけ読み、全部読めたら表を入れ替える。
        // 読み取り中(FE_BUSY)はbusyTLDataで次回に回す
        private bool SetToolLifeCounterInfoToDB(int index, short pathNum, out bool busyTLData)
        {
            short ret;
            busyTLData = false;
            // Rows are gathered for every path before the table is touched, so a failure or busy
            // read leaves infotlc as it was.
            List<int[]> rows = new List<int[]>();
            for (short path = 1; path <= Math.Min((int)pathNum, 3); path++)
            {
                ushort num;
                if ((ret = SG.ReadTLCounterNumber(handleList[index], path, out num)) != 0)
                {
                    AlarmManagement(index, ret, "ReadTLCounterNumber");
                    return false;
                }
                for (ushort no = 1; no <= num; no++)
                {
                    // Each counter is read as 17 values, and the first of them is the tool-life
                    // type.
                    int[] data = new int[17];
                    ret = SG.ReadTLCounterData(handleList[index], path, no, data);
                    if (ret == Constants.FE_BUSY)
                    {
                        busyTLData = true;
                        return false;
                    }
                    if (ret != 0)
                    {
                        AlarmManagement(index, ret, "ReadTLCounterData");
                        return false;
                    }
                    // The type is converted in place before the row is stored.
                    data[0] = ToInfotlcType(data[0]);
                    // Each row is the path followed by the 17 values, 18 ints in all; for example,
                    // path 2 gives {2, type, …}.
                    rows.Add(new[] { (int)path }.Concat(data).ToArray());
                }
            }
            // This is reached even when no counters were found, in which case an empty list is
            // passed.
            UpdateInfotlcTbl(idList[index], rows);
            return true;
        }
    }
}
