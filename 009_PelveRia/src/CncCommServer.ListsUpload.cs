/*
 * Reads program lists and main-program names from a CNC through the SG handle API, and uploads
 * single programs into local files. Each public operation takes the same route. The explicit
 * interface member, or a Task wrapper around it, calls a registered-ID overload, which resolves
 * ip, port and ncType through GetCommParam. An ip overload then connects, runs the handle-level
 * worker, logs and disconnects in a finally block. Results are short codes, 0 meaning success, and
 * ncType 1 and 3 take the branch built on the "F" helpers. Each caller passes a progress range
 * (progS..progE) that nested steps divide between them and report through SetProgress, and
 * GetCancel is polled to abort with 1998.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Security;
using System.Resources;

using StarGate;
using MibeVio;
using System.Threading.Tasks;

namespace PelveRia
{
    public partial class CncCommServer : ICncComm
    {
        /// <summary>
        /// Builds one program list per path, with prgList[0] for path 1 and so on. ncType 1 and 3
        /// are read path by path with GetPrgListF, while any other type is handed whole to
        /// GetPrgListM. Returns 1907 if the number of lists does not match pathNum.
        /// </summary>
        private short GetPrgList(ushort commID, ushort hndl, short ncType, short pathNum, out List<List<MibeVio.PrgInfo>> prgList,
            short progS = 0, short progE = 0)
        {
            prgList = new List<List<PrgInfo>>();
            short rtn;

            if (ncType == 1 || ncType == 3)
            {
                // The group check and the O-number digit count are taken with path 1 selected, and
                // that single oDigit is then passed for every path.
                if ((rtn = SG.SetCurrentPath(hndl, 1)) != 0)
                {
                    DoLogSG(commID, hndl, rtn, "SetCurrentPath");
                    return rtn;
                }

                bool isFs18Grp;
                if ((rtn = IsFs18Grp(commID, hndl, out isFs18Grp)) != 0)
                {
                    return rtn;
                }
                short oDigit;
                if ((rtn = GetONumDigitF(commID, hndl, isFs18Grp, out oDigit)) != 0)
                {
                    return rtn;
                }

                // The progress range is split evenly across paths. For example, progS=1, progE=95
                // and pathNum=2 give perStep=47, so path 1 reports over 1..48 and path 2 over
                // 48..95, each bound truncated to short.
                double perStep = ((double)progE - (double)progS) / (double)pathNum;

                double temp = (double)progS;
                double temp2 = temp + perStep;
                for (int i = 0; i < pathNum; i++)
                {
                    List<PrgInfo> prgListWk;
                    if ((rtn = GetPrgListF(commID, hndl, isFs18Grp, (short)(i + 1), oDigit, out prgListWk,
                        (short)temp, (short)temp2)) != 0)
                    {
                        return rtn;
                    }
                    prgList.Add(prgListWk);

                    temp = temp2;
                    temp2 = temp2 + perStep;
                }

                // Sets progE exactly, since truncating the per-path bounds can leave the bar short
                // of the end.
                SetProgress(commID, progE);
            }
            else
            {
                // The whole progress range is handed to GetPrgListM together with pathNum, and it
                // fills prgList itself.
                if ((rtn = GetPrgListM(commID, hndl, out prgList, progS, progE, pathNum)) != 0)
                {
                    return rtn;
                }
            }

            if (prgList.Count != pathNum)
            {
                DoLog(commID, hndl, 1907, MethodBase.GetCurrentMethod().Name);
                return 1907;
            }

            return 0;
        }

        /// <summary>
        /// The explicit interface members below only forward their arguments to private overloads.
        /// The async ones await helpers that return a result object in place of out parameters.
        /// </summary>
        short ICncComm.CncGetPAList(ushort commID, int regiID, out short pathNum, out List<MibeVio.MltPrgInfo> paList,
            out List<List<MibeVio.PrgInfo>> pList)
        {
            return GetPrgListPA(commID, regiID, out pathNum, out paList, out pList);
        }
        short ICncComm.CncGetPAList(ushort commID, string ip, ushort port, short ncType,
            out short pathNum, out List<MibeVio.MltPrgInfo> paList,
            out List<List<MibeVio.PrgInfo>> pList)
        {
            return GetPrgListPA(commID, ip, port, ncType, out pathNum, out paList, out pList);
        }
        async Task<PrgListPAResult> ICncComm.CncGetPAListAsync(ushort commID, int regiID)
        {
            return await GetPrgListPAAsync(commID, regiID);
        }
        async Task<PrgListPAResult> ICncComm.CncGetPAListAsync(ushort commID, string ip, ushort port, short ncType)
        {
            return await GetPrgListPAAsync(commID, ip, port, ncType);
        }
        /// <summary>
        /// Resolves the connection settings for a registered ID and then continues exactly like the
        /// ip/port overload. The out values stay at 0 and empty lists if that lookup fails.
        /// </summary>
        private short GetPrgListPA(ushort commID, int regiID, out short pathNum, out List<MibeVio.MltPrgInfo> paList,
            out List<List<MibeVio.PrgInfo>> pList)
        {
            pathNum = 0;
            paList = new List<MltPrgInfo>();
            pList = new List<List<MibeVio.PrgInfo>>();

            short rtn;
            string ip;
            ushort port;
            short ncType;
            if ((rtn = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return rtn;
            }

            return GetPrgListPA(commID, ip, port, ncType, out pathNum, out paList, out pList);
        }
        private short GetPrgListPA(ushort commID, string ip, ushort port, short ncType,
            out short pathNum, out List<MibeVio.MltPrgInfo> paList,
            out List<List<MibeVio.PrgInfo>> pList)
        {

            short rtn;
            ushort hndl = 0;

            pathNum = 0;
            paList = new List<MltPrgInfo>();
            pList = new List<List<MibeVio.PrgInfo>>();
            try
            {
                // pathNum comes from Connect, so the number of lists built below always follows
                // what the controller reports for this connection.
                if ((rtn = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != 0)
                {
                    return rtn;
                }

                // The full 1..100 progress range is given to the worker, and the result is logged
                // whether it succeeded or not.
                rtn = GetPrgListPA(commID, hndl, ncType, pathNum, out paList, out pList, 1, 100);
                DoLog(commID, hndl, rtn, MethodBase.GetCurrentMethod().Name);
                return rtn;          
            }
            finally
            {
                // Runs on every exit path, including failures. hndl starts at 0, so Disconnect
                // receives 0 when Connect did not produce a handle.
                Disconnect(commID, ref hndl);
            }
        }
        /// <summary>
        /// Splits the per-path lists into programs present on every path (paList) and programs that
        /// are not. Matching uses List.IndexOf, so it follows PrgInfo's equality.
        /// </summary>
        private short GetPrgListPA(ushort commID, ushort hndl, short ncType, short pathNum, 
            out List<MibeVio.MltPrgInfo> paList,
            out List<List<MibeVio.PrgInfo>> pList,
            short progS = 0, short progE = 0)
        {
            paList = new List<MltPrgInfo>();

            short rtn;
            bool bFound;
            int idx;
            List<PrgInfo> removeList = new List<PrgInfo>();

            if ((rtn = GetPrgList(commID, hndl, ncType, pathNum, out pList, progS, progE)) != 0)
            {
                return rtn;
            }
            // With fewer than two paths nothing can be shared, so paList stays empty and pList is
            // returned exactly as read.
            if (pathNum < 2)
            {
                return 0;
            }

            // A program from path 1 counts as common only if every other path has an equal entry.
            // The first missing path stops the check.
            foreach (PrgInfo prgInfo1 in pList[0])
            {
                bFound = true;
                for (int chk = 1; chk < pathNum; chk++)
                {
                    if ((idx = pList[chk].IndexOf(prgInfo1)) < 0)
                    {
                        bFound = false;
                        break;
                    }
                }
                if (bFound)
                {
                    var prg = new MltPrgInfo();
                    prg.name = prgInfo1.name;
                    prg.prg.Add(prgInfo1);
                    // Entries are added in path order, so prg.prg[i] belongs to path i+1.
                    // GetPrgListMcn depends on this when it reads paInfo.prg[i].
                    for (int i = 1; i < pathNum; i++)
                    {
                        if ((idx = pList[i].IndexOf(prgInfo1)) < 0)
                        {
                            return 1999;
                        }
                        prg.prg.Add(pList[i][idx]);
                    }

                    paList.Add(prg);
                    removeList.Add(prgInfo1);
                }
            }

            // Common programs are removed only after the loop over pList[0] ends, because removing
            // from a List while a foreach runs over it throws InvalidOperationException.
            // Afterwards pList holds only the programs that are not shared by all paths.
            foreach (PrgInfo delPrg in removeList)
            {
                for (int i = 0; i < pathNum; i++)
                {
                    pList[i].Remove(delPrg);
                }
            }

            return 0;
        }

        short ICncComm.CncGetPrgListMcn(ushort commID, int regiID, out McnPrgInfo prgInf)
        {
            return GetPrgListMcn(commID, regiID, out prgInf);
        }
        short ICncComm.CncGetPrgListMcn(ushort commID, string ip, ushort port, short ncType, out McnPrgInfo prgInf)
        {
            return GetPrgListMcn(commID, ip, port, ncType, out prgInf);
        }
        async Task<McnPrgInfoResult> ICncComm.CncGetPrgListMcnAsync(ushort commID, int regiID)
        {
            return await GetPrgListMcn_TaskAsync(commID, regiID);
        }
        async Task<McnPrgInfoResult> ICncComm.CncGetPrgListMcnAsync(ushort commID, string ip, ushort port, short ncType)
        {
            return await GetPrgListMcn_IP_TaskAsync(commID, ip, port, ncType);
        }
        private short GetPrgListMcn(ushort commID, int regiID, out McnPrgInfo prgInf)
        {
            prgInf = new McnPrgInfo();

            short rtn;
            string ip;
            ushort port;
            short ncType;
            if ((rtn = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return rtn;
            }

            return GetPrgListMcn(commID, ip, port, ncType, out prgInf);
        }
        private short GetPrgListMcn(ushort commID, string ip, ushort port, short ncType, out McnPrgInfo prgInf)
        {           
            short rtn;
            ushort hndl = 0;
            short pathNum;

            prgInf = new McnPrgInfo();
            try
            {
                if ((rtn = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != 0)
                {
                    return rtn;
                }
                rtn = GetPrgListMcn(commID, hndl, ncType, pathNum, out prgInf, 1, 100);
                DoLog(commID, hndl, rtn, MethodBase.GetCurrentMethod().Name);
                return rtn;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }
        /// <summary>
        /// Combines the shared and unshared program lists with the main program of each path. The
        /// first 95% of the progress range goes to listing, and the rest goes to reading the main
        /// names. With 1..100 that gives 1..95 and 95..100.
        /// </summary>
        private short GetPrgListMcn(ushort commID, ushort hndl, short ncType, short pathNum, out McnPrgInfo prgInf,
            short progS = 0, short progE = 0)
        {
            prgInf = new McnPrgInfo();

            short rtn;
            List<MltPrgInfo> paList;
            List<List<PrgInfo>> pList;

            if ((rtn = GetPrgListPA(commID, hndl, ncType, pathNum, out paList, out pList
                , progS, (short)(progE * 0.95))) != 0)
            {
                return rtn;
            }
            prgInf.paList = paList;
            prgInf.pList = pList;

            List<string> mainPrgAll;
            if ((rtn = GetMainPrgName(commID, hndl, ncType, pathNum, out mainPrgAll,
                (short)(progE * 0.95), progE)) != 0)
            {
                return rtn;
            }
            // Compares every path's main name with path 1's, ignoring case, and stops at the first
            // difference.
            bool isAllSame = true;
            for (int i = 1; i < pathNum; i++)
            {
                if (!string.Equals(mainPrgAll[0], mainPrgAll[i], StringComparison.OrdinalIgnoreCase))
                {
                    isAllSame = false;
                    break;
                }
            }
            // A single path is never treated as "all same", so it always takes the per-path search
            // below, where only pList[0] can match because paList is empty.
            if (pathNum == 1)
            {
                isAllSame = false;
            }
            // If every path has an empty main name, the method returns success with paList and
            // pList filled but mainPrg left as constructed.
            if (isAllSame && mainPrgAll[0].Length < 1)
            {
                return 0;
            }

            if (isAllSame)
            {
                prgInf.mainPrg.name = mainPrgAll[0];
            }
            else
            {
                prgInf.mainPrg.name = "";
            }

            // A main name of MDI.PRG is returned as a name only, and no program entry is looked up
            // for it.
            if (string.Equals(prgInf.mainPrg.name, "MDI.PRG", StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }

            bool prgFound;
            if (isAllSame)
            {
                prgFound = false;
                // When all paths share one main program, its whole per-path list from paList is
                // assigned by reference, not copied.
                foreach (MltPrgInfo paInfo in paList)
                {
                    if (string.Equals(prgInf.mainPrg.name, paInfo.name, StringComparison.OrdinalIgnoreCase))
                    {
                        prgInf.mainPrg.prg = paInfo.prg;
                        prgFound = true;
                        break;
                    }
                }
                if (!prgFound)
                {
                    DoLog(commID, hndl, 1908, MethodBase.GetCurrentMethod().Name);
                    return 1908;
                }
            }
            else
            {
                // When main names differ between paths, each path i is resolved on its own: first
                // in the shared list, taking entry i, then among that path's unshared programs.
                // Any path whose name matches neither list gives 1908.
                for (int i = 0; i < pathNum; i++)
                {
                    prgFound = false;
                    foreach (MltPrgInfo paInfo in paList)
                    {
                        if (string.Equals(mainPrgAll[i], paInfo.name, StringComparison.OrdinalIgnoreCase))
                        {
                            prgInf.mainPrg.prg.Add(paInfo.prg[i]);
                            prgFound = true;
                            break;
                        }
                    }
                    if (!prgFound)
                    {
                        foreach (PrgInfo prg1 in pList[i])
                        {
                            if (string.Equals(mainPrgAll[i], prg1.name, StringComparison.OrdinalIgnoreCase))
                            {
                                prgInf.mainPrg.prg.Add(prg1);
                                prgFound = true;
                                break;
                            }
                        }
                        if (!prgFound)
                        {
                            DoLog(commID, hndl, 1908, MethodBase.GetCurrentMethod().Name);
                            return 1908;
                        }
                    }
                }
            }

            return 0;
        }

        short ICncComm.CncGetMainPrgAll(ushort commID, int regiID, out short pathNum, out List<string> mainPrg)
        {
            return GetMainPrgName(commID, regiID, out pathNum, out mainPrg);
        }
        short ICncComm.CncGetMainPrgAll(ushort commID, string ip, ushort port, short ncType,
            out short pathNum, out List<string> mainPrg)
        {
            return GetMainPrgName(commID, ip, port, ncType, out pathNum, out mainPrg);
        }
        async Task<MainPrgAllResult> ICncComm.CncGetMainPrgAllAsync(ushort commID, int regiID)
        {
            return await GetMainPrgName_TaskAsync(commID, regiID);
        }
        async Task<MainPrgAllResult> ICncComm.CncGetMainPrgAllAsync(ushort commID, string ip, ushort port, short ncType)
        {
            return await GetMainPrgName_IP_TaskAsync(commID, ip, port, ncType);
        }
        private short GetMainPrgName(ushort commID, int regiID, out short pathNum, out List<string> mainPrg)
        {
            pathNum = 0;
            mainPrg = new List<string>();

            short rtn;
            string ip;
            ushort port;
            short ncType;
            if ((rtn = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return rtn;
            }

            return GetMainPrgName(commID, ip, port, ncType, out pathNum, out mainPrg);
        }
        private short GetMainPrgName(ushort commID, string ip, ushort port, short ncType,
            out short pathNum, out List<string> mainPrg)
        {
            short rtn;
            ushort hndl = 0;

            pathNum = 0;
            mainPrg = new List<string>();
            try
            {
                if ((rtn = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != 0)
                {
                    return rtn;
                }

                rtn = GetMainPrgName(commID, hndl, ncType, pathNum, out mainPrg, 1, 100);

                DoLog(commID, hndl, rtn, MethodBase.GetCurrentMethod().Name, "pathNo=all");
                return rtn;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }
        /// <summary>
        /// Reads the selected main program name of each path, from path 1 to pathNum, into mainPrg
        /// in path order.
        /// </summary>
        private short GetMainPrgName(ushort commID, ushort hndl, short ncType, short pathNum, out List<string> mainPrg,
            short progS = 0, short progE = 0)
        {
            short rtn;
            short oDigit = 0;
            string prgName;
            bool isFs18Grp = false;

            mainPrg = new List<string>();

            SetProgress(commID, progS);
            // For ncType 1 and 3, path 1 is selected once to learn the group flag and the digit
            // count. The per-path reads below pass the path number directly and reuse that path-1
            // oDigit.
            if (ncType == 1 || ncType == 3)
            {
                if ((rtn = SG.SetCurrentPath(hndl, 1)) != 0)
                {
                    DoLogSG(commID, hndl, rtn, "SetCurrentPath");
                    return rtn;
                }

                if ((rtn = IsFs18Grp(commID, hndl, out isFs18Grp)) != 0)
                {
                    return rtn;
                }
                if ((rtn = GetONumDigitF(commID, hndl, isFs18Grp, out oDigit)) != 0)
                {
                    return rtn;
                }
            }

            // Progress advances by an equal share after each path. For example, 95..100 over 2
            // paths reports 97 (97.5 truncated) and then 100.
            double perStep = progS;
            double perPath = ((double)progE - (double)progS) / pathNum;
            for (short i = 1; i <= pathNum; i++)
            {
                if (ncType == 1 || ncType == 3)
                {
                    if ((rtn = GetMainPrgNameF(commID, hndl, isFs18Grp, i, oDigit, out prgName)) != 0)
                    {
                        return rtn;
                    }
                }
                else
                {
                    // Other NC types take the name exactly as ReadProgramName returns it, with no
                    // O-number padding.
                    if ((rtn = SG.ReadProgramName(hndl, i, out prgName)) != 0)
                    {
                        DoLogSG(commID, hndl, rtn, "ReadProgramName");
                        return rtn;
                    }
                }
                mainPrg.Add(prgName);

                // A cancel is checked only after each path has been read, so a path read that has
                // already started still completes.
                if (GetCancel(commID))
                {
                    return 1998;
                }

                perStep = perStep + perPath;
                SetProgress(commID, (short)perStep);
            }
            if (mainPrg.Count != pathNum)
            {
                DoLog(commID, hndl, 1907, MethodBase.GetCurrentMethod().Name);
                return 1907;
            }
            SetProgress(commID, progE);
            return 0;
        }
        /// <summary>
        /// Selects pathNo first and reads the digit count for that path, unlike GetMainPrgName,
        /// which reuses path 1's count for all paths.
        /// </summary>
        private short GetMainPrgNameF(ushort commID, ushort hndl, bool isFs18Grp, short pathNo, out string mainPrg)
        {
            mainPrg = "";

            short rtn;
            if ((rtn = SG.SetCurrentPath(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, rtn, "SetCurrentPath");
                return rtn;
            }

            short oDigit;
            if ((rtn = GetONumDigitF(commID, hndl, isFs18Grp, out oDigit)) != 0)
            {
                return rtn;
            }

            return GetMainPrgNameF(commID, hndl, isFs18Grp, pathNo, oDigit, out mainPrg);
        }
        /// <summary>
        /// Returns the main program name of pathNo in O-number form. The group flag decides whether
        /// the name is built from a number or read as text.
        /// </summary>
        private short GetMainPrgNameF(ushort commID, ushort hndl, bool isFs18Grp, short pathNo, short oDigit, out string mainPrg)
        {
            short rtn;
            int prgNo = 0;
            mainPrg = "";

            if (isFs18Grp)
            {
                if ((rtn = SG.ReadProgramNumber(hndl, pathNo, ref prgNo)) != 0)
                {
                    DoLogSG(commID, hndl, rtn, "ReadProgramNumber");
                    return rtn;
                }
                // The number is zero-padded to oDigit digits, so prgNo=12 with oDigit=4 gives
                // "O0012". PadLeft never truncates, so longer numbers keep all their digits.
                mainPrg = "O" + prgNo.ToString().PadLeft(oDigit, '0');
            }
            else
            {
                if ((rtn = SG.ReadProgramName(hndl, pathNo, out mainPrg)) != 0)
                {
                    DoLogSG(commID, hndl, rtn, "ReadProgramName");
                    return rtn;
                }
                if (IsPrgnameTypeONum(mainPrg))
                {
                    // Keeps the first character and pads the rest. For example, "O12" with
                    // oDigit=4 becomes "O0012".
                    mainPrg = mainPrg.Substring(0, 1) + mainPrg.Substring(1).PadLeft(oDigit, '0');
                }
            }
            return 0;
        }

        short ICncComm.CncUploadPrg(ushort commID, int regiID, short pathNo, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return UploadPrg(commID, regiID, pathNo, prgName, folderPath, overWrite, prgSize);
        }
        short ICncComm.CncUploadPrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return UploadPrg(commID, ip, port, ncType, pathNo, prgName, folderPath, overWrite, prgSize);
        }
        /// <summary>
        /// Task.Run moves the blocking connect/upload/disconnect sequence onto a thread-pool
        /// thread.
        /// </summary>
        async Task<short> ICncComm.CncUploadPrgAsync(ushort commID, int regiID, short pathNo, string prgName, string folderPath, bool overWrite, long prgSize)
        {         
            return await Task.Run(() => UploadPrg(commID, regiID, pathNo, prgName, folderPath, overWrite, prgSize));
        }
        async Task<short> ICncComm.CncUploadPrgAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return await Task.Run(() => UploadPrg(commID, ip, port, ncType, pathNo, prgName, folderPath, overWrite, prgSize));
        }

        private short UploadPrg(ushort commID, int regiID, short pathNo, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            short rtn;
            string ip;
            ushort port;
            short ncType;
            if ((rtn = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return rtn;
            }

            return UploadPrg(commID, ip, port, ncType, pathNo, prgName, folderPath, overWrite, prgSize);
        }
        private short UploadPrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, string folderPath, bool overWrite, 
            long prgSize = 0)
        {
            short rtn;
            ushort hndl = 0;
            short pathNum;

            try
            {
                if ((rtn = Connect(commID, ip, port, timeout, ncType, out hndl, out pathNum)) != 0)
                {
                    return rtn;
                }

                rtn = UploadPrg(commID, hndl, ncType, pathNum, pathNo, prgName, folderPath, overWrite
                    , prgSize, 1, 100);

                DoLog(commID, hndl, rtn, MethodBase.GetCurrentMethod().Name, 
                    "pathNo=" + pathNo.ToString()
                    + " prgName=" + prgName
                    + " overWrite=" + overWrite.ToString()
                    + " prgSize=" + prgSize.ToString()
                    + " folderPath=" + folderPath);
                return rtn;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }
        /// <summary>
        /// Uploads one program from pathNo into folderPath\prgName plus a path suffix. The text
        /// goes through UploadPrgStr and then WriteData, which use 95% and 5% of the progress
        /// range.
        /// </summary>
        private short UploadPrg(ushort commID, ushort hndl, short ncType, short pathNum, short pathNo, string prgName, string folderPath, bool overWrite,
            long prgSize = 0,
            short progS = 0, short progE = 0)
        {
            short rtn;

            // Rejects a name that is null, contains characters not allowed in file names, or
            // consists only of spaces and dots, with 1909, before anything is read from the
            // controller.
            if (prgName == null
                || prgName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || prgName.TrimEnd(' ', '.').Length == 0)
            {
                DoLog(commID, hndl, 1909, MethodBase.GetCurrentMethod().Name);
                return 1909;
            }

            string path = folderPath + "\\" + prgName;
            if (ncType == 1 || ncType == 3)
            {
                string pathStr = "";
                // For ncType 1 and 3 the file gets a path suffix. More than two paths give ".P"
                // plus the number. Otherwise path 1 gives ".M" and path 2 ".S", so "O0012" from
                // path 2 of a two-path machine is saved as folder\O0012.S, and any other pathNo
                // gives 1906.
                if (pathNum > 2)
                {
                    pathStr = "P" + pathNo.ToString();
                }
                else
                {
                    switch (pathNo)
                    {
                        case 1: //main
                            pathStr = "M";
                            break;
                        case 2: //sub
                            pathStr = "S";
                            break;
                        default:
                            DoLog(commID, hndl, 1906, MethodBase.GetCurrentMethod().Name);
                            return 1906;
                    }
                }
                path = path + "." + pathStr;
            }

            // Without overWrite, an existing file stops the upload with 1911 before any data is
            // transferred.
            if (!overWrite)
            {
                if (File.Exists(path))
                {
                    DoLog(commID, hndl, 1911, MethodBase.GetCurrentMethod().Name);
                    return 1911;
                }
            }

            List<string> prgStr;
            // isPA is false here, so the program text is read without the per-path header
            // rewriting.
            if ((rtn = UploadPrgStr(commID, hndl, ncType, pathNo, prgName, out prgStr, false, prgSize,
                progS, (short)(progE * 0.95))) != 0)
            {
                return rtn;
            }
            SetProgress(commID, (short)(progE * 0.95));

            // The file is written only after the whole program has been read, so a failed or
            // cancelled read leaves no new file.
            if ((rtn = WriteData(prgStr, path, ncType)) != 0)
            {
                return rtn;
            }
            SetProgress(commID, progE);

            return rtn;
        }
        /// <summary>
        /// Reads one program's text into prgStr as lines, by program number on group machines and
        /// by memory path on the others. With isPA set, "%" marks are removed and the header name
        /// gets a ".P&lt;path&gt;" suffix.
        /// </summary>
        private short UploadPrgStrF(ushort commID, ushort hndl, bool isFs18Grp, short pathNo, string prgName, out List<string> prgStr, bool isPA = false, 
            long prgSize = 0,
            short progS = 0, short progE = 0)
        {
            short rtn;

            string folderPath = "";
            int prgNo = 0;

            SetProgress(commID, progS);

            prgStr = new List<string>();
            // The name is trimmed before use, and a name that is empty after trimming is rejected
            // with 1909.
            prgName = prgName.Trim();
            if (prgName.Length < 1)
            {
                DoLog(commID, hndl, 1909, MethodBase.GetCurrentMethod().Name);
                return 1909;
            }

            if (isFs18Grp)
            {
                if ((rtn = SG.SetCurrentPath(hndl, pathNo)) != 0)
                {
                    DoLogSG(commID, hndl, rtn, "SetCurrentPath");
                    return rtn;
                }
                // On group machines the program is selected by number, parsed from everything
                // after the first character. For example, "O0012" gives 12, and a name like "O" or
                // "OABC" gives 1909.
                if (!int.TryParse(prgName.Substring(1), out prgNo))
                {
                    DoLog(commID, hndl, 1909, MethodBase.GetCurrentMethod().Name);
                    return 1909;
                }

            }
            else
            {
                // Other machines address the program by file path in controller memory. Only paths
                // 1 to 3 have a folder, and any other pathNo gives 1906.
                switch (pathNo)
                {
                    case 1:
                        folderPath = "//CNC_MEM/USER/PATH1/";
                        break;
                    case 2:
                        folderPath = "//CNC_MEM/USER/PATH2/";
                        break;
                    case 3:
                        folderPath = "//CNC_MEM/USER/PATH3/";
                        break;
                    default:
                        DoLog(commID, hndl, 1906, MethodBase.GetCurrentMethod().Name);
                        return 1906;
                }
            }

            // Only code 114 is retried, after sleeping busyInterval. The loop allows cntBusyErr+1
            // attempts, so cntBusyErr=3 gives at most 4 starts. Any other error, or a cancel found
            // before an attempt, ends the loop at once.
            int retry = 0;
            do
            {
                if (GetCancel(commID))
                {
                    rtn = 1998;
                    break;
                }

                if (isFs18Grp)
                {
                    rtn = SG.Upstart3(hndl, 0, prgNo, prgNo);
                }
                else 
                {
                    rtn = SG.Upstart4(hndl, 0, folderPath + prgName);
                }

                if (rtn == 0) 
                {
                    break;
                }

                if (rtn == 114)
                {
                    Thread.Sleep(busyInterval);
                }

                retry++;
            } while (retry <= cntBusyErr && rtn == 114);

            if (rtn != 0)
            {
                if (isFs18Grp)
                {
                    DoLogSG(commID, hndl, rtn, "Upstart3");
                }
                else
                {
                    DoLogSG(commID, hndl, rtn, "Upstart4");
                }

                // For 119 the detailed error is fetched, and a detail number of 1 is reported as
                // 1901.
                if (rtn == 119)
                {
                    OERR oerr = new OERR();
                    if ((rtn = SG.Getdtailerr(hndl, out oerr)) != 0)
                    {
                        return rtn;
                    }

                    if (oerr.err_no == 1)
                    {
                        DoLog(commID, hndl, 1901, MethodBase.GetCurrentMethod().Name);
                        return 1901;
                    }
                }
                return rtn;
            }

            // Data is requested in blocks of 1280. n goes in as the request size, and the value it
            // holds after the call is added to cntUpload to track progress.
            int total = progE - progS;
            long cntUpload = 0;
            int byteUpload = 1280;
            bool last = false;
            String strALL = "";
            string strn = null;
            // Reading continues while the call returns 0 or 124. A 124 appends nothing and simply
            // asks again, and the loop ends on the block whose text ends with "%", on another
            // error, or on cancel.
            do
            {
                int n = byteUpload;
                if (isFs18Grp)
                {
                    rtn = SG.Upload3(hndl, ref n, ref strn);
                }
                else
                {
                    rtn = SG.Upload4(hndl, ref n, ref strn);
                }

                if (rtn == 0)
                {
                    // The end is detected before the PA rewriting below removes the "%"
                    // characters.
                    if (strn.EndsWith("%"))
                    {
                        last = true;
                    }
                    // For PA output, a block that starts with "%" loses everything up to and
                    // including its first newline. If the block has no newline, IndexOf returns -1
                    // and the whole block is kept.
                    if (isPA)
                    {
                        int idx;
                        //change %
                        if (strn.Length >= "%".Length && string.Equals(
                                strn.Substring(0, "%".Length), "%"))
                        {
                            idx = strn.IndexOf('\n');
                            strn = strn.Substring(idx + 1);
                            if (strn.Length > 0 && string.Equals (strn.Substring(0, 1), "<"))
                            {
                                // The text after that line already starts with "<", so only the
                                // name gets the suffix. For example, "<O0012>" on path 2 becomes
                                // "<O0012.P2>". Every occurrence of prgName in the block is
                                // replaced, not just the header.
                                strn = strn.Replace(prgName, prgName + ".P" + pathNo.ToString());
                            }
                            else
                            {
                                // Without a leading "<", each occurrence of the name is wrapped
                                // instead. For example, O0012 on path 2 becomes "<O0012.P2>".
                                strn = strn.Replace(prgName, "<" + prgName + ".P" + pathNo.ToString() + ">");
                            }

                        }
                        // Every "%" in a PA block is removed, not only the one that ends the
                        // program.
                        strn = strn.Replace("%", "");
                    }
                    strALL = strALL + strn;

                    if (last)
                    {
                        break;
                    }

                    // Progress is the share of prgSize received so far. With progS=1, progE=95,
                    // prgSize=10000 and 2560 bytes received, the report is 1 + 94 × 0.256 = 25.06,
                    // shown as 25. With no size given, nothing is reported until the end.
                    cntUpload = cntUpload + n;
                    if (total > 0 && prgSize > 0)
                    {
                        double ratio = (double)cntUpload / (double)prgSize;
                        SetProgress(commID, (short)(progS + (total * ratio)));
                    }
                }

                if (GetCancel(commID))
                {
                    rtn = 1998;
                    break;
                }
                // A 1 ms pause separates successive block requests, and cancel is checked just
                // before it on every pass.
                Thread.Sleep(1);

            }
            while (rtn == 0 || rtn == 124);

            // The transfer is always ended, after success, error or cancel, so the session opened
            // by Upstart is closed before returning.
            short rtn2;
            if (isFs18Grp)
            {
                rtn2 = SG.Upend3(hndl);
            }
            else
            {
                rtn2 = SG.Upend4(hndl);
            }

            if (rtn != 0)
            {
                if (isFs18Grp)
                {
                    DoLogSG(commID, hndl, rtn, "Upload3");
                }
                else
                {
                    DoLogSG(commID, hndl, rtn, "Upload4");
                }
            }

            if (rtn2 != 0)
            {
                if (isFs18Grp)
                {
                    DoLogSG(commID, hndl, rtn2, "Upend3");
                }
                else
                {
                    DoLogSG(commID, hndl, rtn2, "Upend4");
                }
            }

            // An error from reading takes precedence over an error from ending the transfer, and
            // both have already been logged.
            if (rtn != 0)
            {
                return rtn;
            }

            if (rtn2 != 0)
            {
                return rtn2;
            }

            // Lines are split on '\n' only, so any '\r' stays at the end of its line. Text ending
            // in '\n' leaves a final empty element.
            string[] strAll = strALL.Split('\n');
            prgStr.AddRange(strAll);

            // Only PA output drops that trailing empty element.
            if (isPA && strALL.Substring(strALL.Length - 1, 1) == "\n")
            {
                prgStr.RemoveAt(prgStr.Count - 1);
            }

            SetProgress(commID, progE);

            return 0;
        }

        /// <summary>
        /// Maps a path number to a path marker: path 1 gives an empty string, path 2 gives "$2$"
        /// and path 3 gives "$3$". Any other number returns 1906 with pathStr left empty.
        /// </summary>
        private short GetPathStrM(short pathNo, out string pathStr)
        {
            pathStr = "";
            switch (pathNo)
            {
                case 1:
                    pathStr = "";
                    break;
                case 2:
                    pathStr = "$2$";
                    break;
                case 3:
                    pathStr = "$3$";
                    break;
                default:
                    return 1906;
            }

            return 0;
        }
    }
}
