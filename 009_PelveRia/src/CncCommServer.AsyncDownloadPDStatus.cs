/*
 * Exposes the server's download, mode, status, progress and cancel operations as awaitable methods
 * by running the matching synchronous methods of this partial class on the thread pool with
 * Task.Run. Most operations come in two overloads: one addresses the target by a registered ID,
 * the other by IP address, port and NC type. Status codes pass through unchanged, while out values
 * are read after the await and packed into result objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;

using StarGate;
using MibeVio;
using System.Threading.Tasks;

namespace PelveRia
{
    public partial class CncCommServer : ICncComm
    {
        /// <summary>
        /// Hands the call and its arguments unchanged to the synchronous overload on a pool thread,
        /// so the caller is not blocked while the strings are sent.
        /// </summary>
        public async Task<short> DownloadPAStrAsync(ushort commID, int regiID, List<string> paStr, bool overWrite)
        {
            return await Task.Run(() => DownloadPAStr(commID, regiID, paStr, overWrite));
        }

        public async Task<short> DownloadPAStrAsync(ushort commID, string ip, ushort port, short ncType, List<string> paStr, bool overWrite)
        {
            return await Task.Run(() => DownloadPAStr(commID, ip, port, ncType, paStr, overWrite));
        }

        public async Task<short> DownloadPDAsync(ushort commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns)
        {
            return await Task.Run(() => DownloadPD(commID, regiID, filePath, overWrite, trnsData, optTrns));
        }

        public async Task<short> DownloadPDAsync(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns)
        {
            return await Task.Run(() => DownloadPD(commID, ip, port, ncType, filePath, overWrite, trnsData, optTrns));
        }

        public async Task<short> DownloadPDStrAsync(ushort commID, int regiID, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns)
        {
            return await Task.Run(() => DownloadPDStr(commID, regiID, pdStr, overWrite, trnsData, optTrns));
        }

        public async Task<short> DownloadPDStrAsync(ushort commID, string ip, ushort port, short ncType, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns)
        {
            return await Task.Run(() => DownloadPDStr(commID, ip, port, ncType, pdStr, overWrite, trnsData, optTrns));
        }

        /// <summary>
        /// The mode is copied out inside the lambda and read only after the await, so it is filled
        /// in by the time ShortResult is built.
        /// </summary>
        public async Task<ShortResult> GetCncModeAsync(ushort commID, int regiID)
        {
            // The compiler cannot see that the lambda has run, so the local needs a value before
            // it is read at the return.
            short mode = -1;
            short status = await Task.Run(() => GetCncMode(commID, regiID, out mode));
            return new ShortResult(status, mode);
        }

        public async Task<ShortResult> GetCncModeAsync(ushort commID, string ip, ushort port, short ncType)
        {
            short mode = -1;
            short status = await Task.Run(() => GetCncMode(commID, ip, port, ncType, out mode));
            return new ShortResult(status, mode);
        }

        /// <summary>
        /// Gives the info object the same treatment as the mode, so the status and the filled
        /// McnStsInfo come back together.
        /// </summary>
        public async Task<McnStsInfoResult> GetMcnStsInfoAsync(ushort commID, int regiID)
        {
            var info = new McnStsInfo();
            var status = await Task.Run(() => GetMcnStsInfo(commID, regiID, out info));
            return new McnStsInfoResult(status, info);
        }

        public async Task<McnStsInfoResult> GetMcnStsInfoAsync(ushort commID, string ip, ushort port, short ncType)
        {
            var info = new McnStsInfo();
            var status = await Task.Run(() => GetMcnStsInfo(commID, ip, port, ncType, out info));
            return new McnStsInfoResult(status, info);
        }

        /// <summary>
        /// Progress and cancel use only the communication ID and no target address.
        /// </summary>
        public async Task<short> GetProgressAsync(ushort commID)
        {
            return await Task.Run(() => GetProgress(commID));
        }

        public async Task<short> SetCancelAsync(ushort commID)
        {
            return await Task.Run(() => SetCancel(commID));
        }
    }
}
