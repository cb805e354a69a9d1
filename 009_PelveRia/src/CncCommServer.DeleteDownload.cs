using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using MibeVio;
using System.IO;
using System.Data.SqlClient;
using StarGate;

namespace PelveRia
{
    public partial class CncCommServer : ICncComm
    {
        private const short NcFs160 = 1;
        private const short NcMat2 = 2;
        private const short NcFs180 = 3;
        private const short NcMat4 = 4;

        private const short PrgStrNotPrgStrErr = 1905;
        private const short ArgumentErr = 1906;
        private const short NotFindProgramErr = 1908;
        private const short PrgNameErr = 1909;
        private const short FormatErr = 1913;
        private const short FileWriteErr = 1914;
        private const short FileReadErr = 1915;
        private const short DeleteCurrentErr = 1916;
        private const short PrgIsUsingErr = 1929;
        private const short UndefinedErr = 1999;

        private const short SgProtocolErr = 119;
        private const short SgAttribErr = 121;
        private const int DetailParamErr = 2;

        private const short MitNoExistErr = 605;
        private const short MitAccessErr = 609;
        private const short MitExecErr = 612;

        private short DecodeInformationDataStr(List<string> infoStr, out InfoPD info)
        {
            info = new InfoPD();
            int ind;
            int num;
            double ver;

            foreach (var str in infoStr)
            {
                var s = str.Trim();

                int max = "COMPOSITION".Length;
                if (s.Length >= max && string.Equals(s.Substring(0, max), "COMPOSITION"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    try
                    {
                        info.composition = Convert.ToByte(s.Substring(ind + 1), 2);
                    }
                    catch
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }
                }
                else if (s.Length >= "VER".Length && string.Equals(s.Substring(0, "VER".Length), "VER"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    if (!double.TryParse(s.Substring(ind + 1), out ver))
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }
                    info.fileVer = ver;
                }
                else if (s.Length >= "MODEL".Length && string.Equals(s.Substring(0, "MODEL".Length), "MODEL"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    info.model = s.Substring(ind + 1);
                }
                else if (s.Length >= "NUM".Length && string.Equals(s.Substring(0, "NUM".Length), "NUM"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    if (!int.TryParse(s.Substring(ind + 1), out num))
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }
                    info.serialNo = num;
                }
                else if (s.Length >= "D600".Length && string.Equals(s.Substring(0, "D600".Length), "D600"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    if (!int.TryParse(s.Substring(ind + 1), out num))
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }
                    info.modelCode = num;
                }
                else if (s.Length >= "D604".Length && string.Equals(s.Substring(0, "D604".Length), "D604"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    if (!int.TryParse(s.Substring(ind + 1), out num))
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }
                    info.verNo = num;
                }
                else if (s.Length >= "D608".Length && string.Equals(s.Substring(0, "D608".Length), "D608"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    if (!int.TryParse(s.Substring(ind + 1), out num))
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }
                    info.classNo = num;
                }
                else if (s.Length >= "D616".Length && string.Equals(s.Substring(0, "D616".Length), "D616"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    if (!int.TryParse(s.Substring(ind + 1), out num))
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }
                    info.modelCode2 = num;
                }
                else if (s.Length >= "D620".Length && string.Equals(s.Substring(0, "D620".Length), "D620"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    if (!int.TryParse(s.Substring(ind + 1), out num))
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }
                    info.modelCode3 = num;
                }
                else if (s.Length >= "NOTE".Length && string.Equals(s.Substring(0, "NOTE".Length), "NOTE"))
                {
                    if ((ind = s.IndexOf('=')) < 0)
                    {
                        DoLog($"Err={FormatErr} func={System.Reflection.MethodBase.GetCurrentMethod().Name}");
                        return FormatErr;
                    }

                    info.note = s.Substring(ind + 1);
                }
            }
            return Constant.EW_OK;
        }

        private short WriteData(List<string> data, string savePath, short ncType)
        {
            try
            {
                using (var writer = new StreamWriter(savePath, false, System.Text.Encoding.GetEncoding("ascii")))
                {
                    for (int i = 0; i < data.Count; i++)
                    {
                        if (i == data.Count - 1)
                            writer.Write(data[i]);
                        else
                            writer.Write(data[i] + Environment.NewLine);
                    }
                }
            }
            catch (Exception ex)
            {
                DoLog($"func={System.Reflection.MethodBase.GetCurrentMethod().Name} msg=" + ex.ToString());
                return FileWriteErr;
            }
            return Constant.EW_OK;
        }

        private short ReadData(string filePath, out List<string> data)
        {
            data = new List<string>();

            try
            {
                using (StreamReader reader = new StreamReader(filePath, System.Text.Encoding.GetEncoding("ascii")))
                {
                    string s;
                    while ((s = reader.ReadLine()) != null)
                    {
                        s = s.Trim();
                        data.Add(s);
                    }
                }
            }
            catch (Exception ex)
            {
                DoLog($"func={System.Reflection.MethodBase.GetCurrentMethod().Name} msg=" + ex.ToString());
                return FileReadErr;
            }
            return Constant.EW_OK;
        }

        #region Delete Prg

        /// <summary>
        /// Delete prg on NC (use defRegiConn parameter)
        /// </summary>
        /// <param name="commID">id request (response must be same with request)</param>
        /// <param name="regiID"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <returns></returns>
        short ICncComm.CncDeletePrg(ushort commID, int regiID, short pathNo, string prgName)
        {
            return DeletePrg(commID, regiID, pathNo, prgName);
        }

        /// <summary>
        /// Delete prg on NC (use given parameter)
        /// </summary>
        /// <param name="commID">id request (response must be same with request)</param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="ncType"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <returns></returns>
        short ICncComm.CncDeletePrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName)
        {
            return DeletePrg(commID, ip, port, ncType, pathNo, prgName);
        }

        /// <summary>
        /// Delete prg on NC (use defRegiConn parameter) - async
        /// </summary>
        /// <param name="commID">id request (response must be same with request)</param>
        /// <param name="regiID"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDeletePrgAsync(ushort commID, int regiID, short pathNo, string prgName)
        {
            return await Task.Run(() => DeletePrg(commID, regiID, pathNo, prgName));
        }

        /// <summary>
        /// Delete prg on NC (use given parameter) - async
        /// </summary>
        /// <param name="commID">id request (response must be same with request)</param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="ncType"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDeletePrgAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName)
        {
            return await Task.Run(() => DeletePrg(commID, ip, port, ncType, pathNo, prgName));
        }

        /// <summary>
        /// Delete prg on NC (use defRegiConn parameter)
        /// </summary>
        /// <param name="commID">id request (response must be same with request)</param>
        /// <param name="regiID"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <returns></returns>
        private short DeletePrg(ushort commID, int regiID, short pathNo, string prgName)
        {
            short cncType;
            string ip;
            ushort port;
            short ret;

            if ((ret = GetCommParam(regiID, out ip, out port, out cncType)) != Constant.EW_OK)
            {
                return ret;
            }
            return DeletePrg(commID, ip, port, cncType, pathNo, prgName);
        }

        /// <summary>
        /// Delete prg on NC (use given parameter)
        /// </summary>
        /// <param name="commID">id request (response must be same with request)</param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="ncType"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <returns></returns>
        private short DeletePrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName)
        {
            short sRet;
            ushort hndl = 0;
            try
            {
                //try to connect with fanuc focas
                if ((sRet = Connect(commID, ip, port, timeout, ncType, out hndl)) != Constant.EW_OK)
                {
                    return sRet;
                }

                sRet = DeletePrg(commID, hndl, ncType, pathNo, prgName, 1, 100);
                DoLog(commID, hndl, sRet, System.Reflection.MethodBase.GetCurrentMethod().Name, $"pathNo={pathNo} prgName={prgName}");
                return sRet;

            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// Delete prg on NC
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="hndl"></param>
        /// <param name="ncType"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <param name="progS"></param>
        /// <param name="progE"></param>
        /// <returns></returns>
        private short DeletePrg(ushort commID, ushort hndl, short ncType, short pathNo, string prgName
            , short progS = 0, short progE = 0)
        {
            short sRet;
            string acPath;
            bool isFsGrp = false;

            SetProgress(commID, progS);

            if (ncType == NcFs160 || ncType == NcFs180)
            {
                //check fs18i group
                if ((sRet = IsFs18Grp(commID, hndl, out isFsGrp)) != Constant.EW_OK)
                {
                    return sRet;
                }

                //check prg name
                if ((sRet = GetMainPrgNameF(commID, hndl, isFsGrp, pathNo, out acPath)) != Constant.EW_OK)
                {
                    return sRet;
                }
            }
            else
            {
                if ((sRet = SG.ReadProgramName(hndl, pathNo, out acPath)) != Constant.EW_OK)
                {
                    DoLogSG(commID, hndl, sRet, nameof(SG.ReadProgramName));

                    return sRet;
                }
            }

            //compare prg name
            if (ncType == NcFs160 || ncType == NcFs180)
            {
                if (IsEqPrgnameF(prgName, acPath))
                {
                    DoLog(commID, hndl, DeleteCurrentErr, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                    return DeleteCurrentErr;
                }
            }
            else
            {
                if (string.Equals(prgName, acPath, StringComparison.OrdinalIgnoreCase))
                {
                    DoLog(commID, hndl, DeleteCurrentErr, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                    return DeleteCurrentErr;
                }
            }

            //start delete prg
            if (ncType == NcFs160 || ncType == NcFs180)
            {
                if ((sRet = DeletePrgF(commID, hndl, isFsGrp, pathNo, prgName)) != Constant.EW_OK)
                {
                    return sRet;
                }
            }
            else
            {
                if ((sRet = DeletePrgM(commID, hndl, pathNo, prgName)) != Constant.EW_OK)
                {
                    return sRet;
                }
            }

            SetProgress(commID, progE);

            return Constant.EW_OK;
        }

        /// <summary>
        /// Delete prg on fanuc
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="hndl"></param>
        /// <param name="isFs18Grp"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <returns></returns>
        private short DeletePrgF(ushort commID, ushort hndl, bool isFs18Grp,
            short pathNo, string prgName)
        {
            short sRet;
            string rootTmp = "";
            int prgno = 0;
            OERR err;
            prgName = prgName.Trim();

            if (isFs18Grp)
            {
                if ((sRet = SG.SetCurrentPath(hndl, pathNo)) != Constant.EW_OK)
                {
                    DoLogSG(commID, hndl, sRet, nameof(SG.SetCurrentPath));
                    return sRet;
                }

                if (!int.TryParse(prgName.Substring(1), out prgno))
                {
                    DoLog(commID, hndl, PrgNameErr, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                    return PrgNameErr;
                }

                if ((sRet = SG.Delete(hndl, prgno)) != Constant.EW_OK)
                {
                    DoLogSG(commID, hndl, sRet, nameof(SG.Delete));

                    switch (sRet)
                    {
                        case SgProtocolErr:
                            sRet = NotFindProgramErr;
                            break;
                        case SgAttribErr:
                            sRet = PrgIsUsingErr;
                            break;
                        default:
                            return sRet;
                    }

                    DoLogSG(commID, hndl, sRet, System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return sRet;
                }

                return Constant.EW_OK;
            }

            switch (pathNo)
            {
                case 1:
                    rootTmp = "//CNC_MEM/USER/PATH1/";
                    break;
                case 2:
                    rootTmp = "//CNC_MEM/USER/PATH2/";
                    break;
                case 3:
                    rootTmp = "//CNC_MEM/USER/PATH3/";
                    break;
                default:
                    DoLog(commID, hndl, ArgumentErr, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                    return ArgumentErr;
            }

            if ((sRet = SG.Pdf_del(hndl, rootTmp + prgName)) != Constant.EW_OK)
            {
                DoLogSG(commID, hndl, sRet, nameof(SG.Pdf_del));

                switch (sRet)
                {
                    case SgProtocolErr:
                        err = new OERR();
                        if (SG.Getdtailerr(hndl, out err) != Constant.EW_OK)
                        {
                            return sRet;
                        }

                        if (err.err_no == DetailParamErr)
                        {
                            sRet = NotFindProgramErr;
                        }
                        else
                        {
                            return sRet;
                        }
                        break;
                    case SgAttribErr:
                        sRet = PrgIsUsingErr;
                        break;
                    default:
                        return sRet;
                }

                DoLogSG(commID, hndl, sRet, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return sRet;
            }

            return Constant.EW_OK;
        }

        /// <summary>
        /// Delete prg on mit
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="hndl"></param>
        /// <param name="pathNo"></param>
        /// <param name="prgName"></param>
        /// <returns></returns>
        private short DeletePrgM(ushort commID, ushort hndl, short pathNo, string prgName)
        {
            short sRet;
            string acDrive = "";
            string root = @"PRG\USER\";

            if ((sRet = GetPathStrM(pathNo, out acDrive)) != Constant.EW_OK)
            {
                DoLog(commID, hndl, ArgumentErr, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return sRet;
            }

            if ((sRet = SG.Delete2(hndl, root + acDrive + prgName)) != Constant.EW_OK)
            {
                DoLogSG(commID, hndl, sRet, nameof(SG.Delete2));

                switch (sRet)
                {
                    case MitNoExistErr:
                        sRet = NotFindProgramErr;
                        break;
                    case MitAccessErr:
                    case MitExecErr:
                        sRet = PrgIsUsingErr;
                        break;
                    default:
                        return sRet;
                }

                DoLogSG(commID, hndl, sRet, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return sRet;
            }
            return Constant.EW_OK;
        }

        #endregion

        #region Download single program

        /// <summary>
        /// Download single prg from local to NC (use DefRegiConn param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPrg(ushort commID, int regiID, short pathNo, string filePath, bool overWrite, string chgPrgName)
        {
            return DownloadPrg(commID, regiID, pathNo, filePath, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download single prg from local to NC (given param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string filePath, bool overWrite, string chgPrgName)
        {
            return DownloadPrg(commID, ip, port, ncType, pathNo, filePath, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download single prg from local to NC (use DefRegiConn param) - async
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPrgAsync(ushort commID, int regiID, short pathNo, string filePath, bool overWrite, string chgPrgName)
        {
            return await Task.Run(() => DownloadPrg(commID, regiID, pathNo, filePath, overWrite, chgPrgName));
        }

        /// <summary>
        /// Download single prg from local to NC (given param) - async
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPrgAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, string filePath, bool overWrite, string chgPrgName)
        {
            return await Task.Run(() => DownloadPrg(commID, ip, port, ncType, pathNo, filePath, overWrite, chgPrgName));
        }

        /// <summary>
        /// Download single prg from local to NC (use DefRegiConn param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        private short DownloadPrg(ushort commID, int regiID, short pathNo, string filePath, bool overWrite, string chgPrgName = "")
        {
            short cncType;
            string ip;
            ushort port;
            short ret;

            if ((ret = GetCommParam(regiID, out ip, out port, out cncType)) != Constant.EW_OK)
            {
                return ret;
            }
            return DownloadPrg(commID, ip, port, cncType, pathNo, filePath, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download single prg from local to NC (use given param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        private short DownloadPrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string filePath, bool overWrite, string chgPrgName = "")
        {
            short sRet;
            ushort hndl = 0;

            try
            {
                //try to connect with fanuc focas
                if ((sRet = Connect(commID, ip, port, timeout, ncType, out hndl)) != Constant.EW_OK)
                {
                    return sRet;
                }

                sRet = DownloadPrg(commID, hndl, ncType, pathNo, filePath, overWrite, chgPrgName, 1, 100);
                DoLog(commID, hndl, sRet, System.Reflection.MethodBase.GetCurrentMethod().Name, $"pathNo={pathNo} overWrite={overWrite} filePath={filePath} chgPrgname={chgPrgName}");
                return sRet;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        private short DownloadPrg(ushort commID, ushort hndl, short ncType, short pathNo, string filePath, bool overWrite, string chgPrgName = "", short progS = 0, short progE = 0)
        {
            short sRet;
            List<string> prgStr;

            if ((sRet = ReadData(filePath, out prgStr)) != Constant.EW_OK)
            {
                return sRet;
            }

            if (ncType == NcMat2 || ncType == NcMat4)
            {
                bool notPrgStr;

                if ((sRet = GetPathNoM(prgStr, out pathNo, out notPrgStr)) != Constant.EW_OK)
                {
                    return sRet;
                }

                if (notPrgStr)
                {
                    DoLog(commID, hndl, PrgStrNotPrgStrErr, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                    return PrgStrNotPrgStrErr;
                }

                //add prg name
                prgStr.Insert(0, Path.GetFileName(filePath));
            }

            return DownloadPrgStr(commID, hndl, ncType, pathNo, prgStr, overWrite, chgPrgName, progS, progE);
        }

        #endregion

        #region Download prg in data

        /// <summary>
        /// Download single prg (String) to NC (use DefRegiConn param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="prgStr">String data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPrgData(ushort commID, int regiID, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName)
        {
            return DownloadPrgStr(commID, regiID, pathNo, prgStr, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download single prg (String) to NC (use given param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="prgStr">String data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPrgData(ushort commID, string ip, ushort port, short ncType, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName)
        {
            return DownloadPrgStr(commID, ip, port, ncType, pathNo, prgStr, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download single prg (String) to NC (use DefRegiConn param) - async
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="prgStr">String data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPrgDataAsync(ushort commID, int regiID, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName)
        {
            return await Task.Run(() => DownloadPrgStr(commID, regiID, pathNo, prgStr, overWrite, chgPrgName));
        }

        /// <summary>
        /// Download single prg (String) to NC (use given param) - async
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="prgStr">String data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPrgDataAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName)
        {
            return await Task.Run(() => DownloadPrgStr(commID, ip, port, ncType, pathNo, prgStr, overWrite, chgPrgName));
        }

        /// <summary>
        /// Download single prg (String) to NC (use DefRegiConn param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="prgStr">String data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        private short DownloadPrgStr(ushort commID, int regiID, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName = "")
        {
            short cncType;
            string ip;
            ushort port;
            short ret;

            if ((ret = GetCommParam(regiID, out ip, out port, out cncType)) != Constant.EW_OK)
            {
                return ret;
            }
            return DownloadPrgStr(commID, ip, port, cncType, pathNo, prgStr, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download single prg (String) to NC (use given param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="pathNo">NC path</param>
        /// <param name="prgStr">String data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        private short DownloadPrgStr(ushort commID, string ip, ushort port, short ncType, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName = "")
        {
            short sRet;
            ushort hndl = 0;

            try
            {
                //try to connect with fanuc focas
                if ((sRet = Connect(commID, ip, port, timeout, ncType, out hndl)) != Constant.EW_OK)
                {
                    return sRet;
                }

                sRet = DownloadPrgStr(commID, hndl, ncType, pathNo, prgStr, overWrite, chgPrgName, 1, 100);
                DoLog(commID, hndl, sRet, System.Reflection.MethodBase.GetCurrentMethod().Name, $"pathNo={pathNo} overWrite={overWrite} chgPrgName={chgPrgName}");
                return sRet;

            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        private short DownloadPrgStr(ushort commID, ushort hndl, short ncType, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName = ""
            , short progS = 0, short progE = 0)
        {
            short sRet;

            //write prgstr to nc
            if (ncType == NcFs160 || ncType == NcFs180)
            {
                //check fs 18i grp
                bool isFs18GrpE;
                if ((sRet = IsFs18Grp(commID, hndl, out isFs18GrpE)) != Constant.EW_OK)
                {
                    return sRet;
                }

                if ((sRet = DownloadPrgFMulti(commID, hndl, isFs18GrpE, pathNo, prgStr, overWrite, chgPrgName, progS, progE)) != Constant.EW_OK)
                {
                    return sRet;
                }
            }
            else
            {
                if ((sRet = DownloadPrgM(commID, hndl, pathNo, prgStr, overWrite, progS, progE)) != Constant.EW_OK)
                {
                    return sRet;
                }
            }
            return Constant.EW_OK;
        }

        #endregion

        #region Download PA Data

        /// <summary>
        /// Download PA (multiple prg - 1n1 file) to NC (use DefRegiConn param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="prgStr">list of prgs data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPAData(ushort commID, int regiID, List<List<string>> prgStr, bool overWrite)
        {
            return DownloadPAData(commID, regiID, prgStr, overWrite);
        }

        /// <summary>
        /// Download PA (multiple prg - 1n1 file) to NC (use given param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="prgStr">list of prgs data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPAData(ushort commID, string ip, ushort port, short ncType, List<List<string>> prgStr, bool overWrite)
        {
            return DownloadPAData(commID, ip, port, ncType, prgStr, overWrite);
        }

        /// <summary>
        /// Download PA (multiple prg - 1n1 file) to NC (use DefRegiConn param) - async
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="prgStr">list of prgs data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPADataAsync(ushort commID, int regiID, List<List<string>> prgStr, bool overWrite)
        {
            return await Task.Run(() => DownloadPAData(commID, regiID, prgStr, overWrite));
        }

        /// <summary>
        /// Download PA (multiple prg - 1n1 file) to NC (use given param) - async
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="prgStr">list of prgs data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPADataAsync(ushort commID, string ip, ushort port, short ncType, List<List<string>> prgStr, bool overWrite)
        {
            return await Task.Run(() => DownloadPAData(commID, ip, port, ncType, prgStr, overWrite));
        }

        /// <summary>
        /// Download PA (multiple prg - 1n1 file) to NC (use DefRegiConn param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="prgStr">list of prgs data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <returns></returns>
        private short DownloadPAData(ushort commID, int regiID, List<List<string>> prgStr, bool overWrite)
        {
            short cncType;
            string ip;
            ushort port;
            short ret;

            if ((ret = GetCommParam(regiID, out ip, out port, out cncType)) != Constant.EW_OK)
            {
                return ret;
            }
            return DownloadPAData(commID, ip, port, cncType, prgStr, overWrite);
        }

        /// <summary>
        /// Download PA (multiple prg - 1n1 file) to NC (use given param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="prgStr">list of prgs data</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <returns></returns>
        private short DownloadPAData(ushort commID, string ip, ushort port, short ncType, List<List<string>> prgStr, bool overWrite)
        {
            short sRet;
            ushort hndl = 0;

            try
            {
                //try to connect with fanuc focas
                if ((sRet = Connect(commID, ip, port, timeout, ncType, out hndl)) != Constant.EW_OK)
                {
                    return sRet;
                }

                sRet = DownloadPAData(commID, hndl, ncType, prgStr, overWrite, 1, 100);
                DoLog(commID, hndl, sRet, System.Reflection.MethodBase.GetCurrentMethod().Name, $"overWrite={overWrite}");
                return sRet;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        private short DownloadPAData(ushort commID, ushort hndl, short ncType, List<List<string>> prgStr, bool overWrite
            , short progS = 0, short progE = 0)
        {
            if(prgStr.Count < 1)
            {
                return UndefinedErr;
            }

            short sRet;
            double frangeMs = ((double)progE - (double)progS) / prgStr.Count;
            double pS = (double)progS;
            double pE = pS + frangeMs;

            for (int i = 0; i < prgStr.Count; i++)
            {
                if ((sRet = DownloadPrgStr(commID, hndl, ncType, (short)(i + 1), prgStr[i], overWrite, "", (short)pS, (short)pE)) != Constant.EW_OK)
                {
                    return sRet;
                }

                pS = pE;
                pE = pE + frangeMs;
            }
            return Constant.EW_OK;
        }

        #endregion

        #region Download program (path from prg data)

        /// <summary>
        /// Download prg from local to NC (use DefRegiConn param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPrg(ushort commID, int regiID, string filePath, bool overWrite, string chgPrgName)
        {
            return DownloadPrg(commID, regiID, filePath, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download prg from local to NC (given param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        short ICncComm.CncDownloadPrg(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, string chgPrgName)
        {
            return DownloadPrg(commID, ip, port, ncType, filePath, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download prg from local to NC (use DefRegiConn param) - async
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPrgAsync(ushort commID, int regiID, string filePath, bool overWrite, string chgPrgName)
        {
            return await Task.Run(() => DownloadPrg(commID, regiID, filePath, overWrite, chgPrgName));
        }

        /// <summary>
        /// Download prg from local to NC (given param) - async
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        async Task<short> ICncComm.CncDownloadPrgAsync(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, string chgPrgName)
        {
            return await Task.Run(() => DownloadPrg(commID, ip, port, ncType, filePath, overWrite, chgPrgName));
        }

        /// <summary>
        /// Download prg from local to NC (use DefRegiConn param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="regiID">id connection param</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        private short DownloadPrg(ushort commID, int regiID, string filePath, bool overWrite, string chgPrgName = "")
        {
            short cncType;
            string ip;
            ushort port;
            short ret;

            if ((ret = GetCommParam(regiID, out ip, out port, out cncType)) != Constant.EW_OK)
            {
                return ret;
            }
            return DownloadPrg(commID, ip, port, cncType, filePath, overWrite, chgPrgName);
        }

        /// <summary>
        /// Download prg from local to NC (use given param)
        /// </summary>
        /// <param name="commID">id request</param>
        /// <param name="ip">ip address</param>
        /// <param name="port">port number</param>
        /// <param name="ncType">type of NC</param>
        /// <param name="filePath">file path (local)</param>
        /// <param name="overWrite">overwrite file if already has in NC</param>
        /// <param name="chgPrgName">change prg name (empty string, if not change)</param>
        /// <returns></returns>
        private short DownloadPrg(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, string chgPrgName = "")
        {
            short sRet;
            ushort hndl = 0;

            try
            {
                //try to connect with fanuc focas
                if ((sRet = Connect(commID, ip, port, timeout, ncType, out hndl)) != Constant.EW_OK)
                {
                    return sRet;
                }

                sRet = DownloadPrg(commID, hndl, ncType, filePath, overWrite, chgPrgName, 1, 100);
                DoLog(commID, hndl, sRet, System.Reflection.MethodBase.GetCurrentMethod().Name, $"overWrite={overWrite} filePath={filePath} chgPrgName={chgPrgName}");
                return sRet;
            }
            finally
            {
                Disconnect(commID, ref hndl);
            }
        }

        #endregion
    }
}
