/*
 * Reads NC programs out of a CNC controller over a connection handle and returns them as line
 * lists: one program, one list per path, a single PA-style text, or PD text, optionally written to
 * a local file. Each public ICncComm member hands off to a private overload. Overloads taking a
 * regiID look up ip, port and ncType with GetCommParam. IP overloads then Connect, run the
 * handle-based worker with progress 1 to 100, log the result and Disconnect in a finally block.
 * Handle-based workers branch on ncType, sending 1 and 3 to the F variants and all other types
 * through UploadPrgStrM. Progress and cancellation are shared per commID through SetProgress and
 * GetCancel.
 */
using System;
using System.Configuration.Install;
using System.ServiceProcess;
using System.ServiceModel;
using MibeVio;
using StarGate;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Reflection;
using System.Text;

namespace PelveRia
{
    public partial class CncCommServer : ICncComm
    {
        /// <summary>
        /// Reads one program file from the controller for path pathNo, in chunks of up to 1000
        /// characters, and returns it split into lines. Each result starts with a "$pathNo" marker
        /// line. That marker is preceded by an empty line except for PA reads of paths above 1, so
        /// PA paths can be joined without a gap. Progress moves from progS toward progE as chunks
        /// arrive.
        /// </summary>
        private short UploadPrgStrM(UInt16 commID, UInt16 hndl, short pathNo, string prgName, out List<string> prgStr, bool isPA = false, long prgSize = 0, short progS = 0, short progE = 0)
        {
            // ret doubles as the read result; the loop below ends with it still RTNOK only when a
            // short chunk ends the file.
            short ret = RTNOK;
            string subPath = "";
            // The controller path is this folder, then the per-path subfolder from GetPathStrM,
            // then the trimmed program name.
            string folderName = "PRG\\USER\\";

            // Progress is set to the start of this call's range before validation, so an early
            // error return leaves it at progS.
            SetProgress(commID, progS);
            prgStr = new List<string>();
            prgName = prgName.Trim();
            #region エラー処理

            // A name that is empty after trimming is rejected with 1909 before any controller
            // access.
            if (prgName.Length < 1)
            {
                DoLog(commID, hndl, 1909, MethodBase.GetCurrentMethod().Name, "");

                return 1909;
            }

            // The log records 1906, but the caller receives GetPathStrM's own code.
            if ((ret = GetPathStrM(pathNo, out subPath)) != RTNOK)
            {
                DoLog(commID, hndl, 1906, MethodBase.GetCurrentMethod().Name, "");

                return ret;
            }
            #endregion

            // Chunk progress is spread over progE - progS; when this is 0 or less, no intermediate
            // progress is reported.
            int progressRange = progE - progS; //進捗率用レンジ
            // Counts full chunks only, so after n full reads it is n * 1000, whatever the real
            // file length.
            long sizeCnt = 0; //送信取得サイズ
            uint size = 1000; //毎送信取得サイズ
            string buf = "";//毎取得格納データ
            uint recSize = 0;
            // Collects the header and every chunk as one text; it is split into lines only after
            // the file has been closed.
            StringBuilder markToPg = new StringBuilder();
            // Example: pathNo 2 non-PA gives "\n$2\n", which splits into "", "$2", and so on; PA
            // with pathNo 2 gives "$2\n", which splits into "$2" first.
            if (!isPA || pathNo == 1)
            {
                markToPg.Append("\n");
            }
            // The marker text is "$" followed by the path number, e.g. "$1".
            markToPg.Append("$" + pathNo);
            markToPg.Append("\n");
            // Mode 1 opens for reading. If the open fails, the method returns without calling
            // CloseNCFile3.
            if ((ret = SG.OpenNCFile3(
                hndl, //ハンドル番号
                folderName + subPath + prgName, //パス
                1)) != RTNOK) //OPENモード　(0x00:書込み,0x01:読込み) 
            {
                DoLogSG(commID, hndl, ret, "OpenNCFile3");

                return ret;
            }


            // Each pass requests size characters into buf, and recSize receives how many were
            // actually read.
            do
            {
                //ファイルを取得
                ret = SG.ReadNCFile3(
                    hndl, //ハンドル番号
                    size, //最大取得サイズ
                    ref buf, //プログラム文字列
                    ref recSize);//実取得サイズ

                // On a nonzero read code the loop stops at once, without appending buf; that code
                // is logged and returned after the file is closed.
                if (ret != RTNOK) //データがない時はエラー1908が戻り値
                {
                    break;
                }
                //送信LD以下のサイズを毎取得格納データ
                buf = buf.Replace("\r", "");
                // In PA mode every "%" is stripped, so the only "%" marks in the assembled PA text
                // are the ones UploadPAStr adds.
                if (isPA)
                {
                    buf = buf.Replace("%", "");
                }
                markToPg.Append(buf);
                // A chunk shorter than requested is the last one. The loop exits with ret still
                // RTNOK, and that chunk is already appended.
                if (size != recSize) //送信LDのデータ数と実取得サイズが違うとき
                {
                    break;
                }
                // Counted only after a full chunk, so the final short chunk never adds to the
                // progress figure.
                sizeCnt += size;
                //進捗状況
                if (progressRange > 0 && prgSize > 0)
                {
                    // Example: progS 1, progE 100, prgSize 4000, two full chunks read: 1 + 99 *
                    // 0.5 = 50.5, truncated to 50 by the short cast.
                    double progress = (double)sizeCnt / (double)prgSize;
                    SetProgress(commID, (short)(progS + progressRange * progress));
                }
                // Cancellation is checked once per full chunk. It sets 1998, which then follows
                // the same close, log and return path as a read error.
                if(GetCancel(commID))
                {
                    ret = 1998;

                    break;
                }
                // Pauses one millisecond between chunk requests.
                System.Threading.Thread.Sleep(1);

            } while (ret == RTNOK);   //ファイルを取得（終了まで繰り返し）
            // Close runs whether the read loop ended normally, on error or on cancel. Its result
            // is kept apart so that a read error is not overwritten.
            short retClose = SG.CloseNCFile3(hndl);

            //データがない時はエラー1908が戻り値がここに入る
            if (ret != RTNOK)
            {
                // The read or cancel code is logged first, then any close failure. When both fail,
                // the read code is the one returned.
                DoLogSG(commID, hndl, ret, "ReadNCFile3");
            }
            if (retClose != RTNOK)
            {
                DoLogSG(commID, hndl, retClose, "CloseNCFile3");
            }
            if (ret != RTNOK)
            {
                return ret;
            }
            if (retClose != RTNOK)
            {
                return retClose;
            }

            //溜まったデータを一行毎にListに格納
            string[] lData = markToPg.ToString().Split('\n');
            // Split('\n') keeps empty entries, so blank program lines and the leading empty line
            // before the marker survive as "" items.
            prgStr.AddRange(lData);
            // The accumulated text always contains at least "$n\n", so taking its last character
            // is always in range. For PA, a trailing newline would leave a final "" item, which is
            // dropped here.
            if (isPA && markToPg.ToString().Substring(markToPg.ToString().Length - 1, 1) == "\n")
            {
                prgStr.RemoveAt(prgStr.Count-1);
            }
            // Progress is only set to progE on success; error returns leave it wherever the loop
            // stopped.
            SetProgress(commID, progE);

            return RTNOK;
        }

        /// <summary>
        /// Looks up the registered connection by regiID and returns the program lines through the
        /// shared upload path.
        /// </summary>
        short ICncComm.CncUploadPrgData(UInt16 commID, int regiID, Int16 pathNo, string prgName, out List<string> prgStr, long prgSize)
        {
            return UploadPrgStr(commID, regiID, pathNo, prgName, out prgStr, prgSize);
        }

        /// <summary>
        /// Connects directly to ip and port and returns the program lines through the same path,
        /// with progress reported from 1 to 100.
        /// </summary>
        short ICncComm.CncUploadPrgData(UInt16 commID, string ip, UInt16 port, short ncType, Int16 pathNo, string prgName, out List<string> prgStr, long prgSize)
        {
            return UploadPrgStr(commID, ip, port, ncType, pathNo, prgName, out prgStr, prgSize);
        }


        /// <summary>
        /// Delegates to the task-based upload keyed by regiID, which returns the lines in an
        /// LStrResult.
        /// </summary>
        async Task<LStrResult> ICncComm.CncUploadPrgDataAsync(UInt16 commID, int regiID, Int16 pathNo, string prgName, long prgSize)
        {
            return await UploadPrgStrTaskAsync(commID, regiID, pathNo, prgName, prgSize);
        }

        /// <summary>
        /// Delegates to the task-based upload that connects by IP, which returns the lines in an
        /// LStrResult.
        /// </summary>
        async Task<LStrResult> ICncComm.CncUploadPrgDataAsync(UInt16 commID, string ip, UInt16 port, Int16 ncType, Int16 pathNo, string prgName, long prgSize)
        {
            return await UploadPrgStrTaskAsync_IP(commID, ip, port, ncType, pathNo, prgName, prgSize);
        }

        /// <summary>
        /// Resolves ip, port and ncType for regiID. On lookup failure prgStr stays an empty list
        /// and GetCommParam's code is returned.
        /// </summary>
        private short UploadPrgStr(UInt16 commID, int regiID, Int16 pathNo, string prgName, out List<string> prgStr, long prgSize)
        {
            prgStr = new List<string>();
            short ret = 0;
            string ip;
            UInt16 port;
            short ncType;

            if((ret = GetCommParam(regiID, out ip, out port, out ncType)) != RTNOK)
            {
                return ret;
            }

            return UploadPrgStr(commID, ip, port, ncType, pathNo, prgName, out prgStr, prgSize);
        }

        /// <summary>
        /// Opens a connection, reads one program with isPA false and progress 1 to 100, logs the
        /// result with the path, name and size, and always disconnects.
        /// </summary>
        private short UploadPrgStr(UInt16 commID, string ip, UInt16 port, short ncType, Int16 pathNo, string prgName, out List<string> prgStr, long prgSize = 0)
        {
            short ret = RTNOK;
            UInt16 hndl = 0;
            prgStr = new List<string>();

            try
            {
                #region 接続
                // The return inside try still runs the finally block, so Disconnect is called even
                // when Connect fails, with hndl as Connect left it.
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl)) != RTNOK)
                {
                    return ret;
                }
                #endregion
                ret = UploadPrgStr(commID, hndl, ncType, pathNo, prgName, out prgStr, false, prgSize, 1, 100);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "pathNo=" + pathNo + " prgName=" + prgName + " prgSize=" + prgSize);
                return ret;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// Chooses the reader by ncType. Types 1 and 3 first ask IsFs18Grp for a flag and pass it
        /// to UploadPrgStrF; every other value goes to UploadPrgStrM.
        /// </summary>
        private short UploadPrgStr(UInt16 commID, UInt16 hndl, short ncType, Int16 pathNo, string prgName, out List<string> prgStr, bool isPA = false, long prgSize = 0, short progS = 0, short progE = 0)
        {
            prgStr = new List<string>();
            short ret = RTNOK;

            if ((ncType == 1) || (ncType == 3) )
            {
                bool isfs180;
                if ((ret = IsFs18Grp(commID, hndl, out isfs180)) != RTNOK)
                {
                    return ret;
                }
                if ((ret = UploadPrgStrF(commID, hndl, isfs180, pathNo, prgName, out prgStr, isPA, prgSize, progS, progE)) != RTNOK)
                {
                    return ret;
                }
            }
            else
            {
                if((ret = UploadPrgStrM(commID, hndl, pathNo, prgName,out prgStr, isPA, prgSize, progS, progE)) != RTNOK)
                {
                    return ret;
                }
            }

            return RTNOK;
        }

        /// <summary>
        /// Reads the program named prgName[i] from path i + 1 for every entry, giving one line list
        /// per path. Fewer than two names returns 1999, so single-path controllers are refused
        /// here.
        /// </summary>
        private short UploadPrgStr(UInt16 commID, UInt16 hndl, short ncType, List<string> prgName, out List<List<string>> prgStr, bool isPA = false, long prgSize = 0, short progS = 0, short progE = 0)
        {
            prgStr = new List<List<string>>();
            short ret = RTNOK;
            int pathNum = prgName.Count;

            if(pathNum < 2)
            {
                return 1999;
            }

            // The progress range and expected size are divided evenly. Example: progS 1, progE 95,
            // two paths gives path 1 1 to 48 and path 2 48 to 95; prgSize 3000 gives 1500 per
            // path.
            double baseProg = ((double)progE - (double)progS) / pathNum;
            double s_prog = progS;
            double e_prog = s_prog + baseProg;
            double baseProgSize = (double)prgSize / pathNum;
            for(int num = 0; num < pathNum; num++)
            {
                List<string> p_Str;
                // Stops at the first failing path and returns its code; prgStr then holds only the
                // lists of the paths read before it.
                if ((ret = UploadPrgStr(commID, hndl, ncType, (short)(num + 1), prgName[num], out p_Str, isPA, (long)baseProgSize, (short)s_prog, (short)e_prog)) != RTNOK)
                {
                    return ret;
                }
                prgStr.Add(p_Str);
                // Each path's range starts where the previous one ended; the (short) casts
                // truncate any fractional bounds.
                s_prog = e_prog;
                e_prog += baseProg;
            }

            return RTNOK;
        }

        /// <summary>
        /// Looks up the registered connection by regiID, reads the PA text and saves it to
        /// folderPath.
        /// </summary>
        short ICncComm.CncUploadPA(UInt16 commID, int regiID, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return UploadPA(commID, regiID, prgName, folderPath, overWrite, prgSize);
        }

        /// <summary>
        /// Connects by IP, reads the PA text and saves it to folderPath.
        /// </summary>
        short ICncComm.CncUploadPA(UInt16 commID, string ip, UInt16 port, short ncType, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return UploadPA(commID, ip, port, ncType, prgName, folderPath, overWrite, prgSize);
        }

        /// <summary>
        /// Runs the blocking UploadPA on a started Task so the caller can await it; the result code
        /// comes back unchanged.
        /// </summary>
        async Task<short> ICncComm.CncUploadPAAsync(UInt16 commID, int regiID, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            Task<short> t = new Task<short>(() =>
            {
                return UploadPA(commID, regiID, prgName, folderPath, overWrite, prgSize);
            });
            t.Start();

            return await t;
        }

        /// <summary>
        /// Same as the regiID version, but the Task connects by IP.
        /// </summary>
        async Task<short> ICncComm.CncUploadPAAsync(UInt16 commID, string ip, UInt16 port,short ncType, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            Task<short> t = new Task<short>(() =>
            {
                return UploadPA(commID, ip, port,ncType, prgName, folderPath, overWrite, prgSize);
            });
            t.Start();

            return await t;
        }

        /// <summary>
        /// Resolves connection parameters for regiID and returns GetCommParam's code if the lookup
        /// fails.
        /// </summary>
        private short UploadPA(UInt16 commID, int regiID, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            short ret = 0;
            string ip;
            UInt16 port;
            short ncType;

            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != RTNOK)
            {
                return ret;
            }
            return UploadPA(commID, ip, port, ncType, prgName, folderPath, overWrite, prgSize);
        }

        /// <summary>
        /// Uses the Connect overload that also returns the controller's path count, which decides
        /// how many per-path reads are made.
        /// </summary>
        private short UploadPA(UInt16 commID, string ip, UInt16 port, short ncType, string prgName, string folderPath, bool overWrite, long prgSize = 0)
        {
            short ret = RTNOK;
            UInt16 hndl = 0;
            try
            {
                #region 接続
                short pathNum;
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != RTNOK)
                {
                    return ret;
                }
                #endregion

                ret = UploadPA(commID, hndl, ncType, pathNum, prgName, folderPath, overWrite, prgSize, 1, 100);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "prgName=" + prgName + " overWrite=" + overWrite + " prgSize=" + prgSize + " folderPath=" + folderPath);
                return ret;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// Builds the output file as folderPath\prgName, adding ".PA" for ncType 1 and 3. The
        /// overwrite check runs before anything is read from the controller, so an existing file
        /// with overWrite false costs no transfer.
        /// </summary>
        private short UploadPA(UInt16 commID, UInt16 hndl, short ncType, Int16 pathNum, string prgName, string folderPath, bool overWrite, long prgSize = 0, short progS = 0, short progE = 0)
        {
            short ret = RTNOK;
            string filePath = folderPath + "\\" + prgName;
            if ((ncType == 1) || (ncType == 3))
            {
                filePath += ".PA";
            }
            if(!overWrite && System.IO.File.Exists(filePath))
            {//上書きしない場合、ファイルがあったとき
                DoLog(commID, hndl, 1911, MethodBase.GetCurrentMethod().Name, "");

                return 1911;
            }

            List<string> uStr;
            // Reading gets progress up to 95% of progE (95 when progE is 100), and the rest is
            // left for the file write. prgName is also used as the afStr header name.
            if ((ret = UploadPAStr(commID, hndl, ncType, pathNum, prgName, prgName, out uStr, prgSize, progS, (short)(progE * 0.95))) != RTNOK)
            {
                return ret;
            }
            SetProgress(commID, (short)(progE * 0.95));
            // WriteData is given ncType along with the lines; on failure its code is returned and
            // progress stays at 95%.
            if ((ret = WriteData(uStr, filePath, ncType)) != RTNOK)
            {
                return ret;
            }

            SetProgress(commID, progE);
            return ret;
        }

        /// <summary>
        /// Returns one line list per path for the program prgName on the registered connection.
        /// </summary>
        short ICncComm.CncUploadPAData(UInt16 commID, int regiID, string prgName, out List<List<string>> prgStr, long prgSize)
        {
            return UploadPAData(commID, regiID, prgName, out prgStr, prgSize);
        }

        /// <summary>
        /// Returns one line list per path for prgName, connecting by IP.
        /// </summary>
        short ICncComm.CncUploadPAData(UInt16 commID, string ip, UInt16 port, short ncType, string prgName, out List<List<string>> prgStr, long prgSize)
        {
            return UploadPAData(commID, ip, port, ncType, prgName, out prgStr, prgSize);
        }

        /// <summary>
        /// Delegates to the task-based per-path upload keyed by regiID.
        /// </summary>
        async Task<LLStrResult> ICncComm.CncUploadPADataAsync(UInt16 commID, int regiID, string prgName, long prgSize)
        {
            return await UploadPAFileListAsync(commID, regiID, prgName, prgSize);
        }

        async Task<LLStrResult> ICncComm.CncUploadPADataAsync(UInt16 commID, string ip, UInt16 port, Int16 ncType, string prgName, long prgSize)
        {
            return await UploadPAFileListAsync(commID, ip, port, ncType, prgName, prgSize);
        }

        /// <summary>
        /// Returns the PA text of prgName as one line list, using the registered connection.
        /// </summary>
        short ICncComm.CncUploadPAStr(UInt16 commID, int regiID, string prgName, out List<string> paStr, long prgSize)
        {
            return UploadPAStr(commID, regiID, prgName, out paStr, prgSize);
        }

        short ICncComm.CncUploadPAStr(UInt16 commID, string ip, UInt16 port, short ncType, string prgName, out List<string> paStr, long prgSize)
        {
            return UploadPAStr(commID, ip, port, ncType, prgName, out paStr, prgSize);
        }

        /// <summary>
        /// Delegates to the task-based PA text upload keyed by regiID.
        /// </summary>
        async Task<LStrResult> ICncComm.CncUploadPAStrAsync(UInt16 commID, int regiID, string prgName, long prgSize)
        {
            return await UploadPAStrAsync(commID, regiID, prgName, prgSize);
        }

        async Task<LStrResult> ICncComm.CncUploadPAStrAsync(UInt16 commID, string ip, UInt16 port, Int16 ncType, string prgName, long prgSize)
        {
            return await UploadPAStrAsync(commID, ip, port, ncType, prgName, prgSize);
        }

        /// <summary>
        /// Resolves connection parameters for regiID; paStr stays empty if the lookup fails.
        /// </summary>
        private short UploadPAStr(UInt16 commID, int regiID, string prgName, out List<string> paStr, long prgSize)
        {
            paStr = new List<string>();
            short ret = 0;
            string ip;
            UInt16 port;
            short ncType;

            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != RTNOK)
            {
                return ret;
            }

            return UploadPAStr(commID, ip, port, ncType, prgName, out paStr, prgSize);
        }

        /// <summary>
        /// Connects, reads the PA text across all paths with progress 1 to 100, logs, and always
        /// disconnects.
        /// </summary>
        private short UploadPAStr(UInt16 commID, string ip, UInt16 port, short ncType, string prgName, out List<string> paStr, long prgSize = 0)
        {
            short ret = RTNOK;
            UInt16 hndl = 0;
            paStr = new List<string>();
            try
            {
                #region 接続
                short pathNum;
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != RTNOK)
                {
                    return ret;
                }
                #endregion
                ret = UploadPAStr(commID, hndl, ncType, pathNum, prgName, prgName, out paStr, prgSize, 1, 100);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "prgName=" + prgName + " prgSize=" + prgSize);
                return ret;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// Requests the same program name from every path the controller reports. pathNum 2 with
        /// "O100" gives ["O100", "O100"].
        /// </summary>
        private short UploadPAStr(UInt16 commID, UInt16 hndl, short ncType, Int16 pathNum, string prgName, string afStr, out List<string> paStr, long prgSize = 0, short progS = 0, short progE = 0)
        {
            List<string> prgNameList = new List<string>();
            for(int num = 0; num < pathNum; num++)
            {
                prgNameList.Add(prgName);
            }

            return UploadPAStr(commID, hndl, ncType, prgNameList, afStr, out paStr, prgSize, progS, progE);
        }

        /// <summary>
        /// Reads every named path in PA mode and joins the per-path lists into one text ending in
        /// "%". For ncType 1 and 3 it is framed by a leading "%" and an "&amp;F=/afStr/" header
        /// line.
        /// </summary>
        private short UploadPAStr(UInt16 commID, UInt16 hndl, short ncType, List<string> prgName, string afStr, out List<string> paStr, long prgSize = 0, short progS = 0, short progE = 0)
        {
            paStr = new List<string>();
            short ret = RTNOK;
            List<List<string>> uStr;

            // PA mode strips "%" from the read data and drops trailing empty lines, so the "$n"
            // markers keep the paths apart in the joined list.
            if((ret = UploadPrgStr(commID, hndl, ncType, prgName, out uStr, true, prgSize, progS, progE)) != RTNOK)
            {
                return ret;
            }

            if ((ncType == 1) || (ncType == 3))
            {
                paStr.Add("%");
                paStr.Add("&F=/" + afStr + "/");
                foreach (List<string> lstr in uStr)
                {
                    paStr.AddRange(lstr);
                }
                paStr.Add("%");
            }
            else
            {
                // Example for two paths of another ncType: "", "$1", path 1 lines, "$2", path 2
                // lines, "%".
                foreach (List<string> lstr in uStr)
                {
                    paStr.AddRange(lstr);
                }
                paStr.Add("%");
            }
            return RTNOK;
        }

        /// <summary>
        /// Resolves connection parameters for regiID; prgStr stays empty if the lookup fails.
        /// </summary>
        private short UploadPAData(UInt16 commID, int regiID, string prgName, out List<List<string>> prgStr, long prgSize)
        {
            prgStr = new List<List<string>>();
            short ret = 0;
            string ip;
            UInt16 port;
            short ncType;

            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != RTNOK)
            {
                return ret;
            }

            return UploadPAData(commID, ip, port, ncType, prgName, out prgStr, prgSize);
        }

        /// <summary>
        /// Connects with the path count and returns raw per-path lists, logging the program name
        /// and size.
        /// </summary>
        private short UploadPAData(UInt16 commID, string ip, UInt16 port, short ncType, string prgName, out List<List<string>> prgStr, long prgSize = 0)
        {
            short ret = RTNOK;
            UInt16 hndl = 0;
            prgStr = new List<List<string>>();
            try
            {
                #region 接続
                short pathNum;
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != RTNOK)
                {
                    return ret;
                }
                #endregion
                ret = UploadPAData(commID, hndl, ncType, pathNum, prgName, out prgStr, prgSize, 1, 100);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "prgName=" + prgName + " prgSize=" + prgSize);
                return ret;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// Unlike the PA text path, isPA is false here, so each list starts with "" and "$n", any
        /// "%" is kept, and a trailing empty line remains.
        /// </summary>
        private short UploadPAData(UInt16 commID, UInt16 hndl, short ncType, Int16 pathNum, string prgName, out List<List<string>> prgStr, long prgSize = 0, short progS = 0, short progE = 0)
        {
            List<string> prgNameList = new List<string>();
            for (int num = 0; num < pathNum; num++)
            {
                prgNameList.Add(prgName);
            }

            return UploadPrgStr(commID, hndl, ncType, prgNameList, out prgStr, false, prgSize, progS, progE);
        }

        /// <summary>
        /// Reads PD data from the registered connection and saves it to filePath.
        /// </summary>
        short ICncComm.CncUploadPD(UInt16 commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns, string note)
        {
            return UploadPD(commID, regiID, filePath, overWrite, trnsData, optTrns, note);
        }

        short ICncComm.CncUploadPD(UInt16 commID, string ip, UInt16 port, short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns, string note)
        {
            return UploadPD(commID, ip, port, ncType, filePath, overWrite, trnsData, optTrns, note);
        }

        /// <summary>
        /// Runs the blocking UploadPD on a started Task and returns its result code.
        /// </summary>
        async Task<short> ICncComm.CncUploadPDAsync(UInt16 commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns, string note)
        {
            Task<short> t = new Task<short>(() =>
            {
                return UploadPD(commID, regiID, filePath, overWrite, trnsData, optTrns, note);
            });
            t.Start();

            return await t;
        }

        async Task<short> ICncComm.CncUploadPDAsync(UInt16 commID, string ip, UInt16 port,short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns, string note)
        {
            Task<short> t = new Task<short>(() =>
            {
                return UploadPD(commID, ip, port,ncType, filePath, overWrite, trnsData, optTrns, note);
            });
            t.Start();

            return await t;
        }

        /// <summary>
        /// Resolves connection parameters for regiID and returns GetCommParam's code if the lookup
        /// fails.
        /// </summary>
        private short UploadPD(UInt16 commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns, string note)
        {
            short ret = 0;
            string ip;
            UInt16 port;
            short ncType;

            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != RTNOK)
            {
                return ret;
            }

            return UploadPD(commID, ip, port, ncType, filePath, overWrite, trnsData, optTrns, note);
        }

        /// <summary>
        /// Connects with the path count, builds and saves the PD file, logs overWrite and filePath,
        /// and always disconnects.
        /// </summary>
        private short UploadPD(UInt16 commID, string ip, UInt16 port, short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns, string note)
        {
            short ret = RTNOK;
            UInt16 hndl = 0;
            try
            {
                #region 接続
                short pathNum;
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != RTNOK)
                {
                    return ret;
                }
                #endregion

                ret = UploadPD(commID, hndl, ncType, pathNum, filePath, overWrite, trnsData, optTrns, note, 1, 100);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, " overWrite=" + overWrite + " filePath=" + filePath);
                return ret;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// The overwrite check comes first, so an existing file with overWrite false returns 1911
        /// without connecting to any data source.
        /// </summary>
        private short UploadPD(UInt16 commID, UInt16 hndl, short ncType, Int16 pathNum, string filePath, bool overWrite, byte trnsData, byte optTrns, string note, short progS = 0, short progE = 0)
        {
            if (!overWrite && System.IO.File.Exists(filePath))
            {//上書きしない場合、ファイルがあったとき
                DoLog(commID, hndl, 1911, MethodBase.GetCurrentMethod().Name, "");

                return 1911;
            }
            short ret = RTNOK;
            // The PD header name comes from the file name without its extension: "C:\out\O1234.PD"
            // gives "O1234".
            string prgName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            List<string> prgStr;

            // As with PA, building the text fills progress up to 95% of progE and the file write
            // covers the rest.
            if ((ret = UploadPDStr(commID,hndl, ncType, pathNum, prgName, trnsData, optTrns, out prgStr, note, progS, (short)(progE * 0.95))) != RTNOK)
            {
                return ret;
            }
            SetProgress(commID, (short)(progE * 0.95));

            if ((ret = WriteData(prgStr, filePath, ncType)) != RTNOK)
            {
                return ret;
            }

            SetProgress(commID, progE);
            return ret;
        }

        short ICncComm.CncUploadPDStr(UInt16 commID, int regiID, Byte trnsData, Byte optTrns, string afStr, string note, out List<string> pdStr)
        {
            return UploadPDStr(commID, regiID, trnsData, optTrns, afStr, note, out pdStr);
        }

        short ICncComm.CncUploadPDStr(UInt16 commID, string ip, UInt16 port, short ncType,Byte trnsData, Byte optTrns, string afStr, string note, out List<string> pdStr)
        {
            return UploadPDStr(commID, ip, port,ncType, trnsData, optTrns, afStr, note, out pdStr);
        }

        /// <summary>
        /// Delegates to the UploadPAStrAsync overload that takes the transfer bytes, header name
        /// and note, keyed by regiID.
        /// </summary>
        async Task<LStrResult> ICncComm.CncUploadPDStrAsync(UInt16 commID, int regiID, Byte trnsData, Byte optTrns, string afStr, string note)
        {
            return await UploadPAStrAsync(commID, regiID, trnsData, optTrns, afStr, note);
        }

        /// <summary>
        /// Delegates to the UploadPAStrAsync overload that takes the transfer bytes, header name
        /// and note, connecting by IP.
        /// </summary>
        async Task<LStrResult> ICncComm.CncUploadPDStrAsync(UInt16 commID, string ip, UInt16 port, Int16 ncType,Byte trnsData, Byte optTrns, string afStr, string note)
        {
            return await UploadPAStrAsync(commID, ip, port, ncType, trnsData, optTrns, afStr, note);
        }

        /// <summary>
        /// Resolves connection parameters for regiID; pdStr stays empty if the lookup fails.
        /// </summary>
        private short UploadPDStr(UInt16 commID, int regiID, Byte trnsData, Byte optTrns, string afStr, string note, out List<string> pdStr)
        {
            pdStr = new List<string>();
            short ret = 0;
            string ip;
            UInt16 port;
            short ncType;

            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != RTNOK)
            {
                return ret;
            }

            return UploadPDStr(commID, ip, port, ncType, trnsData, optTrns, afStr, note, out pdStr);

        }

        /// <summary>
        /// Connects with the path count, builds the PD text with progress 1 to 100, and always
        /// disconnects.
        /// </summary>
        private short UploadPDStr(UInt16 commID, string ip, UInt16 port, short ncType, Byte trnsData, Byte optTrns, string afStr, string note, out List<string> pdStr)
        {
            short ret = RTNOK;
            UInt16 hndl = 0;
            pdStr = new List<string>();
            try
            {
                #region 接続
                short pathNum;
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != RTNOK)
                {
                    return ret;
                }
                #endregion
                ret = UploadPDStr(commID, hndl, ncType, pathNum, afStr, trnsData, optTrns, out pdStr, note, 1, 100);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "");
                return ret;

             }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// Builds PD text only after GetSupportPD reports support. A zero flag returns 1997 before
        /// any program names are read.
        /// </summary>
        private short UploadPDStr(UInt16 commID, UInt16 hndl, short ncType, Int16 pathNum, string afStr, Byte trnsData, Byte optTrns, out List<string> pdStr, string note, short progS = 0, short progE = 0)
        {
            pdStr = new List<string>();
            short ret = RTNOK;
            byte is_support_tr;

            if ((ret = GetSupportPD(commID, hndl, ncType, out is_support_tr)) != RTNOK)
            {
                return ret;
            }

            if (is_support_tr == 0)
            {//未対応CNCだった
                DoLog(commID, hndl, 1997, MethodBase.GetCurrentMethod().Name, "");
                return 1997;
            }

            List<string> mainPrgList;

            // Fetches the main program name of each of the pathNum paths. These names, not afStr,
            // select what UploadPDStrF reads.
            if((ret = GetMainPrgName(commID, hndl, ncType, pathNum, out mainPrgList, 0, 0)) != RTNOK)
            {
                return ret;
            }

            // Only ncType 1 and 3 produce PD text. Any other type returns 1997 after support and
            // main program names have been queried.
            if ((ncType == 1) || (ncType == 3))
            {
                if ((ret = UploadPDStrF(commID, hndl, mainPrgList, afStr, out pdStr, trnsData, optTrns, note, progS, progE)) != RTNOK)
                {
                    return ret;
                }
            }
            else
            {
                DoLog(commID, hndl, 1997, MethodBase.GetCurrentMethod().Name, "");
                return 1997;
            }

            return RTNOK;
        }
    }

}
