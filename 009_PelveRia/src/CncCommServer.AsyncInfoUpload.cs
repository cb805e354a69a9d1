/*
 * Runs blocking CNC calls for program lists, main-program names and program uploads on the thread
 * pool through Task.Run, so callers can await them. Each call's short return code and its out
 * values are packed into a result object, or for file uploads the code is returned alone. Every
 * operation comes in two overloads: one addresses the machine by commID and regiID, the other by
 * commID, ip, port and ncType. No state is shared between these methods.
 */
using MibeVio;
using System;
using System.Collections.Generic;
using Npgsql;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading.Tasks;
using StarGate.DeviceModel;
using StarGate.CNC.FwLibNS;

namespace PelveRia
{
    /// <summary>
    /// cnc 通信服务(通信层)
    /// </summary>
    public partial class CncCommServer : ICncComm
    {
        #region 获取数据
        public async Task<PrgListPAResult> GetPathNumPrgListPA_TaskAsync(ushort commID, string ip, ushort port, short ncType)
        {
            // The locals need starting values because the compiler cannot tell that the lambda
            // runs before they are read below. The out arguments overwrite them once the call
            // returns.
            short pathNum = 0;
            List<MltPrgInfo> paList = new List<MltPrgInfo>();
            List<List<PrgInfo>> prgList = new List<List<PrgInfo>>();
            // The await ensures the out values are written before the result is built. If the call
            // throws, the exception surfaces here and no result object is created.
            short ret = await Task.Run(() => GetPrgListPA(commID, ip, port, ncType, out pathNum, out paList, out prgList));
            return new PrgListPAResult(ret, pathNum, paList, prgList);
        }

        /// <summary>
        /// The registration-ID overload. The regiID-versus-ip/port/ncType pattern repeats for each
        /// operation below.
        /// </summary>
        public async Task<McnPrgInfoResult> GetPrgListMcn_TaskAsync(ushort commID, int regiID)
        {
            McnPrgInfo prgInf = new McnPrgInfo();
            short ret = await Task.Run(() => GetPrgListMcn(commID, regiID, out prgInf));
            return new McnPrgInfoResult(ret, prgInf);
        }

        public async Task<McnPrgInfoResult> GetPrgListMcn_IP_TaskAsync(ushort commID, string ip, ushort port, short ncType)
        {
            McnPrgInfo prgInf = new McnPrgInfo();
            short ret = await Task.Run(() => GetPrgListMcn(commID, ip, port, ncType, out prgInf));
            return new McnPrgInfoResult(ret, prgInf);
        }

        public async Task<MainPrgAllResult> GetMainPrgName_TaskAsync(ushort commID, int regiID)
        {
            short pathNum = 0;
            List<string> mainPrg = new List<string>();
            // The mainPrg list passed in is replaced by whatever the out argument assigns.
            short ret = await Task.Run(() => GetMainPrgName(commID, regiID, out pathNum, out mainPrg));
            return new MainPrgAllResult(ret, pathNum, mainPrg);
        }

        public async Task<MainPrgAllResult> GetMainPrgName_IP_TaskAsync(ushort commID, string ip, ushort port, short ncType)
        {
            short pathNum = 0;
            List<string> mainPrg = new List<string>();
            short ret = await Task.Run(() => GetMainPrgName(commID, ip, port, ncType, out pathNum, out mainPrg));
            return new MainPrgAllResult(ret, pathNum, mainPrg);
        }
        #endregion
        #region Upload_DownLoad
        /// <summary>
        /// The short return code from UploadPrg is passed back unchanged. A caller gets the same
        /// code it would get from calling UploadPrg directly, only without blocking.
        /// </summary>
        public async Task<short> UploadPrgTaskAsync(ushort commID, int regiID, short pathNo, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return await Task.Run(() => UploadPrg(commID, regiID, pathNo, prgName, folderPath, overWrite, prgSize));
        }

        public async Task<short> UploadPrgTaskAsync_IP(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return await Task.Run(() => UploadPrg(commID, ip, port, ncType, pathNo, prgName, folderPath, overWrite, prgSize));
        }

        public async Task<LStrResult> UploadPrgStrTaskAsync(ushort commID, int regiID, short pathNo, string prgName, long prgSize)
        {
            // The starting 0 is always replaced by the awaited return code.
            short ret = 0;
            List<string> prgStr = new List<string>();
            // prgStr is captured by the lambda and filled through out, so it is read only after
            // the await completes.
            ret = await Task.Run(() => UploadPrgStr(commID, regiID, pathNo, prgName, out prgStr, prgSize));
            return new LStrResult(ret, prgStr);
        }

        public async Task<LStrResult> UploadPrgStrTaskAsync_IP(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, long prgSize)
        {
            short ret = 0;
            List<string> prgStr = new List<string>();
            ret = await Task.Run(() => UploadPrgStr(commID, ip, port, ncType, pathNo, prgName, out prgStr, prgSize));
            return new LStrResult(ret, prgStr);
        }

        /// <summary>
        /// Unlike UploadPrg, this call takes no pathNo argument. The other arguments are forwarded
        /// in the same order.
        /// </summary>
        public async Task<short> UploadPATaskAsync(ushort commID, int regiID, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return await Task.Run(() => UploadPA(commID, regiID, prgName, folderPath, overWrite, prgSize));
        }

        public async Task<short> UploadPATaskAsync_IP(ushort commID, string ip, ushort port, short ncType, string prgName, string folderPath, bool overWrite, long prgSize)
        {
            return await Task.Run(() => UploadPA(commID, ip, port, ncType, prgName, folderPath, overWrite, prgSize));
        }
        #endregion
    }
}
