/*
 * Sends CNC part programs from files or line lists to a machine over a connection handle, choosing
 * one of two transfer routes by machine type. On the F route, text is cut into programs bracketed
 * by "%" lines. Each program is checked and optionally renamed or replaced, then streamed in
 * 1280-character blocks between a start call and an end call; parameter (PA) data must carry one
 * program per path. On the M route, lines up to the "$" line are stripped and the rest is written
 * to a named file in 1000-character blocks between an open call and a close call. The PA entry
 * points resolve connection data, connect, dispatch and disconnect in a finally block, while
 * SetProgress reports progress scaled between progS and progE and GetCancel is polled between
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using MibeVio;
using StarGate;
using Npgsql;
using System.Reflection;
using System.Threading;

namespace PelveRia
{
    #region << CncCommServer Class >>
    /// <summary>
    /// データ通信のサービスクラス
    /// </summary>
    public partial class CncCommServer : ICncComm
    {

        #region ＜ Method ＞

        #region ◆ CNC プログラムダウンロード関係

        #region ▽ ダウンロード

        #region ▼ ダウンロード
        /// <summary>
        /// CNC プログラムダウンロード
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="filePath">プログラムのパス情報</param>
        /// <param name="overWrite">true:上書き、false:何もしない</param>
        /// <param name="chgPrgName">NCメモリ上のプログラム名(空文字:指定なし、Mの場合はパス番号1のみ)</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPrg(ushort commID, ushort hndl,
            short ncType, string filePath, bool overWrite,
            string chgPrgName = "", short progS = 0, short progE = 0)
        {
            short rtn;
            short pathNo;
            ///パス番号、機種グループ取得。
            if ((rtn = GetPathNo(filePath, out pathNo, out bool isFanuc)) != NCR.NcNormal)
            {
                return rtn;
            }
            // A file with an M, S or P1–P3 extension is accepted only for NCR.FS18i_F or
            // NCR.FS16i, and a file without an extension only for NCR.FS30i or NCR.FS31i; any
            // other pairing is logged and returns 1917.
            if (isFanuc == true)
            {
                if (ncType != NCR.FS18i_F && ncType != NCR.FS16i)
                {
                    DoLog("Err=" + 1917 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1917;
                }
            }
            else
            {
                if (ncType != NCR.FS30i && ncType != NCR.FS31i)
                {
                    DoLog("Err=" + 1917 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1917;
                }
            }
            ///プログラムダウンロード
            return DownloadPrg(commID, hndl, ncType, pathNo, filePath, overWrite, chgPrgName, progS, progE);
        }
        /// <summary>
        /// ファナックパス番号取得
        /// </summary>
        /// <param name="filePath">パス情報</param>
        /// <param name="pathNo">パス番号、0:拡張子なし、1:Ｍ、2:Ｓ、Ｐ1～Ｐ3:1～3</param>
        /// <param name="isFanuc">true:Fanuc、false:三菱</param>
        /// <returns></returns>
        short GetPathNo(string filePath, out short pathNo, out bool isFanuc)
        {
            // Both outs get defaults first because every return, the catch included, must leave
            // them assigned; a failed call therefore reports pathNo 0 and isFanuc true.
            pathNo = 0;
            isFanuc = true;
            try
            {
                // Path.GetExtension keeps the leading dot, so "job.P2" yields ".P2" and the letter
                // to test sits at index 1. A null filePath gives a null extension, reading its
                // Length throws, and the catch below returns Err.SystemErr.
                string extension = Path.GetExtension(filePath);
                // Having no extension at all is the only way this method sets isFanuc to false.
                if (extension.Length < 1)
                {
                    pathNo = 0;
                    isFanuc = false;
                    return NCR.NcNormal;
                }
                // Only a dot plus one or two characters is accepted: ".M" and ".P2" pass, while
                // ".ABCD" (length 5) returns 1917.
                if (extension.Length < 2 || extension.Length > 3)
                {
                    DoLog("Err=" + 1917 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1917;
                }
                // Only the first character after the dot is compared, ignoring case, so ".M", ".m"
                // and ".MX" all give path 1; the second character matters only in the P branch.
                if (String.Equals(extension.Substring(1, 1), "M", StringComparison.OrdinalIgnoreCase) == true)
                {
                    pathNo = 1;
                    isFanuc = true;
                }
                else if (String.Equals(extension.Substring(1, 1), "S", StringComparison.OrdinalIgnoreCase) == true)
                {
                    pathNo = 2;
                    isFanuc = true;
                }
                else if (String.Equals(extension.Substring(1, 1), "P", StringComparison.OrdinalIgnoreCase) == true)
                {
                    // Substring(2, 1) reads the character after P. For a bare ".P" (length 2) that
                    // index does not exist, the call throws, and the catch turns it into
                    // Err.SystemErr instead of 1917.
                    if (Int16.TryParse(extension.Substring(2, 1), out pathNo) == true)
                    {
                        // Only P1, P2 and P3 are valid: ".P0" or ".P7" parse but fall outside 1–3
                        // and return 1917, and ".PX" fails to parse and also returns 1917.
                        if (pathNo > 0 && pathNo < 4)
                        {
                            isFanuc = true;
                        }
                        else
                        {
                            DoLog("Err=" + 1917 + " func=" + MethodBase.GetCurrentMethod().Name);
                            return 1917;
                        }
                    }
                    else
                    {
                        DoLog("Err=" + 1917 + " func=" + MethodBase.GetCurrentMethod().Name);
                        return 1917;
                    }
                }
                else
                {
                    DoLog("Err=" + 1917 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1917;
                }
            }
            catch
            {
                // Any exception from the parsing above ends here with no log entry.
                return Err.SystemErr;
            }
            return NCR.NcNormal;
        }
        /// <summary>
        /// 三菱のパス番号取得
        /// </summary>
        /// <param name="strData"></param>
        /// <param name="pathNo"></param>
        /// <param name="isPA"></param>
        /// <returns></returns>
        short GetPathNoM(List<string> strData, out short pathNo, out bool isPA)
        {
            // Lines whose trimmed form starts with "$" are read for the digit right after it. With
            // "$1" then "$2", the first sets pathNo to 1 and the second returns at once with
            // pathNo 0 and isPA true.
            pathNo = 0;
            isPA = false;
            foreach (var s in strData)
            {
                string str = s.Trim();
                // Lines of one character or less are skipped, which also keeps Substring(1, 1)
                // below in range.
                if (str.Length > 1)
                {
                    if (String.Equals(str.Substring(0, 1), "$") == true)
                    {
                        if (pathNo > 0)
                        {
                            pathNo = 0;
                            isPA = true;
                            return NCR.NcNormal;
                        }
                        else
                        {

                            // A "$" that is not followed by a digit, such as "$A", returns
                            // Err.SystemErr right away.
                            if (Int16.TryParse(str.Substring(1, 1), out pathNo) == false)
                            {
                                return Err.SystemErr;
                            }
                        }
                    }
                }
            }
            // With no "$" line, both outs keep their defaults, pathNo 0 and isPA false.
            return NCR.NcNormal;
        }

        #region ■ ファナック
        /// <summary>
        /// プログラムダウンロード、ファナック(1プログラム１ファイル)
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="isFs18Grp">機種グループ機18iグループ、false:0i＋グループ</param>
        /// <param name="pathNo">パス番号１～３</param>
        /// <param name="readData">プログラムデータ</param>
        /// <param name="overWrite">true:ＣＮＣとファイル名が同じ場合上書き、false:何もしない</param>
        /// <param name="chgPrgName">NCメモリ上のプログラム名(空文字:指定なし)</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPrgFMulti(ushort commID, ushort hndl,
            bool isFs18Grp, short pathNo, List<string> readData, bool overWrite,
            string chgPrgName = "", short progS = 0, short progE = 0)
        {
            short rtn;
            List<List<String>> prgData;
            ///１プログラムづつに分割
            if ((rtn = DivPrgFMulti(readData, out prgData)) != NCR.NcNormal)
            {
                return rtn;
            }
            // Data with no line starting with "O" or "<" yields no programs and is reported as
            // 1910.
            if (prgData.Count < 1)   //プログラムなし
            {
                DoLog(commID, hndl, 1910, MethodBase.GetCurrentMethod().Name, "");
                return 1910;
            }
            // The progress span is split evenly across programs. With progS 1, progE 100 and three
            // programs, each gets 33, giving 1–34, 34–67 and 67–100 once the short casts truncate.
            double progRange = ((double)progE - (double)progS) / prgData.Count;
            double progStart = progS;
            double progEnd = progStart + progRange;
            for (short i = 0; i < prgData.Count; i++)
            {
                ///プログラム単体ダウンロード
                if ((rtn = DownloadPrgF(commID, hndl, isFs18Grp,
                        pathNo, prgData[i], overWrite, chgPrgName, (short)progStart, (short)progEnd)) != NCR.NcNormal)
                {
                    return rtn;
                }
                // A new program name can apply to only one program, so when chgPrgName is set only
                // the first block is downloaded and the rest of readData is ignored.
                if (chgPrgName.Length > 0)
                {
                    break;
                }
                progStart = progEnd;
                progEnd += progRange;
            }
            // Reaching here means every attempted download returned NCR.NcNormal, since any other
            // result returns inside the loop.
            return rtn;
        }
        /// <summary>
        /// プログラム分割
        /// </summary>
        /// <param name="rdData"></param>
        /// <param name="prgData"></param>
        /// <returns></returns>
        short DivPrgFMulti(List<string> rdData, out List<List<String>> prgData)
        {
            // first stays false until the first header line, so anything before it, such as a
            // leading "%" line, is dropped.
            bool first = false;
            prgData = new List<List<string>>();
            List<string> tmp = new List<string>();

            // Input "%", "O1000", "G00", "%" gives one block "%", "O1000", "G00", "%". The leading
            // "%" is ignored because tmp is empty, the header opens tmp with its own "%", and the
            // closing line appends "%" and stores the block.
            foreach (var s in rdData)
            {
                if (s.Length > 0)
                {
                    // A header is a line starting with "<" or with "O" in either case. A header
                    // closes any open block and adds the terminating "%" itself, so programs need
                    // not be separated by "%" lines.
                    if ((String.Equals(s.Substring(0, 1), "<") == true) ||
                        (String.Equals(s.Substring(0, 1), "O", StringComparison.OrdinalIgnoreCase) == true))
                    {
                        if (tmp.Count > 0)
                        {
                            tmp.Add("%");
                            prgData.Add(tmp);
                        }
                        tmp = new List<string>();
                        tmp.Add("%");
                        tmp.Add(s);
                        first = true;
                        continue;
                    }
                }
                // A line starting with "%" ends the current block; the line itself is not copied
                // and a plain "%" is added instead, so any text after the percent sign on that
                // line is dropped.
                if (s.Length >= "%".Length && (String.Equals(s.Substring(0, "%".Length), "%") == true))
                {
                    if (tmp.Count > 0)
                    {
                        tmp.Add("%");
                        prgData.Add(tmp);
                        tmp = new List<string>();
                    }
                }
                else if (first == true)
                {
                    // Body lines, empty ones included, are kept only after a header has been seen.
                    tmp.Add(s);
                }
            }
            // A block still open when the data ends is not stored, so a final program is kept only
            // when a "%" line follows it; the method itself never reports a failure.
            return NCR.NcNormal;
        }
        /// <summary>
        /// プログラム単体ダウンロード(TAPE方式)
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="isFs18Grp">機種グループ機18iグループ、false:0i＋グループ</param>
        /// <param name="pathNo">パス番号１～３</param>
        /// <param name="readData">プログラムデータ</param>
        /// <param name="overWrite">true:ＣＮＣとファイル名が同じ場合上書き、false:何もしない</param>
        /// <param name="chgPrgName">NCメモリ上のプログラム名(空文字:指定なし)</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPrgF(ushort commID, ushort hndl,
            bool isFs18Grp, short pathNo, List<string> readData, bool overWrite,
            string chgPrgName = "", short progS = 0, short progE = 0)
        {
            short rtn;
            string prgName;
            string strPath;
            bool isPA;
            // Renaming happens before the name is read, so every later check (PA, lowercase o,
            // same as main, delete) uses the new name.
            if (chgPrgName.Length > 0)
            {
                // A name made only of spaces is rejected as 1909 instead of being treated as no
                // name.
                chgPrgName = chgPrgName.Trim();
                if (chgPrgName.Length < 1)
                {
                    DoLog(commID, hndl, 1909, MethodBase.GetCurrentMethod().Name, "");
                    return 1909;
                }
                // The allowed O-number length is read over hndl; a failure is reported as
                // Err.SystemErr, and the code that GetONumDigitF returned is dropped.
                if ((rtn = GetONumDigitF(commID, hndl,
                    isFs18Grp, out short oNumDigit)) != NCR.NcNormal)
                {
                    return Err.SystemErr;
                }
                // ChgPrgNameF rewrites the header line inside readData, so the caller's list is
                // changed as well.
                if (ChgPrgNameF(readData, chgPrgName, oNumDigit) == false)
                {
                    DoLog(commID, hndl, 1909, "ChgPrgNameF", "chgPrgName=" + chgPrgName);
                    return 1909;
                }
            }
            
            ///対象のプログラム名称同一判断用 
            if (GetPrgNameF(readData, out prgName, out isPA) == false)
            {
                return Err.SystemErr;
            }
            // isPA is true only when an "&F=/" line came before the header; such parameter-file
            // data is refused here rather than sent as one program.
            if (isPA == true)
            {
                DoLog(commID, hndl, Err.Fanuc05, MethodBase.GetCurrentMethod().Name, "");
                return Err.Fanuc05; ///PA形式は受付不可
            }
            // An O-number name written with a lowercase "o" is refused as 1910; GetPrgNameF
            // accepts either case, so lowercase is refused here.
            if (IsPrgnameTypeONum(prgName) == true)
            {
                if (String.Equals(prgName.Substring(0, 1), "o", StringComparison.Ordinal) == true)
                {
                    DoLog(commID, hndl, 1910, MethodBase.GetCurrentMethod().Name, ""); ///プログラムなし
                    return 1910;
                }
            }
            // strPath receives the main program name for this path, which the comparison below
            // needs.
            if ((rtn = GetMainPrgNameF(commID, hndl,
                    isFs18Grp, pathNo, out strPath)) != NCR.NcNormal)
            {
                return rtn;
            }
            // A program named like the main program is refused as Err.Fanuc02 before anything is
            // deleted or sent.
            if (IsEqPrgnameF(prgName, strPath) == true)
            {
                ///削除できないため、入力時に一旦対処。
                DoLog(commID, hndl, Err.Fanuc02, MethodBase.GetCurrentMethod().Name, ""); ///プログラム名が同じのため上書きできない
                return Err.Fanuc02;
            }
            // With overWrite, the old copy is deleted first; 1908 from DeletePrgF is treated like
            // success, so the download goes on after it.
            if (overWrite == true)
            {
                ///プログラムあれば削除
                rtn = DeletePrgF(commID, hndl, isFs18Grp, pathNo, prgName);
                if (rtn != NCR.NcNormal && rtn != 1908)
                {
                    return rtn;    //削除失敗
                }
            }
            // The 7-argument overload does the transfer itself; readData must by now start and end
            // with "%".
            rtn = DownloadPrgF(commID, hndl, isFs18Grp, pathNo, readData, progS, progE);
            return rtn;
        }
        /// <summary>
        /// プログラムＴＡＰＥ方式ダウンロード
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="isFs18Grp">機種グループ機18iグループ、false:0i＋グループ</param>
        /// <param name="pathNo">パス番号１～３</param>
        /// <param name="data">プログラムデータ</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPrgF(ushort commID, ushort hndl,
            bool isFs18Grp, short pathNo, List<string> data, 
            short progS = 0, short progE = 0)
        {
            short rtn;
            string dir = "";
            string dataText = "";
            // The TAPE data must hold at least the two "%" lines; fewer lines return Err.SystemErr
            // without a log entry.
            if(data.Count < 2)
            {
                return Err.SystemErr;
            }
            // Both end lines are compared after trimming, so " % " passes but "%O1000" does not.
            if ((data.First().Trim() != "%") || (data.Last().Trim() != "%"))
            {
                DoLog(commID, hndl, 1910, MethodBase.GetCurrentMethod().Name, "");
                return 1910;
            }
            // Progress is set to progS before any call over hndl, so an early failure leaves the
            // display at the start of this program's span.
            SetProgress(commID, progS);
            // The isFs18Grp group calls SetCurrentPath with pathNo and later Dwnstart3; the other
            // group passes a directory string to Dwnstart4, so only path numbers 1–3 are valid
            // there.
            if (isFs18Grp == true)
            {
                if ((rtn = SG.SetCurrentPath(hndl, pathNo)) != NCR.NcNormal)
                {
                    DoLogSG(commID, hndl, rtn, "SetCurrentPath");
                    return rtn;
                }
            }
            else
            {
                switch (pathNo)
                {
                    case 1: dir = "//CNC_MEM/USER/PATH1/"; break;
                    case 2: dir = "//CNC_MEM/USER/PATH2/"; break;
                    case 3: dir = "//CNC_MEM/USER/PATH3/"; break;
                    default:
                        DoLog(commID, hndl, Err.Fanuc06, MethodBase.GetCurrentMethod().Name, "");
                        return Err.Fanuc06;
                }
            }
            // Each line is joined with "\n", the final "%" included, so the text always ends in a
            // newline; the length of this text is the progress total.
            foreach (var s in data)
            {
               dataText = dataText + s + "\n";
            }
            // cnt counts start attempts. Only NCR.EW_BUSY is retried, after sleeping busyInterval,
            // and the loop stops once cnt exceeds cntBusyErr, giving at most cntBusyErr + 1
            // attempts.
            int cnt = 0;
            ///プログラム要求
            do
            {
                // Cancellation is checked before each attempt. It sets Err.AppCancel, which the
                // check below logs under the start call's name and returns without any end call.
                if(GetCancel(commID) == true)
                {
                    rtn = Err.AppCancel;
                    break;
                }
                if (isFs18Grp == true)
                {
                    rtn = SG.Dwnstart3(hndl, 0);
                }
                else
                {
                    rtn = SG.Dwnstart4(hndl, 0, dir);
                }
                // Any result other than NCR.NcNormal or NCR.EW_BUSY leaves the loop after a single
                // attempt.
                if(rtn == NCR.NcNormal)
                {
                    break;
                }
                if(rtn == NCR.EW_BUSY)
                {
                    Thread.Sleep(busyInterval);
                }
                cnt++;
            } while ((cnt <= cntBusyErr && rtn == NCR.EW_BUSY));
            if (rtn != NCR.NcNormal)
            {
                if (isFs18Grp == true)
                {
                    DoLogSG(commID, hndl, rtn, "Dwnstart3");
                }
                else
                {
                    DoLogSG(commID, hndl, rtn, "Dwnstart4");
                }
                return rtn;
            }
            else
            {
                // A progRange of zero or less, as with the default progS and progE of 0, leaves
                // pgMax at 0 and turns off the updates between blocks.
                int progRange = progE - progS;
                long progValue = 0;
                long pgMax = 0;
                if (progRange > 0)
                {
                    pgMax = dataText.Length;
                }
                int tmp;
                // The text is sent in blocks of up to 1280 characters, so 3000 characters go out
                // as 1280, 1280 and 440.
                int maxSizeCom = 1280;    //１回にダウンロードできるサイズ指定値
                int sp = 0;
                int rng;
                string dl;
                int offset;
                do
                {
                    ///終盤は残りのサイズに変更。
                    if ((dataText.Length - sp) < maxSizeCom)
                    {
                        rng = dataText.Length - sp;
                    }
                    else
                    {
                        rng = maxSizeCom;
                    }
                    // sp marks where the current block starts in dataText, and offset marks how
                    // much of that block has been accepted so far.
                    dl = dataText.Substring(sp, rng);
                    offset = 0;
                    // NCR.EW_LENGTH repeats the call at the same offset; any other failure leaves
                    // the inner loop with its code in rtn.
                    do
                    {
                        string dataStr = dl.Substring(offset);
                        // tmp goes in as the number of characters offered and, on NCR.NcNormal, is
                        // added to offset as the count taken. A partial acceptance therefore sends
                        // the rest of the block on the next pass.
                        tmp = dataStr.Length;
                        if (isFs18Grp == true)
                        {
                            rtn = SG.Download3(hndl, ref tmp, dataStr);
                        }
                        else
                        {
                            rtn = SG.Download4(hndl, ref tmp, dataStr);
                        }
                        if (rtn == NCR.NcNormal)
                        {
                            offset = offset + tmp;
                            if (offset >= dl.Length)
                            {
                                break; ///ダウンロード要求数分送信出来たため、繰返し終了
                            }
                        }
                    } while (rtn == NCR.NcNormal || rtn == NCR.EW_LENGTH);
                    // A failed block ends the transfer, so no later block is sent and its result
                    // cannot hide the failure.
                    if (rtn != NCR.NcNormal)
                    {
                        break;
                    }
                    // Cancellation is checked only between blocks, so a block already started is
                    // finished first.
                    if (GetCancel(commID) == true)
                    {
                        rtn = Err.AppCancel;
                        break;
                    }
                    else
                    {
                        // Progress counts whole blocks. With progS 1, progE 34 and 3000
                        // characters, the first block gives 1 + 33 × 1280 / 3000 = 15.08, shown as
                        // 15.
                        progValue = progValue + dl.Length;
                        if (progRange > 0 && pgMax > 0)
                        {
                            double ratio = (double)progValue / (double)pgMax;
                            SetProgress(commID, (short)(progS + (progRange * ratio)));
                        }
                    }
                    sp = sp + rng;
                    // A 1 ms pause separates the blocks.
                    Thread.Sleep(1);
                } while (sp < dataText.Length);
                // NCR.EW_INHIBITOPR from a block is narrowed with Getdtailerr. Only the detail
                // pair NCR.PM_MCRCV and NCR.PM_NOPRGPRM becomes Err.Fanuc03; any other detail
                // keeps the original code.
                if (rtn == NCR.EW_INHIBITOPR)
                {
                    OERR detail = new OERR();
                    if (SG.Getdtailerr(hndl, out detail) != NCR.NcNormal)
                    {
                        DoLogSG(commID, hndl, rtn, "Getdtailerr");
                    }
                    else
                    {
                        if (detail.err_no == NCR.PM_MCRCV && detail.err_dgn == NCR.PM_NOPRGPRM)
                        {
                            rtn = Err.Fanuc03;
                        }
                    }
                }
                // The end call is made whenever the start call succeeded, even after a failed
                // block or a cancel, so Dwnend3 or Dwnend4 always follows a successful Dwnstart3
                // or Dwnstart4.
                short rtn2;
                if (isFs18Grp == true)
                {
                    rtn2 = SG.Dwnend3(hndl);
                }
                else
                {
                    rtn2 = SG.Dwnend4(hndl);
                }
                // The end call's result gets the same Err.Fanuc03 mapping as a failed block.
                if (rtn2 == NCR.EW_INHIBITOPR)
                {
                    OERR detail = new OERR();
                    if (SG.Getdtailerr(hndl, out detail) != NCR.NcNormal)
                    {
                        DoLogSG(commID, hndl, rtn, "Getdtailerr");
                    }
                    else
                    {
                        if (detail.err_no == NCR.PM_MCRCV && detail.err_dgn == NCR.PM_NOPRGPRM)
                        {
                            rtn2 = Err.Fanuc03;
                        }
                    }
                }
                // When both fail, both codes are logged, but the block or cancel code is returned
                // ahead of the end call's code.
                if (rtn != NCR.NcNormal)
                {
                    if (isFs18Grp == true)
                    {
                        DoLogSG(commID, hndl, rtn, "Download3");
                    }
                    else
                    {
                        DoLogSG(commID, hndl, rtn, "Download4");
                    }
                }
                if (rtn2 != NCR.NcNormal)
                {
                    if (isFs18Grp == true)
                    {
                        DoLogSG(commID, hndl, rtn2, "Dwnend3");
                    }
                    else
                    {
                        DoLogSG(commID, hndl, rtn2, "Dwnend4");
                    }
                }
                if (rtn != NCR.NcNormal)
                {
                    return rtn;
                }
                if (rtn2 != NCR.NcNormal)
                {
                    return rtn2;
                }
                // progE is set only after full success, so a failed program leaves progress where
                // the last block put it.
                SetProgress(commID, progE);
            }
            return NCR.NcNormal;
        }

        /// <summary>
        /// プログラム名ファナック取得
        /// ダウンロードファイルの先頭行がＯ番号orＧコード
        /// </summary>
        /// <param name="data"></param>
        /// <param name="prgName"></param>
        /// <param name="isPA"></param>
        /// <returns></returns>
        bool GetPrgNameF(List<string> data, out string prgName, out bool isPA)
        {
            // Lines are scanned in order and the first header decides the name; "&F=/" lines
            // before it only set isPA, and the scan goes on.
            prgName = "";
            isPA = false;
            foreach (var x in data)
            {
                // For an O header, the digits after O are tried one character longer each time,
                // and the scan stops at the first prefix that does not parse. "O1234(ABC)" fails
                // at "1234(" with n 5, giving "O1234". A line that parses to its end, such as
                // "O1234", is returned whole, and "O" alone gives "O".
                if (x.Length > 0 && (String.Equals(x.Substring(0, 1), "O", StringComparison.OrdinalIgnoreCase) == true))
                {
                    for (int n = 1; n < x.Length; n++)
                    {
                        if (Int32.TryParse(x.Substring(1, n), out int temp) == false)
                        {
                            prgName = x.Substring(0, n).Trim();
                            return true;
                        }
                    }
                    prgName = x;
                    return true;
                }
                else if (x.Length > 0 && String.Equals(x.Substring(0, 1), "<"))
                {
                    int end = x.IndexOf(">");
                    if (end < 0)
                    {
                        DoLog("Err func=" + MethodBase.GetCurrentMethod().Name);
                        return false;
                    }
                    prgName = x.Substring(1, end - 1);
                    return true;
                }
                else if (x.Length >= "&F=/".Length && String.Equals(x.Substring(0, "&F=/".Length), "&F=/", StringComparison.OrdinalIgnoreCase) == true)
                {
                    isPA = true;
                }
            }
            // false here means no header was found, even though isPA may already be true.
            return false;
        }

        /// <summary>
        /// プログラム名ファナック変更
        /// ダウンロードファイルの先頭行がＯ番号orＧコードで変更できる場合
        /// </summary>
        /// <param name="data">ダウンロードファイル内容</param>
        /// <param name="prgName">プログラム名</param>
        /// <param name="oDigit">Ｏ番桁数（－から数える）</param>
        /// <returns></returns>
        bool ChgPrgNameF(List<string> data, string prgName, short oDigit)
        {
            bool isONum = false;
            // An empty or blank name returns false without touching data.
            prgName = prgName.Trim();
            if (prgName.Length < 1)
            {
                return false;
            }
            // O-number names are written as given, limited to "O" plus oDigit characters: with
            // oDigit 4, "O1234" (5) passes and "O12345" (6) fails. Any other name is wrapped as
            // "<name>", the header form GetPrgNameF reads.
            isONum = IsPrgnameTypeONum(prgName);
            if (isONum == true)
            {
                if (prgName.Length > oDigit + 1)
                {
                    return false;
                }
            }
            else
            {
                prgName = "<" + prgName + ">";
            }
            // Only the first header line, starting with O (either case) or "<", is replaced; later
            // headers are left as they are.
            for (int x = 0; x < data.Count; x++)
            {
                if (data[x].Length > 0)
                {
                    if ((String.Equals(data[x].Substring(0, 1), "O", StringComparison.OrdinalIgnoreCase) == true)
                        || (String.Equals(data[x].Substring(0, 1), "<") == true))
                    {
                        string cmt = "";
                        // A comment in parentheses is kept after the new name when "(" is past the
                        // first character, so "O1000(ROUGH)" renamed to O2000 becomes
                        // "O2000(ROUGH)". Text between the old name and "(" and text after ")" is
                        // dropped.
                        int start = data[x].IndexOf("(");
                        if (start > 0)
                        {
                            int end = data[x].IndexOf(")");
                            // end is the first ")" in the line; a missing ")" (-1) or one placed
                            // before "(" makes the rename fail.
                            if (end < start)
                            {
                                return false;
                            }
                            cmt = data[x].Substring(start, end - start + 1);
                        }
                        data[x] = prgName + cmt;
                        return true;
                    }
                }
            }
            // Data without any header returns false, which DownloadPrgF reports as 1909.
            return false;
        }
        #endregion

        #region ■ 三菱
        /// <summary>
        /// プログラムダウンロード、三菱(1プログラム１ファイル)
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="pathNo">パス番号１～３</param>
        /// <param name="readData">プログラムデータ</param>
        /// <param name="overWrite">true:ＣＮＣとファイル名が同じ場合上書き、false:何もしない</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPrgM(ushort commID, ushort hndl,
             short pathNo, List<string> readData, bool overWrite,
             short progS = 0, short progE = 0)
        {
            // readData must hold at least the program name line; an empty list is Err.SystemErr.
            if (readData.Count < 1)
            {
                DoLog(commID, hndl, Err.SystemErr, MethodBase.GetCurrentMethod().Name, "");
                return Err.SystemErr;
            }
            short rtn;
            // The first line is taken unchanged as the program name; DownloadPA puts the file name
            // there for NCR.FS30i and NCR.FS31i files.
            string prgName = readData[0];
            // The name from ReadProgramName for pathNo is compared ignoring case, and a match is
            // refused as Err.Fanuc02 before anything is written.
            if ((rtn = SG.ReadProgramName(hndl, pathNo, out string work)) != NCR.NcNormal)
            {
                DoLogSG(commID, hndl, rtn, "ReadProgramName");
                return rtn;
            }
            if (String.Equals(prgName, work, StringComparison.OrdinalIgnoreCase) == true)
            {
                DoLog(commID, hndl, Err.Fanuc02, MethodBase.GetCurrentMethod().Name, ""); ///プログラム名が同じのため上書きできない
                return Err.Fanuc02;
            }

            int cnt = 0;
            // cnt stops on the first line whose trimmed text starts with "$"; the name line is
            // tested too, so a name beginning with "$" would itself count as that line.
            for (; cnt < readData.Count; cnt++)
            {
                string tmp = readData[cnt].Trim();
                if (tmp.Length > 0)
                {
                    if (String.Equals(tmp.Substring(0, "$".Length), "$") == true)
                    {
                        break;
                    }
                }
            }
            // Without a "$" line the data is no Mitsubishi program, which is reported as 1910.
            if (cnt == readData.Count)
            {
                DoLog(commID, hndl, 1910, MethodBase.GetCurrentMethod().Name, "");
                return 1910;
            }
            // The name, any lines before the "$" line and the "$" line itself are removed from the
            // caller's list: "PRG1", "%", "$1", "G00", "%" leaves "G00", "%".
            readData.RemoveRange(0, cnt + 1);   ///$行より後を抽出
            rtn = DownloadPrgM(commID, hndl, pathNo, prgName, readData, overWrite, progS, progE);
            return rtn;
        }
        
        /// <summary>
        /// プログラム単体ダウンロード(TAPE方式)
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="pathNo">パス番号１～３</param> 
        /// <param name="prgName">プログラム名</param>  
        /// <param name="data">プログラムデータ</param>
        /// <param name="overWrite">true:ＣＮＣとファイル名が同じ場合上書き、false:何もしない</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPrgM(ushort commID, ushort hndl,
            short pathNo, string prgName, List<string> data, bool overWrite,
                short progS = 0, short progE = 0)
        {
            short rtn;
            string strPath = "";
            string dataText = "";
            // pathStr is the fixed start of the target file path; GetPathStrM adds the path part
            // and prgName completes it.
            string pathStr = "PRG\\USER\\";
            if (data.Count < 1)
            {
                return Err.SystemErr;
            }
            // Only the last line has to be "%" here; unlike the F TAPE overload, the first line is
            // not checked.
            if (data.Last().Trim() != "%")
            {
                DoLog(commID, hndl, 1910, MethodBase.GetCurrentMethod().Name, "");
                return 1910;
            }
            SetProgress(commID, progS);
            // A failure from GetPathStrM is logged as Err.Fanuc06, but the code GetPathStrM
            // returned is what comes back.
            if ((rtn = GetPathStrM(pathNo, out strPath)) != NCR.NcNormal)
            {
                DoLog(commID, hndl, Err.Fanuc06, MethodBase.GetCurrentMethod().Name, ""); ///パス番号指定不正
                return rtn;
            }
            int mode;
            // overWrite reaches the machine through the open mode, not through a separate delete
            // as in DownloadPrgF.
            if (overWrite == true)
            {
                mode = 3;   //TAPE + 上書き
            }
            else
            {
                mode = 2;   //TAPE
            }
            // Lines are joined with "\r\n" up to the first line containing "%" anywhere; that line
            // ends the text with no line break, and later lines are not sent.
            foreach (var s in data)
            {
                if (s.IndexOf('%') > -1)
                {
                    dataText = dataText + s;
                    break;
                }
                dataText = dataText + s + "\r\n";
            }

            int progRange = progE - progS;
            long progValue = 0;
            long pgMax = 0;
            if (progRange > 0)
            {
                pgMax = dataText.Length;
            }
            // The file is opened as "PRG\USER\" + strPath + prgName; NCR.EW_NOOPE is logged and
            // then returned as Err.Fanuc03.
            if ((rtn = SG.OpenNCFile3(hndl, pathStr + strPath + prgName, mode)) != NCR.NcNormal)
            {
                DoLogSG(commID, hndl, rtn, "OpenNCFile3");
                if (rtn == NCR.EW_NOOPE)    ///別プロ選択中はダウンロード不可
                {
                    DoLogSG(commID, hndl, Err.Fanuc03, MethodBase.GetCurrentMethod().Name);
                    return Err.Fanuc03;
                }
                return rtn;
            }

            // Blocks of up to 1000 characters are written, so 2500 characters go as 1000, 1000 and
            // 500. There is no retry per block: the first failing write ends the loop.
            int maxSizeCom = 1000;    //１回に送信できるサイズ指定値
            int sp = 0;
            int ln;
            do
            {
                ///終盤は残りのサイズに変更。
                if ((dataText.Length - sp) < maxSizeCom)
                {
                    ln = dataText.Length - sp;
                }
                else
                {
                    ln = maxSizeCom;
                }
                string dl = dataText.Substring(sp, ln);
                if ((rtn = SG.WriteNCFile(hndl, dl)) != NCR.NcNormal)
                {
                    break;
                }
                // Cancellation is checked only after a block has been written.
                if (GetCancel(commID) == true)
                {
                    rtn = Err.AppCancel;
                    break;
                }
                else
                {
                    // Progress grows with the characters written, scaled over progRange as in the
                    // F transfer.
                    progValue = progValue + dl.Length;
                    if (progRange > 0 && pgMax > 0)
                    {
                        double ratio = (double)progValue / (double)pgMax;
                        SetProgress(commID, (short)(progS + (progRange * ratio)));
                    }
                }
                sp = sp + ln;
                Thread.Sleep(1);
            } while (sp < dataText.Length);
            short rtn2;
            // CloseNCFile3 is called whenever the open succeeded, including after a failed write
            // or a cancel.
            rtn2 = SG.CloseNCFile3(hndl);
            if(rtn != NCR.NcNormal)
            {
                DoLogSG(commID, hndl, rtn, "WriteNCFile");
            }
            if (rtn2 != NCR.NcNormal)
            {
                DoLogSG(commID, hndl, rtn2, "CloseNCFile3");
            }
            // A write or cancel code takes priority over a close failure, and progE is set only
            // when both succeed.
            if (rtn != NCR.NcNormal)
            {
                return rtn;
            }
            if(rtn2 != NCR.NcNormal)
            {
                return rtn2;
            }
            SetProgress(commID, progE);
            return NCR.NcNormal;
        }
        #endregion

        #region ▲ ＰＡ形式
        /// <summary>
        /// プログラムダウンロードパラメータファイル、1サーバーから  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="regiID">登録データ修正する一覧のＩＤ。０の場合は何もしない</param>
        /// <param name="filePath">プログラムの絶対パス</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPA(ushort commID, int regiID, string filePath, bool overWrite)
        {
            // Connects, downloads and disconnects within this call, using the connection data
            // stored under regiID.
            return DownloadPA(commID, regiID, filePath, overWrite);
        }

        /// <summary>
        /// プログラムダウンロードパラメータファイル、２サーバー以上  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="ip">ＩＰ</param>
        /// <param name="port">ポート</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="filePath">プログラムの絶対パス</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPA(ushort commID,
            string ip, ushort port, short ncType, string filePath, bool overWrite)
        {
            return DownloadPA(commID, ip, port, ncType, filePath, overWrite);
        }

        /// <summary>
        /// プログラムダウンロードパラメータファイル、１サーバーから .Net 4.5
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="regiID">登録データ修正する一覧のＩＤ。０の場合は何もしない</param>
        /// <param name="filePath">プログラムの絶対パス</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPAAsync(ushort commID, int regiID, string filePath, bool overWrite)
        {
            short rtn;
            ///よくわからないから変数に落とす
            rtn = await Task.Run(() => DownloadPA(commID, regiID, filePath, overWrite));
            return rtn;
        }

        /// <summary>
        /// プログラムダウンロードパラメータファイル、２サーバー以上 .Net 4.5  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="ip">ＩＰ</param>
        /// <param name="port">ポート</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="filePath">プログラムの絶対パス</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPAAsync(ushort commID,
            string ip, ushort port, short ncType, string filePath, bool overWrite)
        {
            short rtn;
            ///よくわからないから変数に落とす
            rtn = await Task.Run(() => DownloadPA(commID, ip, port, ncType, filePath, overWrite));
            return rtn;
        }

        /// <summary>
        /// プログラムダウンロードパラメータファイル、１サーバーから  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="regiID">登録データ修正する一覧のＩＤ。０の場合は何もしない</param>
        /// <param name="filePath">プログラムの絶対パス</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        short DownloadPA(ushort commID, int regiID, string filePath, bool overWrite)
        {
            short rtn;
            // GetCommParam turns regiID into ip, port and ncType; its failure code is returned
            // without connecting.
            if ((rtn = GetCommParam(regiID, out string ip, out ushort port, out short ncType)) != NCR.NcNormal)
            {
                return rtn;
            }
            return DownloadPA(commID, ip, port, ncType, filePath, overWrite);
        }

        /// <summary>
        /// プログラムダウンロードパラメータファイル、２サーバー以上  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="ip">ＩＰ</param>
        /// <param name="port">ポート</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="filePath">プログラムの絶対パス</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        short DownloadPA(ushort commID,
            string ip, ushort port, short ncType, string filePath, bool overWrite)
        {
            short rtn;
            ushort hndl = 0;
            try
            {
                // Connect also yields pathNum, which DownloadPAF later compares with the number of
                // programs in the parameter data.
                if ((rtn = Connect(commID, ip, port, timeout, ncType,
                    out hndl, out short pathNum)) != NCR.NcNormal)
                {
                    return rtn;
                }
                // The whole transfer is shown as progress 1 to 100, and the result is logged with
                // overWrite and the file path before it is returned.
                rtn = DownloadPA(commID, hndl, ncType, pathNum, filePath, overWrite, 1, 100);
                DoLog(commID, hndl, rtn, MethodBase.GetCurrentMethod().Name, "overWrite=" + overWrite.ToString() + " filepath=" + filePath);
                return rtn;
            }
            finally
            {
                // Disconnect runs in finally, so it is reached on every return, a failed Connect
                // included, and on exceptions; hndl starts at 0 so it has a value even if Connect
                // throws.
                Disconnect(commID, ref hndl);
            }
        }
        /// <summary>
        /// プログラムダウンロードパラメータファイル  
        /// ＰＡ形式ファイル
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="pathNum">パス数</param>
        /// <param name="filePath">プログラムの絶対パス</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPA(ushort commID, ushort hndl,
            short ncType, short pathNum, string filePath, bool overWrite, short progS = 0, short progE = 0)
        {
            short rtn = NCR.NcNormal;
            List<string> lstPA;
            // Path.GetExtension keeps the dot, so for "job.PA1" ext is ".PA1".
            string ext = Path.GetExtension(filePath);
            // NCR.FS18i_F and NCR.FS16i need the two characters after the dot to be exactly "PA",
            // case included: ".PA" and ".PA1" pass, while ".pa" and ".P" return 1917. Every other
            // type needs a file with no extension at all.
            if(ncType == NCR.FS18i_F || ncType == NCR.FS16i)
            {
                /// 拡張子チェック
                if(ext.Length < ("PA".Length + 1))
                {
                    rtn = 1917;
                }
                else
                {
                    if (String.Equals(ext.Substring(1, "PA".Length), "PA") == false)    //PA形式か
                    {
                        rtn = 1917;
                    }
                }
            }
            else
            {
                if (ext.Length > 0)
                {
                    rtn = 1917;
                }
            }
            if(rtn != NCR.NcNormal)
            {
                DoLog(commID, hndl, rtn, MethodBase.GetCurrentMethod().Name, "");
                return rtn;
            }
            // ReadData loads the file into lstPA, and its failure code is returned as is.
            if ((rtn = ReadData(filePath, out lstPA)) != NCR.NcNormal)
            {
                return rtn;
            }
            // For NCR.FS30i and NCR.FS31i, the file name becomes the first line of lstPA; since
            // these types require no extension, the name has no dot.
            if (ncType == NCR.FS30i || ncType == NCR.FS31i)
            {
                ///プログラムの先頭にファイル名を付与
                lstPA.Insert(0, System.IO.Path.GetFileName(filePath));
            }
            // DownloadPAStr chooses its branch by ncType, the same split as the file checks above.
            return DownloadPAStr(commID, hndl, ncType, pathNum, lstPA, overWrite, progS, progE);

        }

        /// <summary>
        /// プログラムダウンロードパラメータ文字列、１サーバーから  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="regiID">登録データ修正する一覧のＩＤ。０の場合は何もしない</param>
        /// <param name="paStr">プログラムダウンロードパラメータファイルに格納されている文字列</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPAStr(ushort commID, int regiID,
            List<string> paStr, bool overWrite)
        {
            return DownloadPAStr(commID, regiID, paStr, overWrite);
        }

        /// <summary>
        /// プログラムダウンロードパラメータ文字列、２サーバー以上  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="ip">ＩＰ</param>
        /// <param name="port">ポート</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="paStr">プログラムダウンロードパラメータファイルに格納されている文字列</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPAStr(ushort commID,
            string ip, ushort port, short ncType, List<string> paStr, bool overWrite)
        {
            return DownloadPAStr(commID, ip, port, ncType, paStr, overWrite);
        }

        /// <summary>
        /// プログラムダウンロードパラメータ文字列、１サーバーから .Net 4.5
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="regiID">登録データ修正する一覧のＩＤ。０の場合は何もしない</param>
        /// <param name="paStr">プログラムダウンロードパラメータファイルに格納されている文字列</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPAStrAsync(ushort commID, 
            int regiID, List<string> paStr, bool overWrite)
        {
            short rtn;
            ///よくわからないから変数に落とす
            rtn = await Task.Run(() => DownloadPAStr(commID, regiID, paStr, overWrite));
            return rtn;
        }

        /// <summary>
        /// プログラムダウンロードパラメータ文字列、２サーバー以上 .Net 4.5 
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="ip">ＩＰ</param>
        /// <param name="port">ポート</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="paStr">プログラムダウンロードパラメータファイルに格納されている文字列</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPAStrAsync(ushort commID,
            string ip, ushort port, short ncType, List<string> paStr, bool overWrite)
        {
            short rtn;
            ///よくわからないから変数に落とす
            rtn = await Task.Run(() => DownloadPAStr(commID, ip, port, ncType, paStr, overWrite));
            return rtn;
        }

        /// <summary>
        /// プログラムダウンロードパラメータ文字列、１サーバーから  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="regiID">登録データ修正する一覧のＩＤ。０の場合は何もしない</param>
        /// <param name="paStr">プログラムダウンロードパラメータファイルに格納されている文字列</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        short DownloadPAStr(ushort commID, int regiID,
            List<string> paStr, bool overWrite)
        {
            short rtn;
            // GetCommParam turns regiID into ip, port and ncType; on failure no connection is
            // made.
            if ((rtn = GetCommParam(regiID, out string ip, out ushort port, out short ncType)) != NCR.NcNormal)
            {
                return rtn;
            }
            return DownloadPAStr(commID, ip, port, ncType, paStr, overWrite);
        }

        /// <summary>
        ///  プログラムダウンロードパラメータ文字列、２サーバー以上  
        /// ※Commit不要
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="ip">ＩＰ</param>
        /// <param name="port">ポート</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="paStr">プログラムダウンロードパラメータファイルに格納されている文字列</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <returns></returns>
        short DownloadPAStr(ushort commID,
            string ip, ushort port, short ncType, List<string> paStr, bool overWrite)
        {
            short rtn;
            ushort hndl = 0;
            try
            {
                // Connect supplies hndl and pathNum for the transfer below.
                if ((rtn = Connect(commID, ip, port, timeout, ncType,
                    out hndl, out short pathNum)) != NCR.NcNormal)
                {
                    return rtn;
                }
                // The transfer is shown as progress 1 to 100 and logged with overWrite before
                // returning.
                rtn = DownloadPAStr(commID, hndl, ncType, pathNum, paStr, overWrite, 1, 100);
                DoLog(commID, hndl, rtn, MethodBase.GetCurrentMethod().Name, "overWrite=" + overWrite.ToString());
                return rtn;
            }
            finally
            {
                // Disconnect runs on every exit, including a failed Connect or an exception.
                Disconnect(commID, ref hndl);
            }
        }
        /// <summary>
        /// プログラムダウンロードパラメータ  
        /// 文字列
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="ncType">ＣＮＣ機の機種</param>
        /// <param name="pathNum">パス数</param>
        /// <param name="paStr">プログラムダウンロードパラメータファイルに格納されている文字列</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPAStr(ushort commID, ushort hndl,
            short ncType, short pathNum, List<string> paStr, bool overWrite, short progS = 0, short progE = 0)
        {
            short rtn;
            // Only NCR.FS18i_F and NCR.FS16i go through DownloadPAF, with name check level 1 and
            // no main selection; every other ncType, not just NCR.FS30i and NCR.FS31i, goes to
            // DownloadPAM.
            if (ncType == NCR.FS18i_F || ncType == NCR.FS16i)            ///ファナック
            {
                // IsFs18Grp supplies isFs18, which DownloadPrgF uses to choose between the 3 and 4
                // call sets and between the two kinds of path handling.
                if ((rtn = IsFs18Grp(commID, hndl, out bool isFs18)) != NCR.NcNormal)
                {
                    return rtn;
                }
                if ((rtn = DownloadPAF(commID, hndl, isFs18,
                    pathNum, paStr, 1, overWrite, false, progS, progE)) != NCR.NcNormal)
                {
                    return rtn;
                }
            }
            else
            {
                if ((rtn = DownloadPAM(commID, hndl, pathNum, paStr, overWrite, false, progS, progE))
                    != NCR.NcNormal)
                {
                    return rtn;
                }
            }
            return NCR.NcNormal;
        }

        /// <summary>
        /// プログラムダウンロードパラメータ文字列ファナック変換
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="isFs18Grp">機種グループ機18iグループ、false:0i＋グループ</param>
        /// <param name="pathNum">パス数</param>
        /// <param name="paStr">プログラムダウンロードパラメータファイルに格納されている文字列</param>
        /// <param name="chkLvPrgName">プログラム名チェックレベル0での判断は行わない、1全パスで同じか判断、2すべてのパス及び、登録プログラム名と同じか判断。</param>
        /// <param name="overWrite">true:プログラムに上書き、false:何もしない</param>
        /// <param name="selectMain">true:ダウンロード後メインプログラムとして選択する、false:選択しない</param>
        /// <param name="progS">進捗表示のスタート</param>
        /// <param name="progE">進捗表示のエンド</param>
        /// <returns></returns>
        short DownloadPAF(ushort commID, ushort hndl,
            bool isFs18Grp, short pathNum, List<string> paStr, short chkLvPrgName,
            bool overWrite, bool selectMain, short progS = 0, short progE = 0)
        {
            short rtn;
            string opPrg;
            List<string> oNumList;
            List<List<String>> prgData;
            // DivPrgPAF splits paStr into one program list per path (prgData), one header name per
            // path (oNumList) and opPrg, which is used at check level 2.
            if ((rtn = DivPrgPAF(paStr, out opPrg, out oNumList, out prgData))
                != NCR.NcNormal)
            {
                return rtn;
            }
            // The data must hold exactly one program and one name per path: with pathNum 2, a file
            // with three programs returns Err.Fanuc07 before anything is sent.
            if (pathNum != prgData.Count || pathNum != oNumList.Count)
            {
                DoLog(commID, hndl, Err.Fanuc07, MethodBase.GetCurrentMethod().Name, "");
                return Err.Fanuc07;   ///パス数エラー
            }
            // Level 1 requires every path's name to equal the first one, ignoring case: O1000 and
            // o1000 pass, while O1000 and O2000 return 1909. Level 2 also compares opPrg with that
            // name.
            if (chkLvPrgName >= 1)
            {
                for (int n = 1; n < oNumList.Count; n++)
                {
                    if (String.Equals(oNumList[0], oNumList[n], StringComparison.OrdinalIgnoreCase) == false)
                    {
                        DoLog(commID, hndl, 1909, MethodBase.GetCurrentMethod().Name, "");
                        return 1909;
                    }
                }
            }
            if (chkLvPrgName >= 2)
            {
                if (String.Equals(opPrg, oNumList[0], StringComparison.OrdinalIgnoreCase) == false)
                {
                    DoLog(commID, hndl, 1909, MethodBase.GetCurrentMethod().Name, "");
                    return 1909;
                }
            }
            // Progress is split by pathNum: with 1 to 100 and two paths, path 1 gets 1–50 and path
            // 2 gets 50–100 after truncation.
            double progRange = ((double)progE - (double)progS) / pathNum;
            double progStart = progS;
            double progEnd = progStart + progRange;
            for (short n = 0; n < prgData.Count; n++)
            {
                // Program n goes to path n + 1 through all the DownloadPrgF checks, with no
                // rename; the first failure stops the loop, and earlier paths keep what was
                // already downloaded.
                if ((rtn = DownloadPrgF(commID, hndl, isFs18Grp, (short)(n + 1),
                    prgData[n], overWrite, "", (short)progStart, (short)progEnd))
                    != NCR.NcNormal)
                {
                    return rtn;
                }
                progStart = progEnd;
                progEnd += progRange;
            }
            // Selection starts only after every path has downloaded; SelectPrgF returns 1918 for
            // the isFs18Grp group.
            if (selectMain == true)
            {
                for (short n = 0; n < prgData.Count; n++)
                {
                    if ((rtn = SelectPrgF(commID, hndl, isFs18Grp, 
                        (short)(n + 1), oNumList[n])) != NCR.NcNormal)
                    {
                        return rtn;
                    }
                }
            }
            // rtn is NCR.NcNormal here whenever prgData has entries, because any failure has
            // already returned.
            return rtn;
        }
        /// <summary>
        /// ファナック、プログラム選択
        /// メモリ上のファイルをメインプログラムに設定、ＭＤＩ選択時の引数として利用可
        /// </summary>
        /// <param name="commID">通信ハンドル</param>
        /// <param name="hndl">ＣＮＣとの通信ハンドル</param>
        /// <param name="isFs18Grp">機種グループ機18iグループ、false:0i＋グループ</param>
        /// <param name="pathNo">パス番号１～３</param>
        /// <param name="prgName">プログラム名</param>
        /// <returns></returns>
        short SelectPrgF(ushort commID, ushort hndl, 
            bool isFs18Grp, short pathNo, string prgName)
        {
            short rtn;
            string dir = "";
            // Trimming keeps stray spaces from the parsed name out of the directory path built
            // below.
            prgName = prgName.Trim();
            // The isFs18Grp group is refused as 1918 before any call is made over hndl.
            if (isFs18Grp == true)
            {
                DoLog(commID, hndl, 1918, MethodBase.GetCurrentMethod().Name, ""); /// 18iはメインプログラムに設定できない
                return 1918;
            }
            // Path numbers 1–3 map to a memory directory; with path 2 and O1000, the selected file
            // is "//CNC_MEM/USER/PATH2/O1000". Any other number returns Err.Fanuc06.
            switch (pathNo)
            {
                case 1: dir = "//CNC_MEM/USER/PATH1/"; break;
                case 2: dir = "//CNC_MEM/USER/PATH2/"; break;
                case 3: dir = "//CNC_MEM/USER/PATH3/"; break;
                default:
                    DoLog(commID, hndl, Err.Fanuc06, MethodBase.GetCurrentMethod().Name, "");
                    return Err.Fanuc06;
            }
            // Pdf_slctmain is called only after SetCurrentPath has succeeded for the same pathNo.
            if ((rtn = SG.SetCurrentPath(hndl, pathNo)) != NCR.NcNormal)
            {
                DoLogSG(commID, hndl, rtn, "SetCurrentPath");
                return rtn;
            }
            if ((rtn = SG.Pdf_slctmain(hndl, dir + prgName)) != NCR.NcNormal)
            {
                DoLogSG(commID, hndl, rtn, "Pdf_slctmain");
                return rtn;
            }
            return rtn;
        }
        #endregion
        #endregion

        #endregion
        #endregion
        #endregion
    }
    #endregion
}
