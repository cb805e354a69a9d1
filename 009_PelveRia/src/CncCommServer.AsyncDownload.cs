/*
 * Gives awaitable versions of the class's synchronous download operations for programs, parameters
 * and combined batches. Each method passes its arguments unchanged to a synchronous overload with
 * a matching name, runs it on the thread pool through Task.Run, and returns that overload's Int16
 * result, so the caller's thread is not blocked during the transfer. The overloads come in pairs:
 * one form names the controller by ip, port and ncType, and the other by a regiID. The "Str"
 * variants take content as string lists instead of a filePath. Any exception thrown by the
 * synchronous call surfaces when the returned task is awaited.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MibeVio;
using StarGate;
using Npgsql;
using System.ServiceModel;


namespace PelveRia
{
    public partial class CncCommServer : ICncComm
    {
        #region DownloadPrg - programa CNC download name change (O1234 -> O5678)
        /// <summary>
        /// Runs the DownloadPrg overload that takes pathNo on a pool thread and hands back its
        /// status code without translating it.
        /// </summary>
        public async Task<Int16> DownloadPrgAsync(UInt16 commID, String ip, UInt16 port, Int16 ncType, Int16 pathNo, String filePath, Boolean overWrite, String chgPrgName)
        {
            return await Task.Run(() => DownloadPrg(commID, ip, port, ncType, pathNo, filePath, overWrite, chgPrgName));
        }
        public async Task<Int16> DownloadPrgAsyncRegi(UInt16 commID, Int32 regiID, Int16 pathNo, String filePath, Boolean overWrite, String chgPrgName)
        {
            return await Task.Run(() => DownloadPrg(commID, regiID, pathNo, filePath, overWrite, chgPrgName));
        }

        /// <summary>
        /// Leaves out pathNo, so the lambda binds to the DownloadPrg overload that takes no path
        /// argument.
        /// </summary>
        public async Task<Int16> DownloadPrgAsync(UInt16 commID, String ip, UInt16 port, Int16 ncType, String filePath, Boolean overWrite, String chgPrgName)
        {
            return await Task.Run(() => DownloadPrg(commID, ip, port, ncType, filePath, overWrite, chgPrgName));
        }
        public async Task<Int16> DownloadPrgAsyncRegi(UInt16 commID, Int32 regiID, String filePath, Boolean overWrite, String chgPrgName)
        {
            return await Task.Run(() => DownloadPrg(commID, regiID, filePath, overWrite, chgPrgName));
        }

        /// <summary>
        /// The lambda captures prgStr by reference, so any change the caller makes to the list
        /// before the pool thread reads it can reach the download.
        /// </summary>
        public async Task<Int16> DownloadPrgAsyncStr(UInt16 commID, String ip, UInt16 port, Int16 ncType, Int16 pathNo, List<String> prgStr, Boolean overWrite, String chgPrgName)
        {
            return await Task.Run(() => DownloadPrgStr(commID, ip, port, ncType, pathNo, prgStr, overWrite, chgPrgName));
        }

        public async Task<Int16> DownloadPrgAsyncStrRegi(UInt16 commID, Int32 regiID, Int16 pathNo, List<String> prgStr, Boolean overWrite, String chgPrgName)
        {
            return await Task.Run(() => DownloadPrgStr(commID, regiID, pathNo, prgStr, overWrite, chgPrgName));
        }
        #endregion
        
        
        #region DownloadPA - parameter download
        /// <summary>
        /// Both parameter-download forms leave out pathNo and chgPrgName, unlike the program
        /// downloads above.
        /// </summary>
        public async Task<Int16> DownloadPAAsync(UInt16 commID, String ip, UInt16 port, Int16 ncType, String filePath, Boolean overWrite)
        {
            return await Task.Run(() => DownloadPA(commID, ip, port, ncType, filePath, overWrite));
        }
        public async Task<Int16> DownloadPAAsyncRegi(UInt16 commID, Int32 regiID, String filePath, Boolean overWrite)
        {
            return await Task.Run(() => DownloadPA(commID, regiID, filePath, overWrite));
        }

        public async Task<Int16> DownloadPAAsyncStr(UInt16 commID, String ip, UInt16 port, Int16 ncType, List<String> paStr, Boolean overWrite)
        {
            return await Task.Run(() => DownloadPAStr(commID, ip, port, ncType, paStr, overWrite));
        }
        public async Task<Int16> DownloadPAAsyncStrRegi(UInt16 commID, Int32 regiID, List<String> paStr, Boolean overWrite)
        {
            return await Task.Run(() => DownloadPAStr(commID, regiID, paStr, overWrite));
        }
        #endregion


        #region Prg & PA Batch Download
        /// <summary>
        /// Sends the nested list, named prgStr here, to DownloadPAData. Only the trailing 1 and the
        /// use of regiID instead of ip, port and ncType set it apart from DownloadPAPrgAsync.
        /// </summary>
        public async Task<Int16> DownloadPAPrgAsyncRegi1(UInt16 commID, Int32 regiID, List<List<String>> prgStr, Boolean overWrite)
        {
            return await Task.Run(() => DownloadPAData(commID, regiID, prgStr, overWrite));
        }
        public async Task<Int16> DownloadPAPrgAsync(UInt16 commID, String ip, UInt16 port, Int16 ncType, List<List<String>> prgStr, Boolean overWrite)
        {
            return await Task.Run(() => DownloadPAData(commID, ip, port, ncType, prgStr, overWrite));
        }
        #endregion
    }
}
