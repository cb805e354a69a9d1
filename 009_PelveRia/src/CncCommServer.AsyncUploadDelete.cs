/*
 * Wraps blocking CncCommServer transfer calls in Task-returning methods. Each one runs the
 * matching synchronous method on the thread pool with Task.Run, awaits it, and returns its short
 * status code, packed with any out value into LLStrResult, LStrResult or ByteResult. Every
 * operation comes as two overloads: one addresses the target by regiID, the other by ip, port and
 * ncType, and both forward their arguments unchanged. No state is kept here, and an exception
 * thrown by the underlying call surfaces at the await.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MibeVio;

namespace PelveRia
{
    /// <summary>
    /// A server for the MibeVio library
    /// </summary>
    public partial class CncCommServer : ICncComm
    {
        /// <summary>
        /// Upload PA file list
        /// </summary>
        public async Task<LLStrResult> UploadPAFileListAsync(ushort commID, int regiID, string prgName, long prgSize)
        {
            short result;
            // A lambda cannot assign this method's out parameter, so the captured local receives
            // UploadPAData's out value instead. The initializer is required because the compiler
            // cannot prove the lambda ran before prgStr is read below. After the await, prgStr
            // holds the list the call assigned.
            List<List<string>> prgStr = new List<List<string>>();
            result = await Task.Run(() =>
            {
                return UploadPAData(commID, regiID, prgName, out prgStr, prgSize);
            });
            // The status code is passed through without inspection, so a failure code still comes
            // back paired with whatever list the call assigned.
            return new LLStrResult(result, prgStr);
        }

        /// <summary>
        /// Upload PA file list
        /// </summary>
        public async Task<LLStrResult> UploadPAFileListAsync(ushort commID, string ip, ushort port, short ncType, string prgName, long prgSize)
        {
            short result;
            // Same capture pattern as the regiID overload; only the addressing arguments differ.
            List<List<string>> prgStr = new List<List<string>>();
            result = await Task.Run(() =>
            {
                return UploadPAData(commID, ip, port, ncType, prgName, out prgStr, prgSize);
            });
            return new LLStrResult(result, prgStr);
        }

        /// <summary>
        /// Upload PA string list
        /// </summary>
        public async Task<LStrResult> UploadPAStrAsync(ushort commID, int regiID, string prgName, long prgSize)
        {
            short result;
            // Receives the flat string list from UploadPAStr; as with prgStr above, the
            // initializer exists only to satisfy definite assignment.
            List<string> paStr = new List<string>();
            result = await Task.Run(() =>
            {
                return UploadPAStr(commID, regiID, prgName, out paStr, prgSize);
            });
            return new LStrResult(result, paStr);
        }

        /// <summary>
        /// Upload PA string list
        /// </summary>
        public async Task<LStrResult> UploadPAStrAsync(ushort commID, string ip, ushort port, short ncType, string prgName, long prgSize)
        {
            short result;
            // Same pattern as the regiID overload, addressed by ip, port and ncType.
            List<string> paStr = new List<string>();
            result = await Task.Run(() =>
            {
                return UploadPAStr(commID, ip, port, ncType, prgName, out paStr, prgSize);
            });
            return new LStrResult(result, paStr);
        }

        /// <summary>
        /// Upload PD file (Async)
        /// </summary>
        public async Task<short> UploadPAFileAsync(ushort commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns, string note)
        {
            // With no out value, the status code from UploadPD is awaited and returned directly.
            return await Task.Run(() =>
            {
                return UploadPD(commID, regiID, filePath, overWrite, trnsData, optTrns, note);
            });
        }

        /// <summary>
        /// Upload PD file (Async)
        /// </summary>
        public async Task<short> UploadPAFileAsync(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns, string note)
        {
            return await Task.Run(() =>
            {
                return UploadPD(commID, ip, port, ncType, filePath, overWrite, trnsData, optTrns, note);
            });
        }

        /// <summary>
        /// Upload PD string (Async)
        /// </summary>
        public async Task<LStrResult> UploadPAStrAsync(ushort commID, int regiID, byte trnsData, byte optTrns, string afStr, string note)
        {
            short result;
            // This overload shares the UploadPAStrAsync name with the prgName overloads and
            // differs only by its parameter list (trnsData, optTrns, afStr, note). It calls
            // UploadPDStr rather than UploadPAStr.
            List<string> pdStr = new List<string>();
            result = await Task.Run(() =>
            {
                return UploadPDStr(commID, regiID, trnsData, optTrns, afStr, note, out pdStr);
            });
            return new LStrResult(result, pdStr);
        }

        /// <summary>
        /// Upload PD string (Async)
        /// </summary>
        public async Task<LStrResult> UploadPAStrAsync(ushort commID, string ip, ushort port, short ncType, byte trnsData, byte optTrns, string afStr, string note)
        {
            short result;
            List<string> pdStr = new List<string>();
            result = await Task.Run(() =>
            {
                return UploadPDStr(commID, ip, port, ncType, trnsData, optTrns, afStr, note, out pdStr);
            });
            return new LStrResult(result, pdStr);
        }

        /// <summary>
        /// Get PD support info (Async)
        /// </summary>
        public async Task<ByteResult> GetSupportPDAsync(ushort commID, int regiID)
        {
            // info starts at 0 for definite assignment and is replaced by the byte GetSupportPD
            // writes through its out parameter.
            byte info = 0;
            short result;
            result = await Task.Run(() =>
            {
                return GetSupportPD(commID, regiID, out info);
            });
            // The byte is returned alongside the status code; this method does not interpret
            // either value.
            return new ByteResult(result, info);
        }

        /// <summary>
        /// Get PD support info (Async)
        /// </summary>
        public async Task<ByteResult> GetSupportPDAsync(ushort commID, string ip, ushort port, short ncType)
        {
            byte info = 0;
            short result;
            result = await Task.Run(() =>
            {
                return GetSupportPD(commID, ip, port, ncType, out info);
            });
            return new ByteResult(result, info);
        }

        /// <summary>
        /// Delete program (Async)
        /// </summary>
        public async Task<short> DeletePrgAsync(ushort commID, int regiID, short pathNo, string prgName)
        {
            // DeletePrg's status code is awaited and returned unchanged, and pathNo and prgName
            // pass straight through.
            short result = await Task.Run(() =>
            {
                return DeletePrg(commID, regiID, pathNo, prgName);
            });
            return result;
        }

        /// <summary>
        /// Delete program (Async)
        /// </summary>
        public async Task<short> DeletePrgAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName)
        {
            // Identical to the regiID overload apart from how the target is addressed.
            short result = await Task.Run(() =>
            {
                return DeletePrg(commID, ip, port, ncType, pathNo, prgName);
            });
            return result;
        }
    }
}
