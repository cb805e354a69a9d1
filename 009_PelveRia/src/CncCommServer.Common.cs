/*
 * Resolves a registered machine from the msetting PostgreSQL database into IP, port and controller
 * type, then runs one request per call against the controller through the SG library. Each request
 * connects, reads or writes, and disconnects in a finally block. Per-request state lives in the ci
 * array, indexed by commID - 1 for commIDs 1 to 1000. Each slot holds the IP printed in log lines,
 * a progress value, and a cancel flag that long transfers poll. Each regiID overload calls
 * GetCommParam first and then the matching ip/port overload, which connects and hands the handle
 * to a handle-level worker. Results are short codes where 0 is success, and failures are appended
 * to a log file next to the executable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Npgsql;
using MibeVio;
using StarGate;

namespace PelveRia
{
    /// <summary>
    /// 共通処理: machine registration, settings, progress and cancel per commID, log
    /// </summary>
    public partial class CncCommServer
    {
        const short RTNOK = 0;

        /// <summary>
        /// Builds the Npgsql connection string for the server at dbIp on port 5432, opening the
        /// database named by the argument. GetCommParam and SetTimeoutDB both pass msetting.
        /// </summary>
        string ConnStr(string db)
        {
            return "Server=" + dbIp + ";Port=5432;User Id=postgres;Password=DB_PASSWORD;Enlist=false;Database=" + db;
        }

        /// <summary>
        /// 登録IDから通信情報取得 (msetting.registermcn)
        /// </summary>
        short GetCommParam(int regiID, out string ip, out ushort port, out short ncType)
        {
            // The out values are reset first, so a caller sees an empty IP, port 0 and type 0 when
            // the lookup fails before the row is read.
            ip = "";
            port = 0;
            ncType = 0;
            string maker;
            try
            {
                using (NpgsqlConnection cn = new NpgsqlConnection(ConnStr("msetting")))
                using (NpgsqlCommand cmd = new NpgsqlCommand("select _ipaddress, _portno, _ncmaker from registermcn where _id = @id", cn))
                {
                    cmd.Parameters.AddWithValue("id", regiID);
                    cn.Open();
                    using (NpgsqlDataReader dr = cmd.ExecuteReader())
                    {
                        // A missing row for regiID is logged with Err=1999 and returned as
                        // UndefinedErr. A database or conversion exception takes the same return
                        // through the catch below.
                        if (!dr.Read())
                        {
                            DoLog("Err=1999 func=" + MethodBase.GetCurrentMethod().Name + " regiID=" + regiID);
                            return UndefinedErr;
                        }
                        ip = dr["_ipaddress"].ToString();
                        port = Convert.ToUInt16(dr["_portno"]);
                        maker = dr["_ncmaker"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                DoLog("func=" + MethodBase.GetCurrentMethod().Name + " msg=" + ex.Message);
                return UndefinedErr;
            }

            // The maker text is matched exactly and with case, so a lowercase or padded value
            // falls to the default. An unknown maker is logged with its value and returns 1918,
            // with ip and port already filled.
            switch (maker)
            {
                case "FANUC": ncType = Constants.FANUC_NC; break;
                case "MITSUBISHI": ncType = Constants.MITSUBISHI_NC; break;
                case "FANUC(OC)": ncType = Constants.FANUC_NC_OC; break;
                case "MITSUBISHI(OC)": ncType = Constants.MITSUBISHI_NC_OC; break;
                default:
                    DoLog("Err=1918 func=" + MethodBase.GetCurrentMethod().Name + " regiID=" + regiID + " ncmaker=" + maker);
                    return 1918;
            }
            return 0;
        }

        /// <summary>
        /// 通信タイムアウト設定 (msetting.common._timeout); the default stays when it can't be read.
        /// </summary>
        void SetTimeoutDB()
        {
            try
            {
                using (NpgsqlConnection cn = new NpgsqlConnection(ConnStr("msetting")))
                using (NpgsqlCommand cmd = new NpgsqlCommand("select _timeout from common", cn))
                {
                    cn.Open();
                    object to = cmd.ExecuteScalar();
                    // A missing row or a NULL column leaves timeout at its current value. An
                    // exception, including a value too large for Int16, is only logged, and the
                    // field keeps its current value.
                    if (to != null && to != DBNull.Value)
                    {
                        timeout = Convert.ToInt16(to);
                    }
                }
            }
            catch (Exception ex)
            {
                DoLog("func=" + MethodBase.GetCurrentMethod().Name + " msg=" + ex.Message);
            }
        }

        #region CommInfo

        /// <summary>
        /// Stores the IP for commID under lockObjectCI so DoLogSG can print it later. The caller
        /// must pass a commID from 1 to 1000, since the slot is ci[commID - 1].
        /// </summary>
        void SetIP(ushort commID, string ip)
        {
            lock (lockObjectCI)
            {
                ci[commID - 1].ip = ip;
            }
        }

        void SetProgress(ushort commID, short progress)
        {
            // CommIDs outside 1 to 1000 have no slot in ci and are ignored. CommID 1 writes ci[0]
            // and 1000 writes ci[999].
            if (commID > 1000 || commID < 1)
            {
                return;
            }
            ci[commID - 1].progress = progress;
        }

        public short GetProgress(ushort commID)
        {
            // An out-of-range commID returns UndefinedErr in place of a progress value.
            if (commID > 1000 || commID < 1)
            {
                return UndefinedErr;
            }
            return ci[commID - 1].progress;
        }

        short SetCancel(ushort commID)
        {
            if (commID > 1000 || commID < 1)
            {
                return UndefinedErr;
            }
            // This only raises the flag. The transfer loops read it through GetCancel and stop
            // with AppCancel.
            ci[commID - 1].cancel = true;
            return 0;
        }

        bool GetCancel(ushort commID)
        {
            if (commID > 1000 || commID < 1)
            {
                // An unknown commID reads as not cancelled, so work under such an ID can't be
                // stopped through this flag.
                return false;
            }
            return ci[commID - 1].cancel;
        }

        #endregion

        #region Log

        void DoLog(string msg)
        {
            // lockObjectLog serializes appends from concurrent requests so lines don't interleave.
            // Any file error is swallowed, so a failed log write never changes a call's result.
            lock (lockObjectLog)
            {
                try
                {
                    // Each line is prefixed with the local time in year/month/day
                    // hour:minute:second.millisecond form.
                    File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PelveRia.log"),
                        DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " " + msg + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }

        void DoLog(ushort commID, ushort hndl, short ret, string func, string msg = "")
        {
            DoLog("commID=" + commID + " hndl=" + hndl + " ret=" + ret + " func=" + func + " " + msg);
        }

        void DoLogSG(ushort commID, string ip, ushort hndl, short ret, string func)
        {
            DoLog("commID=" + commID + " ip=" + ip + " hndl=" + hndl + " SG ret=" + ret + " func=" + func);
        }

        void DoLogSG(ushort commID, ushort hndl, short ret, string func)
        {
            // Uses the IP stored by SetIP for a valid commID. Otherwise the line carries an empty
            // IP.
            string ip = (commID > 1000 || commID < 1) ? "" : ci[commID - 1].ip;
            DoLogSG(commID, ip, hndl, ret, func);
        }

        #endregion

        /// <summary>
        /// FS18i系(Oナンバーのみ)か: the 15/16/18/21 series; the 30i group (30, 31, 32, 35, 0) uses
        /// the //CNC_MEM folders.
        /// </summary>
        short IsFs18Grp(ushort commID, ushort hndl, out bool isFs18Grp)
        {
            isFs18Grp = false;
            short ret;
            int cncType;
            // The series number from GetCncType picks the folder scheme: 15, 16, 18 or 21 give
            // true, and any other value, such as 30, gives false. A failed read is logged, returns
            // the SG code and leaves isFs18Grp false.
            if ((ret = SG.GetCncType(hndl, out cncType)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetCncType");
                return ret;
            }
            isFs18Grp = cncType == 15 || cncType == 16 || cncType == 18 || cncType == 21;
            return 0;
        }

        #region Mode / status

        short GetCncModeF(ushort commID, ushort hndl, out short mode)
        {
            short ret;
            // Failure is only logged here. The raw SG code goes back to the caller unchanged.
            if ((ret = SG.GetCncMode(hndl, out mode)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetCncMode");
            }
            return ret;
        }

        short GetCncMode(ushort commID, int regiID, out short mode)
        {
            // mode starts as NcNoConn, so a failed registry lookup still hands back a defined
            // value.
            mode = Constants.NcNoConn;
            short ret;
            string ip;
            ushort port;
            short ncType;
            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return ret;
            }
            return GetCncMode(commID, ip, port, ncType, out mode);
        }

        short GetCncMode(ushort commID, string ip, ushort port, short ncType, out short mode)
        {
            mode = Constants.NcNoConn;
            short ret;
            ushort hndl = 0;
            try
            {
                // Connect uses the timeout loaded by SetTimeoutDB. On failure its code is
                // returned, and the finally still calls Disconnect with the hndl Connect returned.
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl)) != 0)
                {
                    return ret;
                }
                ret = GetCncModeF(commID, hndl, out mode);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "mode=" + mode);
                return ret;
            }
            finally
            {
                // This runs on every exit path, so each mode query opens and closes its own
                // connection.
                Disconnect(commID, ref hndl);
            }
        }

        short GetMcnStsInfo(ushort commID, int regiID, out McnStsInfo info)
        {
            info = new McnStsInfo();
            short ret;
            string ip;
            ushort port;
            short ncType;
            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return ret;
            }
            return GetMcnStsInfo(commID, ip, port, ncType, out info);
        }

        short GetMcnStsInfo(ushort commID, string ip, ushort port, short ncType, out McnStsInfo info)
        {
            info = new McnStsInfo();
            short ret;
            ushort hndl = 0;
            short pathNum;
            try
            {
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != 0)
                {
                    return ret;
                }
                List<string> mainPrg;
                short mode;
                // Main program names are read first, with progress 1 to 90. The mode is only read
                // if that succeeds, so ret holds the first failing code.
                if ((ret = GetMainPrgName(commID, hndl, ncType, pathNum, out mainPrg, 1, 90)) == 0
                    && (ret = GetCncModeF(commID, hndl, out mode)) == 0)
                {
                    info.mainPrg = mainPrg;
                    info.mode = mode;
                    // info is filled and progress reaches 100 only when both reads succeed. On
                    // failure info stays the empty McnStsInfo created above.
                    SetProgress(commID, 100);
                }
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "mode=" + info.mode);
                return ret;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        #endregion

        #region PD download

        short DownloadPDStr(ushort commID, int regiID, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns)
        {
            short ret;
            string ip;
            ushort port;
            short ncType;
            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return ret;
            }
            return DownloadPDStr(commID, ip, port, ncType, pdStr, overWrite, trnsData, optTrns);
        }

        short DownloadPDStr(ushort commID, string ip, ushort port, short ncType, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns)
        {
            short ret;
            ushort hndl = 0;
            try
            {
                short pathNum;
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != 0)
                {
                    return ret;
                }
                // Progress runs from 1 to 100 for this whole download.
                ret = DownloadPDStr(commID, hndl, ncType, pathNum, overWrite, trnsData, optTrns, pdStr, 1, 100);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "overWrite=" + overWrite);
                return ret;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        short DownloadPDStr(ushort commID, ushort hndl, short ncType, short pathNum, bool overWrite, byte trnsData, byte optTrns,
            List<string> pdStr, short progS = 0, short progE = 0)
        {
            short ret;
            byte suppProg;
            if ((ret = GetSupportPD(commID, hndl, ncType, out suppProg)) != 0)
            {
                return ret;
            }
            // Refused with 1997 when suppProg is 0 or ncType is neither 1 nor 3, before the series
            // is checked.
            if (suppProg == 0 || (ncType != 1 && ncType != 3))
            {
                DoLog(commID, hndl, 1997, MethodBase.GetCurrentMethod().Name);
                return 1997;
            }
            bool isFs18Grp;
            if ((ret = IsFs18Grp(commID, hndl, out isFs18Grp)) != 0)
            {
                return ret;
            }
            // The series check decides which folder scheme DownloadPDF uses. The progress range
            // passes through unchanged.
            return DownloadPDF(commID, hndl, isFs18Grp, pathNum, pdStr, overWrite, trnsData, optTrns, progS, progE);
        }

        /// <summary>
        /// 工具環境ダウンロード: each "G264T<tool>Q<unit>" line sets the unit number of that tool.
        /// </summary>
        short DownloadToolUnitF(ushort commID, ushort hndl, List<string> unitStr, short progS = 0, short progE = 0)
        {
            // Progress is set to progS at the start and to progE only after SetUnitNumber
            // succeeds, so an early return leaves it at progS.
            SetProgress(commID, progS);

            short ret, toolPostNum;
            if ((ret = SG.GetToolPostNumber(hndl, out toolPostNum)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetToolPostNumber");
                return ret;
            }
            if (toolPostNum < 1)
            {
                return UndefinedErr;
            }
            // Each tool post has 15 tool slots, so tool and unit numbers share one flat index.
            // Post 2, slot 4 is index 1 * 15 + 4 = 19.
            int[] tNo = new int[toolPostNum * 15];
            if ((ret = SG.GetToolNumber(hndl, tNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetToolNumber");
                return ret;
            }
            int[] uNum = new int[toolPostNum * 15];
            if ((ret = SG.GetUnitNumber(hndl, uNum)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetUnitNumber");
                return ret;
            }

            foreach (string s0 in unitStr)
            {
                string s = s0.Trim();
                // Blank lines and any line containing M99 are skipped, so an end line may sit
                // anywhere in the list.
                if (s.Length == 0 || s.IndexOf("M99") > -1)
                {
                    continue;
                }
                int t, q, idx = -1;
                // A line counts only if it starts with G264, GetNumber returns 0 for both numbers,
                // and the tool number is positive and present on the controller. For "G264T5Q2"
                // with tool 5 in slot 7, uNum[7] becomes 2. Array.IndexOf takes the first slot
                // holding that tool, and a later line for the same tool overwrites an earlier one.
                if (s.StartsWith("G264") && s.IndexOf('T') > 0 && s.IndexOf('Q') > 0
                    && GetNumber(s, s.IndexOf('T') + 1, out t) == 0 && GetNumber(s, s.IndexOf('Q') + 1, out q) == 0
                    && (idx = Array.IndexOf(tNo, t)) > -1 && t > 0)
                {
                    uNum[idx] = q;
                    continue;
                }
                // The first unmatched line stops the whole download with 1912 before
                // SetUnitNumber, so the controller's unit numbers are left as they were.
                DoLog(commID, hndl, 1912, MethodBase.GetCurrentMethod().Name, s);
                return 1912;
            }

            if ((ret = SG.SetUnitNumber(hndl, uNum)) != 0)
            {
                DoLogSG(commID, hndl, ret, "SetUnitNumber");
                return ret;
            }
            SetProgress(commID, progE);
            return 0;
        }

        /// <summary>
        /// 形状補正ダウンロード: each "G265T<tool><unit>X..Y..Z..A..Q<origin>" line (DecodeGeomOfsStr) sets
        /// that unit's geometry on the tool post whose origin number is Q (its path, 2 for a back post).
        /// </summary>
        short DownloadGeomofsF(ushort commID, ushort hndl, List<string> geomStr)
        {
            short ret, toolPostNum;
            if ((ret = SG.GetToolPostNumber(hndl, out toolPostNum)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetToolPostNumber");
                return ret;
            }
            if (toolPostNum < 1)
            {
                DoLog(commID, hndl, 1912, MethodBase.GetCurrentMethod().Name);
                return 1912;
            }
            // pathNo[i] is the path of tool post i, used below to match a line's Q value.
            short[] pathNo = new short[toolPostNum];
            if ((ret = SG.GetPathNoOfToolPost(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetPathNoOfToolPost");
                return ret;
            }
            short[] bFlg;
            // bFlg marks back tool posts, and such a post is matched by Q 2 whatever its path
            // number.
            GetToolPostBackFlg(out bFlg);
            int[] tNo = new int[toolPostNum * 15];
            if ((ret = SG.GetToolNumber(hndl, tNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetToolNumber");
                return ret;
            }
            // Geometry holds 15 values per tool slot, or 225 per tool post. The whole table is
            // read, edited in memory and written back in one call.
            double[] geomData = new double[toolPostNum * 15 * 15];
            if ((ret = SG.GetGeometryOffset(hndl, geomData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetGeometryOffset");
                return ret;
            }
            OfsInfoF gInfo;
            // The offset info read with argument 1 supplies the digit count and inch flag that
            // DecodeGeomOfsStr needs to read the numbers.
            if ((ret = GetOfsInfo(commID, hndl, 1, out gInfo)) != 0)
            {
                return ret;
            }

            foreach (string s in geomStr)
            {
                // Blank and M99 lines are skipped, and other lines go to DecodeGeomOfsStr
                // untrimmed. A decode failure returns its code before anything is written.
                if (s.Trim().Length == 0 || s.IndexOf("M99") > -1)
                {
                    continue;
                }
                GOfsData g;
                if ((ret = DecodeGeomOfsStr(s, gInfo.digit, gInfo.isInch, out g)) != 0)
                {
                    return ret;
                }
                int idx = -1;
                for (int i = 0; i < toolPostNum && idx < 0; i++)
                {
                    // With Q given, posts whose origin differs are skipped; a back post's origin
                    // is 2, and any other post's is its path number. Without Q every post is
                    // searched, and the first slot holding the tool wins.
                    if (g.q.isExist && (bFlg[i] == 1 ? 2 : pathNo[i]) != g.q.value)
                    {
                        continue;
                    }
                    for (int k = 0; k < 15 && idx < 0; k++)
                    {
                        if (tNo[i * 15 + k] == g.tNo)
                        {
                            // Within a slot, each tId1 group takes three values: tId1 1 starts at
                            // offset 0, tId1 2 at 3, and 0 is treated like 1. Post 0, slot 2, tId1
                            // 2 gives idx (0 * 15 + 2) * 15 + 3 = 33.
                            idx = (i * 15 + k) * 15 + (g.tId1 > 0 ? g.tId1 - 1 : 0) * 3;
                        }
                    }
                }
                // A tool not found on any matching post stops with 1920, and nothing is sent to
                // the controller.
                if (idx < 0)
                {
                    DoLog(commID, hndl, 1920, MethodBase.GetCurrentMethod().Name, s);
                    return 1920;
                }
                if (g.x.isExist) geomData[idx] = g.x.value;
                if (g.y.isExist) geomData[idx + 1] = g.y.value;
                if (g.z.isExist) geomData[idx + 2] = g.z.value;
                // A is stored once per slot, at offset 12 from the slot start, whatever tId1 is.
                // For idx 33 that is 33 - 3 + 12 = 42. Only axes present in the line are changed.
                if (g.a.isExist) geomData[idx - idx % 15 + 12] = g.a.value;
            }

            // The edited table replaces the controller's geometry offsets in one write, so no
            // line's changes reach the controller unless every line was accepted.
            if ((ret = SG.SetGeometryOffset(hndl, geomData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "SetGeometryOffset");
                return ret;
            }
            return 0;
        }

        #endregion

        #region ICncComm members without an implementation

        short ICncComm.CncDownloadPDStr(ushort commID, int regiID, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns)
        {
            // The interface members below only forward to the private implementations. The Async
            // ones return the task those methods create.
            return DownloadPDStr(commID, regiID, pdStr, overWrite, trnsData, optTrns);
        }

        short ICncComm.CncDownloadPDStr(ushort commID, string ip, ushort port, short ncType, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns)
        {
            return DownloadPDStr(commID, ip, port, ncType, pdStr, overWrite, trnsData, optTrns);
        }

        Task<short> ICncComm.CncDownloadPDStrAsync(ushort commID, int regiID, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns)
        {
            return DownloadPDStrAsync(commID, regiID, pdStr, overWrite, trnsData, optTrns);
        }

        Task<short> ICncComm.CncDownloadPDStrAsync(ushort commID, string ip, ushort port, short ncType, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns)
        {
            return DownloadPDStrAsync(commID, ip, port, ncType, pdStr, overWrite, trnsData, optTrns);
        }

        short ICncComm.CncGetMode(ushort commID, int regiID, out short mode)
        {
            return GetCncMode(commID, regiID, out mode);
        }

        short ICncComm.CncGetMode(ushort commID, string ip, ushort port, short ncType, out short mode)
        {
            return GetCncMode(commID, ip, port, ncType, out mode);
        }

        Task<ShortResult> ICncComm.CncGetModeAsync(ushort commID, int regiID)
        {
            return GetCncModeAsync(commID, regiID);
        }

        Task<ShortResult> ICncComm.CncGetModeAsync(ushort commID, string ip, ushort port, short ncType)
        {
            return GetCncModeAsync(commID, ip, port, ncType);
        }

        short ICncComm.CncGetMcnStsInfo(ushort commID, int regiID, out McnStsInfo info)
        {
            return GetMcnStsInfo(commID, regiID, out info);
        }

        short ICncComm.CncGetMcnStsInfo(ushort commID, string ip, ushort port, short ncType, out McnStsInfo info)
        {
            return GetMcnStsInfo(commID, ip, port, ncType, out info);
        }

        Task<McnStsInfoResult> ICncComm.CncGetMcnStsInfoAsync(ushort commID, int regiID)
        {
            return GetMcnStsInfoAsync(commID, regiID);
        }

        Task<McnStsInfoResult> ICncComm.CncGetMcnStsInfoAsync(ushort commID, string ip, ushort port, short ncType)
        {
            return GetMcnStsInfoAsync(commID, ip, port, ncType);
        }

        short ICncComm.Cancel(ushort commID)
        {
            return SetCancel(commID);
        }

        Task<short> ICncComm.CancelAsync(ushort commID)
        {
            return SetCancelAsync(commID);
        }

        #endregion
    }
}
