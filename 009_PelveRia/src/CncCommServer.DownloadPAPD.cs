/*
 * Downloads program and tool data files to a CNC. Splitters route each line of a file to a list
 * chosen by the last header or marker seen: "<...>" path headers, "$n" path lines, or PD section
 * markers. The public entry points resolve connection settings, connect, run the file download
 * with progress from 1 to 100, and disconnect in a finally block. PD data is checked against the
 * CNC's own information block before anything is sent. Tool-wear offsets are written by reading
 * the path's current table, patching the entries named in each G10 line and writing the table
 * back. Most steps return a short status, 0 on success, and callers stop at the first non-zero
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Data.SqlClient;
using System.Reflection;
using System.ServiceModel;
using MibeVio;
using StarGate;

namespace PelveRia
{
    public partial class CncCommServer : ICncComm
    {
        /// <summary>元データを●●PFプログラム毎に分けます</summary>
        /// <param name="rdData"></param>
        /// <param name="prgData"></param>
        /// <returns></returns>
        private short DivPrgPAF(List<string> rdData, out string prgName, out List<string> pNameData, out List<List<string>> prgData)
        {
            // Splits a file into per-path programs (paths 1 to 3). Outputs are parallel lists
            // ordered path 1, 2, 3, holding only the paths that had a "<name...>" header, so
            // pNameData[i] names prgData[i]. Returns 0 on success, 1904 for a malformed "&F=/"
            // line, 1999 for a header missing ">" or ".", and 1906 for a bad path digit or a
            // path left out below a later one.
            pNameData = new List<string>();
            prgData = new List<List<string>>();
            prgName = "";
            // prgData0 is the list that lines are currently written to. It starts as a scratch
            // list that is never returned, so lines before the first "<" header are dropped. Each
            // header then repoints it at the list for that path.
            List<string> prgData0 = new List<string>();

            List<string> prgData1 = new List<string>();
            List<string> prgData2 = new List<string>();
            List<string> prgData3 = new List<string>();

            // These flags are set when a header for that path is seen. They decide which lists are
            // returned and feed the order check after the loop.
            bool main1 = false;
            bool main2 = false;
            bool main3 = false;

            string main1Name = "";
            string main2Name = "";
            string main3Name = "";

            // Each line is tested in order: program-name line, then path header, then everything
            // else. The "&F=/" test ignores case, but the "<" and "%" tests are exact.
            foreach (string s in rdData)
            {
                //プログラム名行か?
                if (s.Length >= "&F=/".Length && string.Equals(s.Substring(0, "&F=/".Length), "&F=/", StringComparison.OrdinalIgnoreCase))
                {
                    // For "&F=/ABC/", index0 is 3 and index1 is 7, so prgName becomes "ABC". A
                    // later "&F=/" line overwrites an earlier one.
                    int index0 = s.IndexOf("/");
                    if (index0 < 0)
                    {
                        DoLog("Err=" + 1904 + " func=" + MethodBase.GetCurrentMethod().Name);
                        return 1904;
                    }
                    int index1 = s.LastIndexOf("/");
                    if (index1 < 0)
                    {
                        DoLog("Err=" + 1904 + " func=" + MethodBase.GetCurrentMethod().Name);
                        return 1904;
                    }
                    if (index0 >= index1)
                    {
                        DoLog("Err=" + 1904 + " func=" + MethodBase.GetCurrentMethod().Name);
                        return 1904;
                    }
                    // If the line has only one "/", index0 equals index1 and 1904 is returned
                    // above.
                    prgName = s.Substring(index0 + 1, (index1 - index0) - 1);
                }
                else if (s.Length > 0 && string.Equals(s.Substring(0, 1), "<"))
                {//メインプログラムか?
                    // For a header such as "<O100.P2>", idxDot is 5, so mainName is "O100", and
                    // the digit just before ">" (here 2) is the path number. The "." is the first
                    // one anywhere in the line, not only inside the brackets.
                    int idxEnd = s.IndexOf(">");
                    if (idxEnd < 0)
                    {
                        DoLog("Error func=" + MethodBase.GetCurrentMethod().Name);
                        return 1999;
                    }
                    int idxDot = s.IndexOf(".");
                    if (idxDot < 0)
                    {
                        DoLog("Error func=" + MethodBase.GetCurrentMethod().Name);
                        return 1999;
                    }
                    string mainName = s.Substring(1, idxDot - 1);
                    // pName is the name in the form written to the CNC: "O100" stays as is and
                    // "MAIN" becomes "<MAIN>".
                    string pName = MakeDwnPrgNameStrF(mainName);
                    int pathNo;
                    if (!int.TryParse(s.Substring(idxEnd - 1, 1), out pathNo))
                    {
                        DoLog("Err=" + 1906 + " func=" + MethodBase.GetCurrentMethod().Name);
                        return 1906;
                    }
                    // A repeated header for the same path appends to that path's existing list
                    // rather than starting a new one.
                    switch (pathNo)
                    {
                        case 1:
                            prgData0 = prgData1;
                            main1Name = mainName;
                            main1 = true;
                            break;
                        case 2:
                            prgData0 = prgData2;
                            main2Name = mainName;
                            main2 = true;
                            break;
                        case 3:
                            prgData0 = prgData3;
                            main3Name = mainName;
                            main3 = true;
                            break;
                        default:
                            DoLog("Err=" + 1906 + " func=" + MethodBase.GetCurrentMethod().Name);
                            return 1906;
                    }
                    // Text after ">" is kept and joined to the converted name, so "<O100.P1>(X)"
                    // yields the line "O100(X)".
                    string rest = "";
                    if (idxEnd < s.Length - 1)
                    {
                        rest = s.Substring(idxEnd + 1);
                    }
                    // Each path's program opens with a "%" line followed by its name line.
                    prgData0.Add("%");
                    prgData0.Add(pName + rest);
                }
                else
                {//頭の「% 行は除きます
                    // Source lines starting with "%" are skipped because the splitter writes its
                    // own; empty lines are kept.
                    if (s.Length < "%".Length || !string.Equals(s.Substring(0, "%".Length), "%"))
                    {
                        //通常の行
                        prgData0.Add(s);
                    }
                }
            }

            // Paths are numbered by their position in prgData, so a path without a header below
            // one that has a header is refused.
            if ((main2 && !main1) || (main3 && !main2))
            {
                DoLog("Err=" + 1906 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1906;
            }
            // Each returned list is closed with "%", matching the "%" written at its header.
            if (main1)
            {
                prgData1.Add("%");
                prgData.Add(prgData1);
                pNameData.Add(main1Name);
            }
            if (main2)
            {
                prgData2.Add("%");
                prgData.Add(prgData2);
                pNameData.Add(main2Name);
            }
            if (main3)
            {
                prgData3.Add("%");
                prgData.Add(prgData3);
                pNameData.Add(main3Name);
            }

            return 0;
        }

        /// <summary>プログラム名文字列をプログラム転送用に変換します</summary>
        /// <param name="src"></param>
        /// <returns></returns>
        private string MakeDwnPrgNameStrF(string src)
        {
            string strPrgName = "";
            //プログラム名がもともと「O xxxx」だったかどうか判定します
            if (src.Length > 1 && string.Equals(src.Substring(0, 1), "O"))
            {
                int num;
                if (int.TryParse(src.Substring(1, src.Length - 1), out num))
                {
                    strPrgName = src;
                }
                else
                {
                    strPrgName = "<" + src + ">";
                }
            }
            else
            {
                strPrgName = "<" + src + ">";
            }

            return strPrgName;
        }

        #region PAMファイル転送
        /// <summary>
        /// Sends a multi-path program file. DivPrgPAM splits it into one section per "$n" path, the
        /// section count must equal pathNum (else 1907), and each section goes to DownloadPrgM in
        /// path order.
        /// </summary>
        private short DownloadPAM(ushort commID, ushort hndl, short pathNum, List<string> paStr, bool overWrite
            , bool selectMain, short progS = 0, short progE = 0)
        {

            List<List<string>> downPa;
            short ret;
            if ((ret = DivPrgPAM(paStr, out downPa)) != 0)
            {
                return ret;
            }
            // pathNum comes from the caller, so a file with more or fewer "$n" sections than
            // expected is refused before any transfer.
            if (pathNum != downPa.Count)
            {
                DoLog(commID, hndl, (short)1907, MethodBase.GetCurrentMethod().Name);
                return 1907;
            }

            // The progress range is split evenly across paths. With progS 10, progE 70 and three
            // paths, progAdd is 20 and the sections report 10–30, 30–50 and 50–70.
            double progAdd = ((double)progE - (double)progS) / pathNum;
            double progBase = progS;
            double progE2 = progBase + progAdd;


            // Each section's path number is the digit of its "$n" line, which DivPrgPAM stores as
            // the second line of the section.
            for (short n = 0; n < downPa.Count; n++)
            {
                if ((ret = DownloadPrgM(commID, hndl, (short)(downPa[n][1][1] - '0'), downPa[n], overWrite, (short)progBase, (short)progE2)) != 0)
                {
                    return ret;
                }
                // The next section starts where this one ended; bounds are truncated to short when
                // passed on.
                progBase = progE2;
                progE2 += progAdd;
            }
            // With selectMain set, 1999 is returned after every section has already been sent.
            if (selectMain)
            {
                return 1999;
            }

            // When every section succeeds, ret holds 0 from the last DownloadPrgM call, or from
            // DivPrgPAM if there were no sections.
            return ret;
        }

        /// <summary>
        /// Splits a multi-path file by "$n" lines, n from 1 to 3, and returns 0, or 1906 for a bad
        /// path line. Each section is laid out as the file's first line, the "$n" line, the body
        /// lines, then a closing "%". Sections come out ordered path 1, 2, 3 and hold only the
        /// paths that appeared.
        /// </summary>
        private short DivPrgPAM(List<string> rdData, out List<List<string>> prgData)
        {
            prgData = new List<List<string>>();
            string pathLine = "";
            // prgData0 starts as a scratch list that is never returned, so body lines before the
            // first "$n" line are dropped.
            List<string> prgData0 = new List<string>();

            List<string> prgData1 = new List<string>();
            List<string> prgData2 = new List<string>();
            List<string> prgData3 = new List<string>();

            bool isData1 = false;
            bool isData2 = false;
            bool isData3 = false;

            for (int n = 0; n < rdData.Count; n++)
            {
                // The first line is kept untrimmed and copied to the head of every section, so it
                // is never treated as a path or body line.
                if (n == 0)
                {
                    pathLine = rdData[n];
                }
                else
                {
                    // Later lines are trimmed before matching, so a "$" or "%" after leading
                    // spaces still counts.
                    string s = rdData[n].Trim();
                    //プログラム名行か?
                    if (s.Length >= "$".Length && string.Equals(s.Substring(0, "$".Length), "$"))
                    {
                        int pathNo;
                        // If the line is just "$" with nothing after it, 1906 is returned.
                        if (s.Length < 2 || !int.TryParse(s.Substring(1, 1), out pathNo))
                        {
                            DoLog("Err=" + 1906 + " func=" + MethodBase.GetCurrentMethod().Name);
                            return 1906;
                        }
                        // A repeated "$n" for the same path appends the first line and the "$n"
                        // line again to the same list. No check is made that lower paths are
                        // present.
                        switch (pathNo)
                        {
                            case 1:
                                prgData0 = prgData1;
                                isData1 = true;
                                break;
                            case 2:
                                prgData0 = prgData2;
                                isData2 = true;
                                break;
                            case 3:
                                prgData0 = prgData3;
                                isData3 = true;
                                break;
                            default:
                                DoLog("Err=" + 1906 + " func=" + MethodBase.GetCurrentMethod().Name);
                                return 1906;
                        }
                        prgData0.Add(pathLine);
                        prgData0.Add(s);
                    }
                    else
                    {//CNCプログラム部分
                        //頭の「% 行は除きます
                        if (s.Length < "%".Length || !string.Equals(s.Substring(0, "%".Length), "%"))
                        {
                            // Body lines starting with "%" are skipped; empty lines are kept.
                            prgData0.Add(s);
                        }
                    }
                }
            }

            // Each returned section gets a closing "%".
            if (isData1)
            {
                prgData1.Add("%");
                prgData.Add(prgData1);
            }
            if (isData2)
            {
                prgData2.Add("%");
                prgData.Add(prgData2);
            }
            if (isData3)
            {
                prgData3.Add("%");
                prgData.Add(prgData3);
            }
            return 0;
        }

        #region ICncComm メンバ
        /// <summary>
        /// Each interface overload forwards to DownloadPD. The regiID form looks up address, port
        /// and CNC type; the other form takes them directly.
        /// </summary>
        short ICncComm.CncDownloadPD(ushort commID, int regiID, string filePath, bool overWrite,
            byte trnsData, byte optTrns)
        {
            return DownloadPD(commID, regiID, filePath, overWrite, trnsData, optTrns);
        }

        short ICncComm.CncDownloadPD(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite,
            byte trnsData, byte optTrns)
        {
            return DownloadPD(commID, ip, port, ncType, filePath, overWrite, trnsData, optTrns);
        }

        /// <summary>
        /// The async forms run the same synchronous download in a task started by
        /// Task.Factory.StartNew and await its status.
        /// </summary>
        async Task<short> ICncComm.CncDownloadPDAsync(ushort commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns)
        {
            return await Task.Factory.StartNew(() =>
            {
                return DownloadPD(commID, regiID, filePath, overWrite, trnsData, optTrns);
            });
        }

        async Task<short> ICncComm.CncDownloadPDAsync(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, 
            byte trnsData, byte optTrns)
        {
            return await Task.Factory.StartNew(() =>
            {
                return DownloadPD(commID, ip, port, ncType, filePath, overWrite, trnsData, optTrns);
            });
        }
        #endregion

        /// <summary>
        /// Resolves connection settings from the registration ID with GetCommParam and returns that
        /// status if the lookup fails.
        /// </summary>
        private short DownloadPD(ushort commID, int regiID, string filePath, bool overWrite,
            byte trnsData, byte optTrns)
        {
            short ret;
            string ip;
            ushort port;
            short ncType;

            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return ret;
            }
            return DownloadPD(commID, ip, port, ncType, filePath, overWrite, trnsData, optTrns);
        }

        /// <summary>
        /// Opens a connection and runs the download with progress from 1 to 100. It then logs the
        /// result with the file path and disconnects in the finally block, whether the download
        /// succeeded, failed or threw.
        /// </summary>
        private short DownloadPD(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite,
            byte trnsData, byte optTrns)
        {
            short ret;
            ushort hndl = 0;

            try
            {
                short num;
                // num from Connect is passed to the next step as pathNum.
                ret = Connect(commID, ip, port, timeout, ncType, out hndl, out num);
                if (ret != 0)
                {
                    return ret;
                }

                ret = DownloadPD(commID, hndl, ncType, num, filePath, overWrite, trnsData, optTrns, 1, 100);
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name
                    , "overWrite=" + overWrite.ToString() + " filepath=" + filePath);

                return ret;
            }
            finally
            {
                // Disconnect also runs when Connect returned an error, using whatever handle
                // Connect set.
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// Checks that the CNC supports this data (1997 when GetSupportPD reports 0x00) and that
        /// the file name fits the CNC type (1917). It then reads the file and hands its lines to
        /// DownloadPDStr.
        /// </summary>
        private short DownloadPD(ushort commID, ushort hndl, short ncType, short pathNum, string filePath, bool overWrite,
            byte trnsData, byte optTrns, short progS = 0, short progE = 0)
        {
            short ret;
            List<string> pdStr;
            byte suppProg;

            if ((ret = GetSupportPD(commID, hndl, ncType, out suppProg)) != 0)
            {
                return ret;
            }

            if (suppProg == 0x00)
            {
                DoLog(commID, hndl, (short)1997, MethodBase.GetCurrentMethod().Name);
                return 1997;
            }
            // For ncType 1 or 3, the extension must begin with "PD" after the dot, case-sensitive:
            // "a.PD" and "a.PDX" pass, while "a.pd" and "a" fail with 1917. For other types the
            // file must have no extension at all.
            string ext = Path.GetExtension(filePath);
            if (ncType == 1 || ncType == 3)
            {//単
                if (ext.Length < "PD".Length + 1)
                {
                    ret = 1917;
                }
                else
                {
                    if (!string.Equals(ext.Substring(1, "PD".Length), "PD"))
                    {
                        ret = 1917;
                    }
                }
            }
            else
            {//複
                if (ext.Length > 0)
                {
                    ret = 1917;
                }
            }
            // ret is still 0 here from GetSupportPD unless an extension check set 1917.
            if (ret != 0)
            {
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name);
                return ret;
            }

            // Progress goes to progS before reading and to 15% of progE after reading.
            // DownloadPDStr then covers 15% of progE up to progE, which with the 1 to 100 range
            // from DownloadPD is 1, 15, then 15 to 100.
            SetProgress(commID, progS);

            if ((ret = ReadData(filePath, out pdStr)) != 0)
            {
                return ret;
            }

            SetProgress(commID, (short)(progE * 0.15));

            if ((ret = DownloadPDStr(commID, hndl, ncType, pathNum, overWrite,
                trnsData, optTrns, pdStr, (short)(progE * 0.15), progE)) != 0)
            {
                return ret;
            }

            SetProgress(commID, progE);

            return 0;
        }

        /// <summary>
        /// Sends a PD data set in six equal progress slices. The CNC must be in mode 6 (else 1922),
        /// the text is split into sections, and the INFORMATION section is decoded and matched
        /// against the CNC. Only then are the program, tool unit, geometry and three offset
        /// sections written, in that order. trnsData bits 2, 4 and 8 select tool unit, geometry and
        /// offsets.
        /// </summary>
        private short DownloadPDF(ushort commID, ushort hndl, bool isFs18Grp, short pathNum, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns,
            short progS = 0, short progE = 0)
        {
            short ret;

            List<string> paData;
            List<string> infData;
            List<string> unitData;
            List<string> geomData;
            List<string> ofs1Data;
            List<string> ofs2Data;
            List<string> ofs3Data;

            // With progS 15 and progE 100, progAdd is about 14.17. The slices end near 29, 43, 57,
            // 71, 85 and 100 once truncated to short when reported.
            double progAdd = ((double)progE - (double)progS) / 6;
            double progBase = progS;
            double progE2 = progBase + progAdd;

            short mode;
            if ((ret = GetCncModeF(commID, hndl, out mode)) != 0)
            {
                return ret;
            }
            if (mode != 6)
            {
                DoLog(commID, hndl, (short)1922, MethodBase.GetCurrentMethod().Name);
                return 1922;
            }

            if ((ret = DivPrgPDF(pdStr, out paData, out infData, out unitData,
                out geomData, out ofs1Data, out ofs2Data, out ofs3Data)) != 0)
            {
                return ret;
            }
            // The information and requested-section checks run before any download call, so a
            // mismatch returns before the program section is sent.
            InfoPD dwnInfo;
            if ((ret = DecodeInformationDataStr(infData, out dwnInfo)) != 0)
            {
                return ret;
            }
            if ((ret = CheckInformationData(commID, hndl, dwnInfo)) != 0)
            {
                return ret;
            }
            if ((ret = CheckTransData(trnsData, dwnInfo)) != 0)
            {
                return ret;
            }
            // The program section is sent whatever trnsData holds.
            if ((ret = DownloadPAF(commID, hndl, isFs18Grp, pathNum, paData, 0, overWrite, true,
                (short)progBase, (short)progE2)) != 0)
            {
                return ret;
            }

            progBase = progE2;
            progE2 += progAdd;

            if ((trnsData & 2) != 0)
            {
                if ((ret = DownloadToolUnitF(commID, hndl, unitData, (short)progBase, (short)progE2)) != 0)
                {
                    return ret;
                }
            }

            // The slice bounds advance even when a section is skipped, so each later section keeps
            // its fixed slice.
            progBase = progE2;
            progE2 += progAdd;

            SetProgress(commID, (short)progBase);
            if ((trnsData & 4) != 0)
            {
                if ((ret = DownloadGeomofsF(commID, hndl, geomData)) != 0)
                {
                    return ret;
                }
            }

            SetProgress(commID, (short)progE2);

            // Cancellation is checked only between sections. A cancel returns 1998 and leaves
            // sections already written in place.
            if (GetCancel(commID))
            {
                return 1998;
            }

            progBase = progE2;
            progE2 += progAdd;

            // Offsets are written for paths 1, 2 and 3 in turn. An empty section for a path is
            // skipped, but its slice still advances.
            if ((trnsData & 8) != 0)
            {
                SetProgress(commID, (short)progBase);
                if (ofs1Data.Count > 0)
                {
                    if ((ret = DownloadTofsF(commID, hndl, 1, optTrns, ofs1Data)) != 0)
                    {
                        return ret;
                    }
                }
                SetProgress(commID, (short)progE2);

                if (GetCancel(commID))
                {
                    return 1998;
                }

                progBase = progE2;
                progE2 += progAdd;

                SetProgress(commID, (short)progBase);
                if (ofs2Data.Count > 0)
                {
                    if ((ret = DownloadTofsF(commID, hndl, 2, optTrns, ofs2Data)) != 0)
                    {
                        return ret;
                    }
                }
                SetProgress(commID, (short)progE2);

                if (GetCancel(commID))
                {
                    return 1998;
                }

                progBase = progE2;
                progE2 += progAdd;

                SetProgress(commID, (short)progBase);
                if (ofs3Data.Count > 0)
                {
                    if ((ret = DownloadTofsF(commID, hndl, 3, optTrns, ofs3Data)) != 0)
                    {
                        return ret;
                    }
                }
                SetProgress(commID, (short)progE2);
            }
            // Progress ends at progE even when the offset block is skipped.
            SetProgress(commID, progE);

            // Every failure returns early, so ret is 0 here.
            return ret;

        }

        /// <summary>
        /// Reads the CNC's own information block and compares class number and the three model
        /// codes in that order. It returns 1923, 1924, 1925 or 1926 for the first field that
        /// differs.
        /// </summary>
        private short CheckInformationData(ushort commID, ushort hndl, InfoPD dwnInfo)
        {
            short ret;
            InfoPD cncInfo;
            if ((ret = GetInformationDataF(commID, hndl, out cncInfo)) != 0)
            {
                return ret;
            }

            if (dwnInfo.classNo != cncInfo.classNo)
            {
                DoLog("Err=" + 1923 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1923;
            }
            if (dwnInfo.modelCode != cncInfo.modelCode)
            {
                DoLog("Err=" + 1924 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1924;
            }

            if (dwnInfo.modelCode2 != cncInfo.modelCode2)
            {
                DoLog("Err=" + 1925 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1925;
            }
            if (dwnInfo.modelCode3 != cncInfo.modelCode3)
            {
                DoLog("Err=" + 1926 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1926;
            }
            return 0;
        }

        /// <summary>
        /// Each section requested in trnsData must also be flagged in the file's composition. With
        /// trnsData 0x0A (bits 2 and 8) and composition 0x02, the bit-2 test passes and the bit-8
        /// test returns 1927. Bit 1 and bits above 8 are not checked.
        /// </summary>
        private short CheckTransData(byte trnsData, InfoPD dwnInfo)
        {
            if ((trnsData & 2) != 0)
            {
                if ((dwnInfo.composition & 2) == 0)
                {
                    DoLog("Err=" + 1927 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1927;
                }
            }

            if ((trnsData & 4) != 0)
            {
                if ((dwnInfo.composition & 4) == 0)
                {
                    DoLog("Err=" + 1927 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1927;
                }
            }

            if ((trnsData & 8) != 0)
            {
                if ((dwnInfo.composition & 8) == 0)
                {
                    DoLog("Err=" + 1927 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1927;
                }
            }

            return 0;
        }

        /// <summary>
        /// Routes each trimmed line to the list chosen by the last marker line seen; lines before
        /// any marker belong to the program part. Markers must match exactly, case-sensitively,
        /// after trimming, and are not stored. Always returns 0.
        /// </summary>
        private short DivPrgPDF(List<string> rdData, out List<string> paData, out List<string> infData
            , out List<string> unitData, out List<string> geomData
            , out List<string> ofs1Data, out List<string> ofs2Data, out List<string> ofs3Data)
        {
            paData = new List<string>();
            infData = new List<string>();

            unitData = new List<string>();
            geomData = new List<string>();
            ofs1Data = new List<string>();
            ofs2Data = new List<string>();
            ofs3Data = new List<string>();

            string info = "<INFORMATION>";
            string tUnit = "<TOOLUNIT>";
            string tGeom = "<TOOLGEOM>";
            string tOfs1 = "<TOOLOFS1>";
            string tOfs2 = "<TOOLOFS2>";
            string tOfs3 = "<TOOLOFS3>";

            List<string> tmpData;

            tmpData = paData;
            foreach (string s0 in rdData)
            {
                string s = s0.Trim();
                if (s.Length == info.Length && string.Equals(s, info))
                {
                    tmpData = infData;
                }
                else if (s.Length == tUnit.Length && string.Equals(s, tUnit))
                {
                    tmpData = unitData;
                }
                else if (s.Length == tGeom.Length && string.Equals(s, tGeom))
                {
                    tmpData = geomData;
                }
                else if (s.Length == tOfs1.Length && string.Equals(s, tOfs1))
                {
                    tmpData = ofs1Data;
                }
                else if (s.Length == tOfs2.Length && string.Equals(s, tOfs2))
                {
                    tmpData = ofs2Data;
                }
                else if (s.Length == tOfs3.Length && string.Equals(s, tOfs3))
                {
                    tmpData = ofs3Data;
                }
                else
                {//頭の「% 行は除きます
                    // Lines starting with "%" are dropped and empty lines are kept. A repeated
                    // marker appends to the same list.
                    if (s.Length <= 0 || !string.Equals(s.Substring(0, 1), "%"))
                    {
                        tmpData.Add(s);
                    }
                }
            }

            return 0;
        }

        /// <summary>指定パスに工具オフセットデータを設定します</summary>
        /// <param name="commID"></param>
        /// <param name="hndl"></param>
        /// <param name="pathNo"></param>
        /// <param name="optTrns"></param>
        /// <param name="ofsStr"></param>
        /// <returns></returns>
        private short DownloadTofsF(ushort commID, ushort hndl, short pathNo, byte optTrns, List<string> ofsStr)
        {
            // Works read-modify-write: the path's current offset table is read, only values named
            // in the lines are changed, and the whole table is written back with Wrtofsr. Offsets
            // not mentioned keep their CNC values. An empty list returns 1999.
            if (ofsStr.Count < 1)
            {
                return 1999;
            }
            //最後の行はM99?
            if (ofsStr.ElementAt(ofsStr.Count - 1).IndexOf("M99") > -1)
            {//M99行削除
                // The removal changes the caller's list. The last line is dropped if it contains
                // "M99" anywhere.
                ofsStr.RemoveAt(ofsStr.Count - 1);
            }
            short ret;
            OfsInfoF info;
            // GetOfsInfo supplies the count, data type, record length, digit count, inch flag and
            // offset type used by the read, the decode and the write below.
            if ((ret = GetOfsInfo(commID, hndl, pathNo, out info)) != 0)
            {
                return ret;
            }
            // The current path is set before Rdtofsr and Wrtofsr so both act on pathNo's table.
            if ((ret = SG.SetCurrentPath(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "SetCurrentPath");
                return ret;
            }
            IOTO ofsData;
            // The buffer is sized for info.useNum entries before Rdtofsr fills entries 1 to
            // useNum.
            NewMemIOTO(info.useNum, out ofsData);
            if ((ret = SG.Rdtofsr(hndl, 1, info.dataType, info.useNum, info.useNum, info.length, out ofsData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "Rdtofsr");
                return ret;
            }
            foreach (string s in ofsStr)
            {
                OfsData wearOfs;
                //該当プログラム1行の文字列からオフセットデータを作ります
                if ((ret = DecodeWearOfsStr(s, info.digit, info.isInch, out wearOfs)) != 0)
                {
                    return ret;
                }
                //範囲外の工具オフセット番号のデータは設定しません
                if (wearOfs.no < 1 || wearOfs.no > info.useNum)
                {
                    // Offset numbers are 1-based and must lie within 1 to useNum, since entry no
                    // is stored at index no − 1. One bad line aborts before anything is written.
                    DoLog(commID, hndl, (short)1919, MethodBase.GetCurrentMethod().Name);
                    return 1919;
                }
                // For ofsType 0, wear X, Y, Z and R go to data[0] to data[3] of t_ofs_a; otherwise
                // they go to data[4] to data[7] of t_ofs_b. Q sets tip in both.
                if (info.ofsType == 0)
                {
                    //オフセットタイプ1タイプ
                    if ((optTrns & 2) == 0)
                    {//Xと,Xのみ,YとYのみ,ZとZのみ の指定
                        // With optTrns bit 2 set, X, Y and Z are left untouched. With bit 2 clear,
                        // bit 1 zeroes all three whatever the line says; otherwise only the axes
                        // present in the line are set. R and Q are applied whenever present.
                        if ((optTrns & 1) != 0)
                        {//0クリアはX,Y,Zが対象
                            ofsData.t_ofs_a[wearOfs.no - 1].data[0] = 0;
                            ofsData.t_ofs_a[wearOfs.no - 1].data[1] = 0;
                            ofsData.t_ofs_a[wearOfs.no - 1].data[2] = 0;
                        }
                        else
                        {
                            if (wearOfs.x.isExist)
                            {
                                ofsData.t_ofs_a[wearOfs.no - 1].data[0] = wearOfs.x.value;
                            }
                            if (wearOfs.y.isExist)
                            {
                                ofsData.t_ofs_a[wearOfs.no - 1].data[1] = wearOfs.y.value;
                            }
                            if (wearOfs.z.isExist)
                            {
                                ofsData.t_ofs_a[wearOfs.no - 1].data[2] = wearOfs.z.value;
                            }
                        }
                    }
                    if (wearOfs.r.isExist)
                    {
                        ofsData.t_ofs_a[wearOfs.no - 1].data[3] = wearOfs.r.value;
                    }
                    if (wearOfs.q.isExist)
                    {
                        ofsData.t_ofs_a[wearOfs.no - 1].tip = (short)wearOfs.q.value;
                    }
                }
                else
                {
                    //オフセットタイプ2タイプ
                    if ((optTrns & 2) == 0)
                    {//Xと,Xのみ,YとYのみ,ZとZのみ の指定
                        if ((optTrns & 1) != 0)
                        {//0クリアはX,Y,Zが対象
                            ofsData.t_ofs_b[wearOfs.no - 1].data[4] = 0;
                            ofsData.t_ofs_b[wearOfs.no - 1].data[5] = 0;
                            ofsData.t_ofs_b[wearOfs.no - 1].data[6] = 0;
                        }
                        else
                        {
                            if (wearOfs.x.isExist)
                            {
                                ofsData.t_ofs_b[wearOfs.no - 1].data[4] = wearOfs.x.value;
                            }
                            if (wearOfs.y.isExist)
                            {
                                ofsData.t_ofs_b[wearOfs.no - 1].data[5] = wearOfs.y.value;
                            }
                            if (wearOfs.z.isExist)
                            {
                                ofsData.t_ofs_b[wearOfs.no - 1].data[6] = wearOfs.z.value;
                            }
                        }
                    }
                    if (wearOfs.r.isExist)
                    {
                        ofsData.t_ofs_b[wearOfs.no - 1].data[7] = wearOfs.r.value;
                    }
                    if (wearOfs.q.isExist)
                    {
                        ofsData.t_ofs_b[wearOfs.no - 1].tip = (short)wearOfs.q.value;
                    }
                }
            }
            // Nothing reaches the CNC until this single write, so a decode error partway through
            // leaves the table as it was read.
            if ((ret = SG.Wrtofsr(hndl, info.useNum, info.length, ofsData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "Wrtofsr");
                return ret;
            }
            return ret;
        }

        /// <summary>工具摩耗オフセット1行データ(原文)から工具摩耗オフセットを取得します</summary>
        /// <param name="str"></param>
        /// <param name="digit"></param>
        /// <param name="isInch"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private short DecodeWearOfsStr(string str, short digit, bool isInch, out OfsData data)
        {
            // Parses a line such as "G10 P3 X1.25 R0.4", which must start with "G10" and contain P
            // (else 1919). P and Q are read unscaled; X, Y, Z and R are scaled to integers through
            // CnvUnitStr. With digit 3 in metric, X1.25 becomes 1250 and R0.4 becomes 400. Each
            // letter is found by its first occurrence anywhere in the line.
            data = new OfsData();
            str = str.Trim();
            short ret;
            int index, num;

            if (str.Length < "G10".Length)
            {
                DoLog("Err=" + 1919 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1919;
            }
            if (!string.Equals(str.Substring(0, "G10".Length), "G10"))
            {
                DoLog("Err=" + 1919 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1919;
            }
            index = str.IndexOf("P");
            if (index < 0)
            {
                DoLog("Err=" + 1919 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1919;
            }

            // P is read with digit 0, which truncates any fraction: "P3.7" gives 3.
            if ((ret = GetNumber(str, index + 1, out num)) != 0)
            {
                return ret;
            }
            data.no = num;

            // An absent letter leaves isExist false, so DownloadTofsF keeps that axis's current
            // value.
            index = str.IndexOf("X");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, digit, isInch, out num)) != 0)
                {
                    return ret;
                }
                data.x.isExist = true;
                data.x.value = num;
            }
            index = str.IndexOf("Y");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, digit, isInch, out num)) != 0)
                {
                    return ret;
                }
                data.y.isExist = true;
                data.y.value = num;
            }
            index = str.IndexOf("Z");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, digit, isInch, out num)) != 0)
                {
                    return ret;
                }
                data.z.isExist = true;
                data.z.value = num;
            }

            index = str.IndexOf("R");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, digit, isInch, out num)) != 0)
                {
                    return ret;
                }
                data.r.isExist = true;
                data.r.value = num;
            }
            index = str.IndexOf("Q");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, out num)) != 0)
                {
                    return ret;
                }
                data.q.isExist = true;
                data.q.value = num;
            }

            return 0;
        }

        /// <summary>データ部の単位を変換します</summary>
        /// <param name="str"></param>
        /// <param name="digit"></param>
        /// <param name="isInch"></param>
        /// <param name="isNpUnit"></param>
        /// <returns></returns>
        private string CnvUnitStr(string str, short digit, bool isInch, bool isNpUnit = true)
        {
            // Turns a decimal string into an integer string in units of 10^-digit. It pads with
            // digit zeros, cuts digit places after the point and removes the point, so extra
            // places are truncated; inch adds one more place. With digit 3, "1.25" gives "1250",
            // "-0.5" gives "-0500", and with isNpUnit false, "12" gives "12000".
            int index = str.IndexOf('.');
            //小数点無し?
            if (index < 0)
            {
                // With isNpUnit, a string without a point is taken as already in least units and
                // returned unchanged, so "1250" stays "1250". An empty string also comes back
                // empty.
                if (isNpUnit)
                {
                    return str;
                }
                else
                { //小数部追加実行
                    str = str + ".0";
                    index = str.IndexOf('.');
                }
            }

            if (isInch)
            {
                digit++;
            }
            for (int n = 0; n < digit; n++)
            {
                str += "0";
            }

            return (str.Substring(0, index + digit + 1)).Replace(".", "");
        }

        /// <summary>数値文字列かどうかを判定します(小数点と'-'も含む)</summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool IsDigitEx(char c)
        {
            // '.' and '-' are accepted at any position, so "1-2" is taken whole and then fails to
            // parse.
            if (c == '.' || c == '-')
            {
                return true;
            }
            return char.IsDigit(c);
        }

        /// <summary>数値文字列かどうかを判定します(小数点と'-'も含む)</summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool IsDigitEx(string s, int index)
        {
            return IsDigitEx(s[index]);
        }

        /// <summary>文字列から数値のみの文字列を返します</summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private string GetNumStr(string s, int sIndex)
        {
            // Returns the run of digits, '.' and '-' starting at sIndex, stopping at the first
            // other character: "X1.5Y2" from index 1 gives "1.5". An sIndex equal to the length
            // yields an empty string.
            for (int n = sIndex; n < s.Length; n++)
            {
                if (!IsDigitEx(s, n))
                {
                    return s.Substring(sIndex, n - sIndex);
                }
            }
            return s.Substring(sIndex);
        }

        /// <summary>数値を返します</summary>
        /// <param name="s"></param>
        /// <param name="index"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        private short GetNumber(string s, int index, out int number)
        {
            // With digit 0 and metric, whole numbers pass unchanged and any fraction is truncated.
            return GetNumber(s, index, 0, false, out number);
        }

        /// <summary>数値を返します</summary>
        /// <param name="s"></param>
        /// <param name="index"></param>
        /// <param name="digit"></param>
        /// <param name="isInch"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        private short GetNumber(string s, int index, short digit, bool isInch, out int number)
        {
            number = 0;

            // An index at or past the end means the letter was the last character with no number
            // after it. That case, and an empty or unparsable result, give 1999.
            if (index < 0)
            {
                return 1999;
            }
            if (index >= s.Length)
            {
                return 1999;
            }
            string s2 = GetNumStr(s, index);

            string s3 = CnvUnitStr(s2, digit, isInch, true);
            if (s3.Length < 1)
            {
                return 1999;
            }

            int n;
            // int.TryParse also rejects a lone "-" or a value beyond int range, giving 1999.
            if (!int.TryParse(s3, out n))
            {
                return 1999;
            }
            number = n;
            return 0;
        }

        /// <summary>浮動小数点数を返します</summary>
        /// <param name="s"></param>
        /// <param name="index"></param>
        /// <param name="digit"></param>
        /// <param name="isInch"></param>
        /// <param name="number"></param>
        /// <param name="isNpUnit">小数点無しの場合,小数点位置を桁数で決めます</param>
        /// <returns></returns>
        private short GetNumber(string s, int index, short digit, bool isInch, out double number, bool isNpUnit = true)
        {
            // Inch adds one decimal place before any other handling.
            if (isInch)
            {
                digit++;
            }

            number = 0;

            if (index < 0)
            {
                return 1999;
            }
            if (index >= s.Length)
            {
                return 1999;
            }
            double d;
            string s3 = GetNumStr(s, index);
            if (s3.Length < 1)
            {
                return 1999;
            }

            //小数点以下桁がnumDigit以上なら切り捨てます
            int idx = s3.IndexOf('.');
            // With a point, places beyond digit are truncated: "1.23456" with digit 3 becomes
            // "1.234".
            if (idx > -1)
            {
                if (s3.Length > idx + digit + 1)
                {
                    s3 = s3.Substring(0, idx + digit + 1);
                }
            }//小数点無しなら0詰めします
            else if (isNpUnit)
            {
                // Without a point and with isNpUnit, the point is inserted digit places from the
                // right. With digit 3, "1250" becomes "1.250" and "25" is zero-filled to "0.025";
                // with digit 0, "1250" becomes "1250.".
                if (s3.Length > digit)
                {
                    s3 = s3.Substring(0, s3.Length - digit) + "." + s3.Substring(s3.Length - digit);
                }
                else
                {//長さ不足
                    string s4 = "0.";
                    for (int n = 0; n < digit - s3.Length; n++)
                    {
                        s4 = s4 + "0";
                    }
                    s3 = s4 + s3;
                }
            }

            if (!double.TryParse(s3, out d))
            {
                return 1999;
            }
            number = d;
            return 0;
        }

        /// <summary>工具形状オフセット1行データ(原文)から工具形状オフセットを取得します</summary>
        /// <param name="str"></param>
        /// <param name="digit"></param>
        /// <param name="isInch"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private short DecodeGeomOfsStr(string str, short digit, bool isInch, out GOfsData data)
        {
            // Parses a geometry offset line that must start with "G265" and carry a T number from
            // 100 to 9999 (else 1920). X, Y, Z and A are read as doubles through the point-aware
            // GetNumber, and Q as an unscaled integer.
            data = new GOfsData();
            str = str.Trim();
            short ret;
            int index, num;
            double dNum;

            if (str.Length < "G265".Length)
            {
                DoLog("Err=" + 1920 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1920;
            }
            if (!string.Equals(str.Substring(0, "G265".Length), "G265"))
            {
                DoLog("Err=" + 1920 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1920;
            }

            index = str.IndexOf("T");
            if (index < 0)
            {
                DoLog("Err=" + 1920 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1920;
            }

            //工具番号－刃先番号
            if ((ret = GetNumber(str, index + 1, out num)) != 0)
            {
                return ret;
            }
            // Rejecting values below 100 guarantees at least three digits for the Substring calls
            // below.
            if (num < 100 || num > 9999)
            {
                DoLog("Err=" + 1920 + " func=" + MethodBase.GetCurrentMethod().Name);
                return 1920;
            }
            data.no = num;
            // T splits into tool number and tip identifier by digit position: T102 gives tNo 1 and
            // tId1 2, and T1203 gives tNo 12 and tId1 3. The digit between them is not read, and
            // no keeps the full number.
            if (num < 1000)
            {
                int num2;
                if (!int.TryParse(num.ToString().Substring(0, 1), out num2))
                {
                    DoLog("Err=" + 1920 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1920;
                }
                data.tNo = num2;

                if (!int.TryParse(num.ToString().Substring(2, 1), out num2))
                {
                    DoLog("Err=" + 1920 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1920;
                }
                data.tId1 = num2;
            }
            else
            {
                int num2;
                if (!int.TryParse(num.ToString().Substring(0, 2), out num2))
                {
                    DoLog("Err=" + 1920 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1920;
                }
                data.tNo = num2;

                if (!int.TryParse(num.ToString().Substring(3, 1), out num2))
                {
                    DoLog("Err=" + 1920 + " func=" + MethodBase.GetCurrentMethod().Name);
                    return 1920;
                }
                data.tId1 = num2;
            }

            index = str.IndexOf("X");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, digit, isInch, out dNum)) != 0)
                {
                    return ret;
                }
                data.x.isExist = true;
                data.x.value = dNum;
            }
            index = str.IndexOf("Y");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, digit, isInch, out dNum)) != 0)
                {
                    return ret;
                }
                data.y.isExist = true;
                data.y.value = dNum;
            }
            index = str.IndexOf("Z");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, digit, isInch, out dNum)) != 0)
                {
                    return ret;
                }
                data.z.isExist = true;
                data.z.value = dNum;
            }

            index = str.IndexOf("A");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, digit, isInch, out dNum)) != 0)
                {
                    return ret;
                }
                data.a.isExist = true;
                data.a.value = dNum;
            }
            // Q uses the integer GetNumber with digit 0, so any fraction is truncated.
            index = str.IndexOf("Q");
            if (index > -1)
            {
                if ((ret = GetNumber(str, index + 1, out num)) != 0)
                {
                    return ret;
                }
                data.q.isExist = true;
                data.q.value = num;
            }

            return 0;
        }

        #endregion
    }
}
