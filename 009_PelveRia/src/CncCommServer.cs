/*
 * Runs as a single WCF service instance that accepts concurrent calls and serves CNC machine data
 * through the StarGate SG library. Callers first claim one of 1000 communication slots with
 * GetCommId, pass its id to each request, and release it with FreeCommId. Every data request opens
 * its own connection through Connect, does its work, and closes the handle in a finally block, so
 * no handle outlives a call. Program listings follow one of three routes chosen by the NC type and
 * controller group, and each route reports progress and checks cancellation against the caller's
 * slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.ServiceModel;
using StarGate;

namespace PelveRia
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single)]
    public partial class CncCommServer : MibeVio.ICncComm
    {
        Object lockObjectLog = new Object();

        /// <summary>
        /// Guards the ci slot table: GetCommId and FreeCommId take it so that two concurrent calls
        /// cannot claim or reset the same slot at once.
        /// </summary>
        Object lockObjectCI = new Object();
        static int busyInterval = 100;
        /// <summary>
        /// Evaluates to 300: 1000 / 100 gives 10, times 30.
        /// </summary>
        int cntBusyErr = 1000/busyInterval*30;

        /// <summary>
        /// Default value; the constructor passes it by ref to Common.SetDbIpCmdArg, which may
        /// replace it.
        /// </summary>
        string dbIp = "127.0.0.1";

        /// <summary>
        /// Passed as the timeout argument of SG.ConnectNC by every request in this file; Connect's
        /// own parameter of the same name shadows this field.
        /// </summary>
        short timeout = 3;

        /// <summary>
        /// One entry per communication id; slot index is id - 1, so ids run from 1 to 1000.
        /// </summary>
        CommInfo[] ci = new CommInfo[1000];

        /// <summary>
        /// Sets up the SG library before any slot or connection is used, then fills the slot table
        /// and loads the database settings.
        /// </summary>
        public CncCommServer()
        {
            SG.InitializeSG();

            // Slot i gets id i + 1, which keeps the id-to-index rule (index = id - 1) used by
            // FreeCommId and Connect.
            for (ushort i = 0; i < 1000; i++)
            {
                ci[i] = new CommInfo((ushort)(i + 1));
            }

            Common.SetDbIpCmdArg(ref dbIp);
            SetTimeoutDB();
        }

        #region CommId

        short MibeVio.ICncComm.GetCommId(out ushort id)
        {
            return GetCommId(out id);
        }

        /// <summary>
        /// Contains no await, so the slot search runs synchronously on the calling thread and the
        /// returned task is already complete.
        /// </summary>
        async Task<MibeVio.UshortResult> MibeVio.ICncComm.GetCommIdAsync()
        {
            MibeVio.UshortResult result = new MibeVio.UshortResult();

            ushort id = 0;
            result.result = GetCommId(out id);
            result.value = id;

            return result;
        }


        /// <summary>
        /// Scans the slots in order under lockObjectCI and claims the first free one; with ids 3
        /// and 5 in use and 1, 2, 4 free, a call returns id 1.
        /// </summary>
        short GetCommId(out ushort id)
        {
            id = 0;
            lock (lockObjectCI)
            {
                for (ushort i = 0; i < 1000; i++)
                {
                    if (!ci[i].isUsing)
                    {
                        ci[i].isUsing = true;
                        id = ci[i].commID;
                        return 0;
                    }
                }
            }

            // All 1000 slots are in use; id stays 0.
            return 1999;
        }

        void MibeVio.ICncComm.FreeCommId(ushort id)
        {
            FreeCommId(id);
        }


        /// <summary>
        /// Always reports 0, even when the id is out of range and nothing was released.
        /// </summary>
        async Task<short> MibeVio.ICncComm.FreeCommIdAsync(ushort id)
        {
            FreeCommId(id);

            return 0;
        }


        /// <summary>
        /// Ids outside 1..1000 are ignored silently; a valid id has its slot reset through Init
        /// under the same lock that GetCommId uses.
        /// </summary>
        void FreeCommId(ushort id)
        {
            if (id > 1000 || id < 1)
            {
                return;
            }
            lock (lockObjectCI)
            {
                ci[id - 1].Init();
            }
        }

        /// <summary>
        /// Returns 1999 when the id is out of range, names an unclaimed slot, or the address is not
        /// a valid IP literal; only then is SG.ConnectNC called.
        /// </summary>
        short Connect(ushort commID, string ip, ushort port, int timeout, short ncType, out ushort hndl)
        {
            hndl = 0;

            if (commID > 1000 || commID < 1)
            {
                return 1999;
            }
            if (!ci[commID - 1].isUsing)
            {
                return 1999;
            }
            IPAddress addr;
            if (!IPAddress.TryParse(ip, out addr))
            {
                return 1999;
            }
            short ret;

            ret = SG.ConnectNC(ip, port, timeout, ncType, out hndl);
            // The attempt is logged whether it succeeded or failed.
            DoLogSG(commID, ip, hndl, ret, "ConnectNC");
            if (ret != 0)
            {
                return ret;
            }
            // The slot's address is recorded only after a successful connection.
            SetIP(commID, ip);

            return ret;
        }

        /// <summary>
        /// Connects and also reads how many paths the controller has.
        /// </summary>
        short Connect(ushort commID, string ip, ushort port, int timeout, short ncType, out ushort hndl, out short pathNum)
        {
            hndl = 0;
            pathNum = 0;

            short ret;

            if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl)) != 0)
            {
                return ret;
            }
            // On this failure hndl already holds an open connection, so the caller must still
            // disconnect it; the program list caller does so in its finally block.
            if ((ret = SG.GetPathNumber(hndl, out pathNum)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetPathNumber");
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// A handle of 0 means no connection, so after a Connect that failed before SG.ConnectNC
        /// this is a no-op.
        /// </summary>
        void Disconnect(ushort commID, ref ushort hndl)
        {
            if (hndl == 0)
            {
                return;
            }
            SG.DisconnectNC(hndl);
            DoLogSG(commID, hndl, 0, "DisconnectNC");
            // Zeroing the caller's variable makes a second Disconnect on it do nothing.
            hndl = 0;
        }

        #endregion

        #region Handle

        short MibeVio.ICncComm.CncGetHandle(ushort commID, string ip, ushort port, short ncType, out ushort hndl)
        {
            return GetHandle(commID, ip, port, ncType, out hndl);
        }

        short MibeVio.ICncComm.CncGetHandle(ushort commID, int regiID, out ushort hndl)
        {
            return GetHandle(commID, regiID, out hndl);
        }

        /// <summary>
        /// Like the other async wrappers here, it has no await and completes synchronously.
        /// </summary>
        async Task<MibeVio.UshortResult> MibeVio.ICncComm.CncGetHandleAsync(ushort commID, int regiID)
        {
            MibeVio.UshortResult result = new MibeVio.UshortResult();

            ushort hndl = 0;
            result.result = GetHandle(commID, regiID, out hndl);
            result.value = hndl;

            return result;
        }

        async Task<MibeVio.UshortResult> MibeVio.ICncComm.CncGetHandleAsync(ushort commID, string ip, ushort port, short ncType)
        {
            MibeVio.UshortResult result = new MibeVio.UshortResult();

            ushort hndl = 0;
            result.result = GetHandle(commID, ip, port, ncType, out hndl);
            result.value = hndl;

            return result;
        }


        /// <summary>
        /// Resolves the registered id to address, port and NC type through GetCommParam, then takes
        /// the same path as a direct address request.
        /// </summary>
        short GetHandle(ushort commID, int regiID, out ushort hndl)
        {
            hndl = 0;

            short ret;

            string ip;
            ushort port;
            short ncType;

            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return ret;
            }

            return GetHandle(commID, ip, port, ncType, out hndl);
        }

        /// <summary>
        /// Works as a connection test: it connects, logs, and always disconnects in finally before
        /// returning.
        /// </summary>
        short GetHandle(ushort commID, string ip, ushort port, short cncType ,out ushort hndl)
        {
            short ret;
            ushort tmpHndl = 0;

            hndl = 0;
            try
            {
                if ((ret = Connect(commID, ip, port, timeout, cncType, out tmpHndl)) != 0)
                {
                    return ret;
                }
                // The number is copied to hndl before finally disconnects tmpHndl and zeroes it,
                // so the caller receives the number that connection had.
                hndl = tmpHndl;

                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "");
            }
            finally
            {
                Disconnect(commID, ref tmpHndl);
            }

            return 0;
        }
        #endregion

        #region PrgList

        short MibeVio.ICncComm.CncGetPrgList(ushort commID, int regiID, short pathNo, out List<MibeVio.PrgInfo> prgList)
        {
            return GetPrgList(commID, regiID, pathNo, out prgList);
        }

        short MibeVio.ICncComm.CncGetPrgList(ushort commID, string ip, ushort port, short ncType, short pathNo, out List<MibeVio.PrgInfo> prgList)
        {
            return GetPrgList(commID, ip, port, ncType, pathNo, out prgList);
        }

        async Task<MibeVio.PrgListResult> MibeVio.ICncComm.CncGetPrgListAsync(ushort commID, int regiID, short pathNo)
        {
            return await GetPrgListAsync(commID, regiID, pathNo);
        }

        async Task<MibeVio.PrgListResult> MibeVio.ICncComm.CncGetPrgListAsync(ushort commID, string ip, ushort port, short ncType, short pathNo)
        {
            return await GetPrgListAsync(commID, ip, port, ncType, pathNo);
        }

        short GetPrgList(ushort commID, int regiID, short pathNo, out List<MibeVio.PrgInfo> prgList)
        {
            prgList = new List<MibeVio.PrgInfo>();

            short ret;

            string ip;
            ushort port;
            short ncType;
            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return ret;
            }
            
            return GetPrgList(commID, ip, port, ncType, pathNo, out prgList);
        }

        /// <summary>
        /// Opens a connection, lists one path with progress running from 1 to 100, logs the result,
        /// and disconnects in finally on every exit.
        /// </summary>
        short GetPrgList(ushort commID, string ip, ushort port, short ncType, short pathNo, out List<MibeVio.PrgInfo> prgList)
        {
            short ret;
            ushort tmpHndl = 0;

            prgList = new List<MibeVio.PrgInfo>();
            try
            {
                if ((ret = Connect(commID, ip, port, timeout, ncType, out tmpHndl)) != 0)
                {
                    return ret;
                }

                // Progress bounds 1 and 100 are passed down so the listing routes can report into
                // the slot.
                ret = GetPrgList(commID, tmpHndl, ncType, pathNo, out prgList, 1, 100);

                DoLog(commID, tmpHndl, ret, MethodBase.GetCurrentMethod().Name, "pathNo=" + pathNo.ToString());

                return ret;
            }
            finally
            {
                Disconnect(commID, ref tmpHndl);
            }
        }

        /// <summary>
        /// NC types 1 and 3 take the route that selects the path, checks the controller group and
        /// reads the O-number digit count before listing; every other type takes the GetPrgListM
        /// route.
        /// </summary>
        short GetPrgList(ushort commID, ushort hndl, short ncType, short pathNo, out List<MibeVio.PrgInfo> prgList,short progS=0, short progE = 0)
        {
            prgList = new List<MibeVio.PrgInfo>();

            short ret;

            if (ncType == 1 || ncType == 3)
            {
                // The path is chosen before IsFs18Grp and the digit read, so those run with pathNo
                // as the current path.
                if ((ret = SG.SetCurrentPath(hndl, pathNo)) != 0)
                {
                    DoLogSG(commID, hndl, ret, "SetCurrentPath");
                    return ret;
                }
                bool isFs18Grp;
                if ((ret = IsFs18Grp(commID, hndl, out isFs18Grp)) != 0)
                {
                    return ret;
                }
                short oDigit;
                if ((ret = GetONumDigitF(commID, hndl, isFs18Grp, out oDigit)) != 0)
                {
                    return ret;
                }
                if ((ret = GetPrgListF(commID, hndl, isFs18Grp, pathNo, oDigit, out prgList,progS,progE)) != 0)
                {
                    return ret;
                }
            }
            else
            {
                if ((ret = GetPrgListM(commID, hndl, pathNo, out prgList,progS,progE)) != 0)
                {
                    return ret;
                }
            }

            return 0;
        }

        /// <summary>
        /// The group flag picks between the 18i route, which pages by program number, and the 30i
        /// route, which pages through a file directory.
        /// </summary>
        short GetPrgListF(ushort commID, ushort hndl, bool isFs18Grp, short pathNo, short oDigit, out List<MibeVio.PrgInfo> prgList,short progS=0,short progE = 0)
        {
            if (isFs18Grp)
            {
                return GetPrgList18i(commID, hndl, pathNo,oDigit,out prgList, progS, progE);
            }
            return GetPrgList30i(commID, hndl, pathNo,oDigit,out prgList, progS, progE);
        }

        /// <summary>
        /// Lists the user program directory of paths 1 to 3; any other pathNo is logged and returns
        /// 1906.
        /// </summary>
        short GetPrgList30i(ushort commID, ushort hndl, short pathNo, short oDigit, out List<MibeVio.PrgInfo> prgList, short progS=0, short progE = 0)
        {
            prgList = new List<MibeVio.PrgInfo>();

            SetProgress(commID, progS);

            short ret;

            string pathPrgDir;

            switch (pathNo)
            {
                case 1:
                    pathPrgDir = "//CNC_MEM/USER/PATH1/";
                    break;
                case 2:
                    pathPrgDir = "//CNC_MEM/USER/PATH2/";
                    break;
                case 3:
                    pathPrgDir = "//CNC_MEM/USER/PATH3/";
                    break;
                default:
                    DoLog(commID, hndl, 1906, MethodBase.GetCurrentMethod().Name, "");
                    return 1906;
            }

            // Sets the current path again even when the caller already did, so this method also
            // works when called on its own.
            if ((ret = SG.SetCurrentPath(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "SetCurrentPath");
                return ret;
            }

            bool isNE8;
            bool isNE9;
            if ((ret = ChkPrgProtectPatramF(commID, hndl, out isNE8, out isNE9)) != 0)
            {
                return ret;
            }


            OPDFNFIL num = new OPDFNFIL();
            // The directory count gives the total entries (folders plus files) used to end the
            // paging loop and scale progress.
            if ((ret = SG.Rdpdf_subdirn(hndl, pathPrgDir, out num)) != 0)
            {
                DoLogSG(commID, hndl, ret, "Rdpdf_subdirn");
                return ret;
            }

            short all = (short)(num.dir_num + num.file_num);
            // An empty directory jumps straight to the end progress value and returns an empty
            // list.
            if (all < 1)
            {
                SetProgress(commID, progE);
                return 0;
            }

            // req_num is the offset of the first entry to read, so it starts at 0 and advances by
            // the number already received.
            IPDFADIR info = new IPDFADIR();
            info = new IPDFADIR();
            info.path = pathPrgDir;
            info.req_num = 0;
            info.size_kind = 1;
            info.type = 1;
            // Up to 100 entries are requested per call, into a buffer created once and reused for
            // every page.
            short recvNum = 100;
            OPDFADIR[] recv = new OPDFADIR[recvNum];
            for (int i = 0; i < recvNum; i++)
            {
                recv[i] = new OPDFADIR();
            }
            short cnt = 0;

            // Progress width; with progS 1 and progE 100 it is 99.
            int progW = progE - progS;

            do
            {
                // The count is passed by ref, so each call gets a fresh request of 100 and the
                // reply says how many entries were filled.
                short tmpRecvNum = recvNum;
                if ((ret = SG.Rdpdf_alldir(hndl, ref tmpRecvNum, info, recv)) != 0)
                {
                    DoLogSG(commID, hndl, ret, "Rdpdf_alldir");
                    return ret;
                }
                for (int i = 0; i < tmpRecvNum; i++)
                {
                    // Only entries with data_kind 1 are listed; the others still count toward cnt
                    // and progress.
                    if (recv[i].data_kind == 1)
                    {
                        int numTest;
                        if (IsPrgnameTypeONum(recv[i].d_f) && Int32.TryParse(recv[i].d_f.Substring(1), out numTest))
                        {
                            // Protected O-numbers are hidden: 8000 to 8999 when isNE8 is set and
                            // 9000 to 9999 when isNE9 is set. "O8500" is skipped when only isNE8
                            // is set, and "O9500" is kept.
                            if (isNE8 && numTest > 7999 && numTest < 9000 || isNE9 && numTest > 8999 && numTest < 10000)
                            {
                                continue;
                            }
                        }
                        MibeVio.PrgInfo dat = new MibeVio.PrgInfo();
                        dat.name = recv[i].d_f;
                        dat.comment = recv[i].comment;
                        dat.pathNo = pathNo;
                        dat.size = recv[i].size;
                        dat.dateTime = new DateTime(recv[i].year, recv[i].mon, recv[i].day, recv[i].hour, recv[i].min, recv[i].sec);
                        if (IsPrgnameTypeONum(dat.name))
                        {
                            // O-numbers are zero-padded to the controller's digit count: "O12"
                            // with oDigit 4 becomes "O0012", and with oDigit 8 it becomes
                            // "O00000012".
                            dat.name = dat.name.Substring(0, 1) + dat.name.Substring(1).PadLeft(oDigit, '0');
                        }

                        prgList.Add(dat);

                   }
                }
                // cnt counts every entry received, including skipped ones, and becomes the next
                // request offset.
                cnt += tmpRecvNum;
                info.req_num = cnt;

                // A cancel request returns 1998 and discards the entries gathered so far.
                if (GetCancel(commID))
                {
                    return 1998;
                }

                // With all = 250, progS 1 and progW 99, the first page gives cnt 100 and progress
                // 1 + 99 * 0.4 = 40.6, stored as 40.
                if (progW > 0 && all > 0)
                {
                    double tmp = (double)cnt / (double)all;
                    SetProgress(commID, (short)(progS + progW * tmp));
                }
                Thread.Sleep(1);
            } while (cnt < all);
            // Sorted by name, ordinal and ignoring case, so padded O-numbers fall into numeric
            // order.
            prgList.Sort((a, b) => string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase));
            SetProgress(commID, progE);

            return 0;
        }

        /// <summary>
        /// The group flag picks which controller setting supplies the O-number width.
        /// </summary>
        short GetONumDigitF(ushort commID, ushort hndl, bool isFs18Grp,out short digit)
        {
            digit = 0;

            if (isFs18Grp)
            {
                return GetONumDigit18i(commID, hndl, out digit);
            }
            return GetONumDigit30i(commID, hndl, out digit);
        }

        /// <summary>
        /// Bit value 8 of parameter byte 11304 selects 8 digits; when it is clear the width is 4.
        /// </summary>
        short GetONumDigit30i(ushort commID, ushort hndl, out short digit)
        {
            digit = 0;

            short ret;

            sbyte data;
            if ((ret = SG.ReadParameterByte(hndl, 11304, out data)) != 0)
            {
                DoLogSG(commID, hndl, ret, "ReadParameterByte");
                return ret;
            }
            if ((data & 8) != 0)
            {
                digit = 8;
            }
            else
            {
                digit = 4;
            }
            return 0;
        }

        /// <summary>
        /// Reads parameter byte 9964 and uses bit value 0x40; if that read fails, diagnostic byte
        /// 1163 is tried instead, using bit value 8.
        /// </summary>
        short GetONumDigit18i(ushort commID, ushort hndl, out short digit)
        {
            digit = 0;

            short ret;

            sbyte data;
            if ((ret = SG.ReadParameterByte(hndl, 9964, out data)) != 0)
            {
                // The error from the parameter read is replaced by the result of this read, so
                // only a failure here is logged and returned.
                if ((ret = SG.ReadDGNDataByte(hndl, 1163, ref data)) != 0)
                {
                    DoLogSG(commID, hndl, ret, "ReadDGNDataByte");
                    return ret;
                }
                if ((data & 8) != 0)
                {
                    digit = 8;
                }
                else
                {
                    digit = 4;
                }
                return 0;
            }
            if ((data & 0x40) != 0)
            {
                digit = 8;
            }
            else
            {
                digit = 4;
            }
            return 0;
        }

        /// <summary>
        /// True for "O" or "o" followed by text that Int32.TryParse accepts: "O123" and "o0042"
        /// pass, while "O", "P123" and "OABC" do not.
        /// </summary>
        bool IsPrgnameTypeONum(string prgName)
        {
            if (prgName.Length < 2)
            {
                return false;
            }
            int tmp;
            if (String.Equals("O", prgName.Substring(0, 1), StringComparison.OrdinalIgnoreCase))
            {
                if (Int32.TryParse(prgName.Substring(1), out tmp))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Two O-number names are equal when their numbers match, so "O0012" equals "o12";
        /// otherwise the names are compared ignoring case. A name shorter than two characters never
        /// matches, not even itself.
        /// </summary>
        bool IsEqPrgnameF(string prgName1,string prgName2)
        {
            bool isPrgName1 = false;
            bool isPrgName2 = false;
            if (prgName1.Length < 2 || prgName2.Length < 2)
            {
                return false;
            }
            Int32 tmp1 = 0;
            Int32 tmp2 = 0;
            if (String.Equals("O", prgName1.Substring(0, 1), StringComparison.OrdinalIgnoreCase))
            {
                if (Int32.TryParse(prgName1.Substring(1), out tmp1))
                {
                    isPrgName1 = true;
                }
            }
            if (String.Equals("O", prgName2.Substring(0, 1), StringComparison.OrdinalIgnoreCase))
            {
                if (Int32.TryParse(prgName2.Substring(1), out tmp2))
                {
                    isPrgName2 = true;
                }
            }
            if (isPrgName1 && isPrgName2)
            {
                if (tmp1 == tmp2)
                {
                    return true;
                }
                return false;
            }
            return String.Equals(prgName1,prgName2, StringComparison.OrdinalIgnoreCase);
        }



        /// <summary>
        /// Pages through the program directory by program number instead of by file path; progress
        /// is set only at the start and the end.
        /// </summary>
        short GetPrgList18i(ushort commID, ushort hndl, short pathNo, short oDigit, out List<MibeVio.PrgInfo> prgList, short progS = 0, short progE = 0)
        {
            prgList = new List<MibeVio.PrgInfo>();
 
            SetProgress(commID, progS);

            short ret;

            if ((ret = SG.SetCurrentPath(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "SetCurrentPath");
                return ret;
            }

            bool isNE8;
            bool isNE9;
            if ((ret = ChkPrgProtectPatramF(commID, hndl, out isNE8, out isNE9)) != 0)
            {
                return ret;
            }


            // Each call asks for up to 1000 programs numbered from min upward.
            short recvNum = 1000;
            short searchType = 2;
            Int32 min = 0;
            short tmpRecvNum;
            do
            {
                tmpRecvNum = recvNum;

                // A new buffer is made for every page.
                PDIR3_2[] recv = new PDIR3_2[recvNum];
                for (int i = 0; i < recvNum; i++)
                {
                    recv[i] = new PDIR3_2();
                }
                if ((ret = SG.Rdprogdir3_2(hndl, searchType, ref min, ref tmpRecvNum, recv)) != 0)
                {
                    DoLogSG(commID, hndl, ret, "Rdprogdir3_2");
                    return ret;
                }
                for (int i = 0; i < tmpRecvNum; i++)
                {
                    if (isNE8 && recv[i].number > 7999 && recv[i].number < 9000)
                    {
                        continue;
                    }
                    if (isNE9 && recv[i].number > 8999 && recv[i].number < 10000)
                    {
                        continue;
                    }
                    MibeVio.PrgInfo dat = new MibeVio.PrgInfo();
                    // The name is built from the number and padded to oDigit, so 12 with 4 digits
                    // becomes "O0012".
                    dat.name = "O" + recv[i].number.ToString().PadLeft(oDigit, '0');
                    // Parentheses are stripped from the comment, so "(ROUGH)" becomes "ROUGH".
                    dat.comment = recv[i].comment.Replace("(", "").Replace(")", "");
                    dat.pathNo = pathNo;
                    dat.size = recv[i].length;

                    // Seconds are fixed at 0 because only year to minute are taken from mdate.
                    dat.dateTime = new DateTime(recv[i].mdate.year, recv[i].mdate.month, recv[i].mdate.day, recv[i].mdate.hour, recv[i].mdate.minute, 0);

                    prgList.Add(dat);
                }
                // The next page starts one past the last number received; with 1000 programs
                // ending at 1500, the next call starts at 1501.
                if (tmpRecvNum > 0)
                {
                    min = recv[tmpRecvNum - 1].number + 1;
                }

                if (GetCancel(commID))
                {
                    return 1998;
                }
                // The loop repeats only when a full page of 1000 came back; a shorter page ends
                // it.
                Thread.Sleep(1);

            } while (tmpRecvNum >= recvNum);
            prgList.Sort((a, b) => string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase));
            SetProgress(commID, progE);
            return 0;
        }

        /// <summary>
        /// Bit value 1 of parameter byte 3202 sets isNE8 and bit value 0x10 sets isNE9; the two
        /// bits are read independently.
        /// </summary>
        short ChkPrgProtectPatramF( ushort commID, ushort hndl, out bool isNE8, out bool isNE9)
        {
            isNE8 = false;
            isNE9 = false;

            short ret;

            sbyte data;
            if ((ret = SG.ReadParameterByte(hndl, 3202, out data)) != 0)
            {
                DoLogSG(commID, hndl, ret, "ReadParameterByte");
                return ret;
            }
            if ((data & 1) != 0)
            {
                isNE8 = true;
            }
            else
            {
                isNE8 = false;
            }
            if ((data & 0x10) != 0)
            {
                isNE9 = true;
            }
            else
            {
                isNE9 = false;
            }
            return 0;
        }

        /// <summary>
        /// When parameter byte 8105 equals 1, both ranges are hidden; otherwise parameter byte 1121
        /// equal to 1 hides the 9000 range only. Other values clear both flags.
        /// </summary>
        short ChkPrgProtectPatramM(ushort commID, ushort hndl, out bool isNE8, out bool isNE9)
        {
            isNE8 = false;
            isNE9 = false;

            short ret;

            sbyte data;
            if ((ret = SG.ReadParameterByte(hndl, 8105, out data)) != 0)
            {
                DoLogSG(commID, hndl, ret, "ReadParameterByte");
                return ret;
            }
            if (data == 1)
            {
                isNE8 = true;
                isNE9 = true;
            }
            else
            {
                if ((ret = SG.ReadParameterByte(hndl, 1121, out data)) != 0)
                {
                    DoLogSG(commID, hndl, ret, "ReadParameterByte");
                    return ret;
                }
                if (data == 1)
                {
                    isNE9 = true;
                }
            }
            return 0;
        }


        /// <summary>
        /// Reads the files for all three paths in one pass and returns the list for pathNo alone.
        /// </summary>
        short GetPrgListM(ushort commID, ushort hndl, short pathNo, out List<MibeVio.PrgInfo> prgList, short progS=0, short progE = 0)
        {
            prgList = new List<MibeVio.PrgInfo>();

            short ret;

            List<List<MibeVio.PrgInfo>> tmpPrgList;

            if ((ret = GetPrgListM(commID, hndl, out tmpPrgList, progS, progE, 3)) != 0)
            {
                return ret;
            }
            // A pathNo above the number of lists returned is logged and answered with 1906.
            if (tmpPrgList.Count < pathNo)
            {
                DoLog(commID, hndl, 1906, MethodBase.GetCurrentMethod().Name, "");
                return 1906;
            }

            prgList.AddRange(tmpPrgList[pathNo-1]);

            return 0;
        }

        /// <summary>
        /// Walks the controller's file list once with GetNCFile and then GetNextNCFile, sorting
        /// each entry into the list for its path; pathNum limits how many path lists come back, up
        /// to three.
        /// </summary>
        short GetPrgListM(ushort commID, ushort hndl, out List<List<MibeVio.PrgInfo>> prgList, short progS=0, short progE = 0,short pathNum = 3)
        {
            prgList = new List<List<MibeVio.PrgInfo>>();

            short ret;

            string path = @"PRG\USER\";
            List<MibeVio.PrgInfo> prgList1 = new List<MibeVio.PrgInfo>();
            List<MibeVio.PrgInfo> prgList2 = new List<MibeVio.PrgInfo>();
            List<MibeVio.PrgInfo> prgList3 = new List<MibeVio.PrgInfo>();

            bool isFirst = true;

            string name;
            uint size;
            string date;
            string comment;
            sbyte exist;

            int cnt;
            // The count from this call is used only to decide on an early empty return and to size
            // progress steps.
            if ((ret = SG.GetInformation(hndl, 1, out cnt)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetInformation");
                return ret;
            }
            // With no file stored, each asked path gets an empty list.
            if (cnt < 1)
            {
                // Gives pathNum lists, capped at 3, so the shape matches the normal return.
                for (int n = 0; n < pathNum && n < 3; n++)
                {
                    prgList.Add(new List<MibeVio.PrgInfo>());
                }
                return 0;
            }

            bool isNE8;
            bool isNE9;
            if ((ret = ChkPrgProtectPatramM(commID, hndl, out isNE8, out isNE9)) != 0)
            {
                return ret;
            }

            // Each kept file moves progress by an equal step: with progS 1, progE 100 and 33
            // files, each step is 3.
            double steps = ((double)progE - (double)progS) / cnt;
            double progCur = (double)progS;

            do
            {
                // The first read starts the walk at the user program folder; later reads continue
                // from where the last one stopped.
                if (isFirst)
                {
                    isFirst = false;
                    if ((ret = SG.GetNCFile(hndl, path, out name, out size, out date, out comment, out exist)) != 0)
                    {
                        DoLogSG(commID, hndl, ret, "GetNCFile");
                        break;
                    }
                }
                else
                {
                    if ((ret = SG.GetNextNCFile(hndl, out name, out size, out date, out comment, out exist)) != 0)
                    {
                        DoLogSG(commID, hndl, ret, "GetNextNCFile");
                        break;
                    }
                }
                // A reply with exist equal to 0 means no more files and ends the walk.
                if (ret != 0 || exist == 0)
                {
                    break;
                }
                MibeVio.PrgInfo tmpPrgInfo;
                MakeMelPrgInfo(name, size, date, comment, out tmpPrgInfo);

                int nameInt;
                if (Int32.TryParse(tmpPrgInfo.name, out nameInt))
                {
                    // In a do-while, continue goes to the loop test, so a hidden O-number skips
                    // progress and the cancel check but the walk goes on.
                    if (isNE8 && nameInt > 7999 && nameInt < 9000 || isNE9 && nameInt > 8999 && nameInt < 10000)
                    {
                        continue;
                    }
                }

                // Files whose path is not 1, 2 or 3 are not kept in any list.
                if (tmpPrgInfo.pathNo == 1)
                {
                    prgList1.Add(tmpPrgInfo);
                }
                else if (tmpPrgInfo.pathNo == 2)
                {
                    prgList2.Add(tmpPrgInfo);
                }
                else if (tmpPrgInfo.pathNo == 3)
                {
                    prgList3.Add(tmpPrgInfo);
                }
                progCur += steps;
                SetProgress(commID, (short)progCur);
                
                if (GetCancel(commID))
                {
                    // Setting ret before the break lets the code after the loop report 1998.
                    ret = 1998;
                    break;
                }
                Thread.Sleep(1);

            } while (ret==0 && exist != 0);

            short reset;
            // The walk is reset after every exit from the loop, including errors and cancel, so
            // the next walk starts fresh.
            if ((reset = SG.ResetGetNCFile(hndl)) != 0)
            {
                DoLogSG(commID, hndl, ret, "ResetGetNCFile");
            }
            // An error from the walk takes precedence over a reset error.
            if (ret != 0)
            {
                return ret;
            }
            if (reset != 0)
            {
                return reset;
            }

            // Lists are added in path order, so index 0 holds path 1; a pathNum of 1 returns only
            // path 1's list.
            if (pathNum > 0)
            {
                prgList1.Sort((a, b) => string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase));
                prgList.Add(prgList1);
            }
            if (pathNum > 1)
            {
                prgList2.Sort((a, b) => string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase));
                prgList.Add(prgList2);
            }
            if (pathNum > 2)
            {
                prgList3.Sort((a, b) => string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase));
                prgList.Add(prgList3);
            }
            SetProgress(commID, progE);
            return 0;
        }

        /// <summary>
        /// Splits a stored file name of the form "$path$name" into path and name: "$2$O100" gives
        /// path 2 and name "O100", and a name without '$' is taken whole for path 1.
        /// </summary>
        void MakeMelPrgInfo(string fName,uint fSize,string date,string comment,out MibeVio.PrgInfo inf)
        {
            inf = new MibeVio.PrgInfo();

            int tmp1 = fName.LastIndexOf('$');
            int tmp2;
            short path;
            string name;
            if (tmp1 < 0)
            {
                path = 1;
                name = fName;
            }
            else
            {
                tmp2 = fName.IndexOf('$');
                if (tmp2 < 0)
                {
                    return;
                }
                // If the text between the first and last '$' is not a number, the method returns
                // with inf holding only its defaults.
                if (short.TryParse(fName.Substring(tmp2 + 1, tmp1 - tmp2 - 1), out path) == false)
                {
                    return;
                }
                name = fName.Substring(tmp1 + 1);
            }

            inf.name = name;
            inf.pathNo = path;
            inf.size = fSize;
            inf.comment = comment;
            // The date text is parsed with en-US culture, so month/day order does not depend on
            // the server's culture.
            inf.dateTime = DateTime.Parse(date, new System.Globalization.CultureInfo("en-US"));
        }


        short MibeVio.ICncComm.CncGetPrgListAll(ushort commID, int regiID, out short pathNum, out List<List<MibeVio.PrgInfo>> prgList)
        {
            return GetPrgList(commID, regiID, out pathNum, out prgList);
        }

        short MibeVio.ICncComm.CncGetPrgListAll(ushort commID, string ip, ushort port, short ncType, out short pathNum, out List<List<MibeVio.PrgInfo>> prgList)
        {
            return GetPrgList(commID, ip, port, ncType, out pathNum,out prgList);
        }

        async Task<MibeVio.PrgListAllResult> MibeVio.ICncComm.CncGetPrgListAllAsync(ushort commID, int regiID)
        {
            return await GetPrgListAllAsync(commID, regiID);
        }

        async Task<MibeVio.PrgListAllResult> MibeVio.ICncComm.CncGetPrgListAllAsync(ushort commID, string ip, ushort port, short ncType)
        {
            return await GetPrgListAllAsync(commID, ip, port, ncType);
        }


        /// <summary>
        /// Resolves the registered id to address, port and NC type and then lists every path.
        /// </summary>
        short GetPrgList(ushort commID, int regiID, out short pathNum, out List<List<MibeVio.PrgInfo>> prgList)
        {
            pathNum = 0;
            prgList = new List<List<MibeVio.PrgInfo>>();

            short ret;

            string ip;
            ushort port;
            short ncType;
            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return ret;
            }

            return GetPrgList(commID, ip, port, ncType, out pathNum, out prgList);
        }

        /// <summary>
        /// Connects and reads the path count, lists all paths with progress from 1 to 100, logs the
        /// result, and disconnects in finally.
        /// </summary>
        short GetPrgList(ushort commID, string ip, ushort port, short ncType, out short pathNum, out List<List<MibeVio.PrgInfo>> prgList)
        {
            short ret;
            ushort tmpHndl = 0;

            pathNum = 0;
            prgList = new List<List<MibeVio.PrgInfo>>();
            try
            {
                // This overload also fills pathNum, which is handed to the listing below and
                // returned to the caller.
                if ((ret = Connect(commID, ip, port, timeout, ncType, out tmpHndl, out pathNum)) != 0)
                {
                    return ret;
                }

                // The path count from the controller decides how many lists come back.
                ret = GetPrgList(commID, tmpHndl, ncType, pathNum, out prgList, 1, 100);

                DoLog(commID, tmpHndl, ret, MethodBase.GetCurrentMethod().Name, "pathNo=all");

                return ret;
            }
            finally
            {
                // Runs when GetPathNumber fails too, because tmpHndl already holds the open handle
                // at that point.
                Disconnect(commID, ref tmpHndl);
            }
        }

        #endregion
    }
}
