/*
 * Exposes the service's blocking operations as awaitable calls, and supplies two comparers that
 * order PrgInfo items by name. Each async method runs its synchronous counterpart (GetCommId,
 * FreeCommId, GetHandle, GetPrgList, GetPrgListPA) inside Task.Run, so the caller's thread is not
 * held while that work runs. The synchronous call's short status is then packed, together with its
 * out values, into one result object. Handle and program-list operations come in two overloads:
 * one addressed by a registered ID, the other by IP, port and NC type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using MibeVio;

namespace PelveRia
{
    /// <summary>
    /// サービス契約「ICncComm」を実装する
    /// </summary>
    public partial class CncCommServer : ICncComm
    {
        #region "[deligate関数]"
        /// <summary>
        /// 名前比較
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static int ComparePrgForName(PrgInfo a, PrgInfo b)
        {
            // Ordinal, case-insensitive comparison with the Comparison<PrgInfo> shape that
            // List.Sort accepts. A negative result puts a first; for example, "o0010" against
            // "O0020" is negative, and "O0010" against "o0010" is 0. As with string.Compare, a
            // null name sorts before any non-null name.
            return string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 名前比較（一覧用）
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static int ComparePrgListForName(PrgInfo a, PrgInfo b)
        {
            // Applies the same ordering rule as ComparePrgForName, so both comparers sort any list
            // identically.
            return string.Compare(a.name, b.name, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region "[非同期関数]"
        /// <summary>
        /// 通信ID取得（非同期）
        /// </summary>
        /// <returns></returns>
        public async Task<UshortResult> GetCommIdAsync()
        {
            // Out arguments cannot be read once the lambda ends, so a captured local receives the
            // value. It must be initialised because the compiler cannot prove the lambda has
            // assigned it before it is read after the await.
            ushort id = 0;
            // Awaiting the task means id is read only after GetCommId has returned and written to
            // it.
            short ret = await Task.Run<short>(() => GetCommId(out id));
            // The status code and the ID travel together, so callers should check ret before they
            // trust id.
            return new UshortResult(ret, id);
        }

        /// <summary>
        /// 通信ID解放（非同期）
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<short> FreeCommIdAsync(ushort id)
        {
            // The wrapper returns 0 whatever FreeCommId does internally; only an exception thrown
            // inside it reaches the caller, through the awaited task.
            return await Task.Run<short>(() =>
            {
                FreeCommId(id);
                return (short)0;
            });
        }

        /// <summary>
        /// ハンドル取得（非同期・登録ID指定）
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="regiID"></param>
        /// <returns></returns>
        public async Task<UshortResult> GetHandleAsync(ushort commID, int regiID)
        {
            ushort h = 0;
            // Uses the same captured-local pattern as GetCommIdAsync; h keeps 0 unless GetHandle
            // assigns it.
            short ret = await Task.Run<short>(() => GetHandle(commID, regiID, out h));
            return new UshortResult(ret, h);
        }

        /// <summary>
        /// ハンドル取得（非同期・IP指定）
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="ncType"></param>
        /// <returns></returns>
        public async Task<UshortResult> GetHandleAsync(ushort commID, string ip, ushort port, short ncType)
        {
            ushort h = 0;
            // This overload addresses the NC directly by ip, port and ncType instead of a
            // registered ID.
            short ret = await Task.Run<short>(() => GetHandle(commID, ip, port, ncType, out h));
            return new UshortResult(ret, h);
        }

        /// <summary>
        /// プログラム一覧取得（非同期・登録ID指定・系統指定）
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="regiID"></param>
        /// <param name="pathNo"></param>
        /// <returns></returns>
        public async Task<PrgListResult> GetPrgListAsync(ushort commID, int regiID, short pathNo)
        {
            // This empty list only satisfies definite assignment; GetPrgList's out parameter
            // replaces it with the list that is actually returned.
            List<PrgInfo> prgList = new List<PrgInfo>();
            short ret = await Task.Run<short>(() => GetPrgList(commID, regiID, pathNo, out prgList));
            return new PrgListResult(ret, prgList);
        }

        /// <summary>
        /// プログラム一覧取得（非同期・IP指定・系統指定）
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="ncType"></param>
        /// <param name="pathNo"></param>
        /// <returns></returns>
        public async Task<PrgListResult> GetPrgListAsync(ushort commID, string ip, ushort port, short ncType, short pathNo)
        {
            List<PrgInfo> prgList = new List<PrgInfo>();
            // The result carries the list produced by GetPrgList, even when ret reports a status
            // other than success.
            short ret = await Task.Run<short>(() => GetPrgList(commID, ip, port, ncType, pathNo, out prgList));
            return new PrgListResult(ret, prgList);
        }

        /// <summary>
        /// 全系統プログラム一覧取得（非同期・登録ID指定）
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="regiID"></param>
        /// <returns></returns>
        public async Task<PrgListAllResult> GetPrgListAllAsync(ushort commID, int regiID)
        {
            short pathNum = 0;
            List<List<PrgInfo>> prgList = new List<List<PrgInfo>>();
            // The two out arguments (a short and a nested list) select the GetPrgList overload
            // that fills pathNum and a list of lists, rather than the single-path overload.
            short ret = await Task.Run<short>(() => GetPrgList(commID, regiID, out pathNum, out prgList));
            return new PrgListAllResult(ret, pathNum, prgList);
        }

        /// <summary>
        /// 全系統プログラム一覧取得（非同期・IP指定）
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="ncType"></param>
        /// <returns></returns>
        public async Task<PrgListAllResult> GetPrgListAllAsync(ushort commID, string ip, ushort port, short ncType)
        {
            short pathNum = 0;
            List<List<PrgInfo>> prgList = new List<List<PrgInfo>>();
            // Works the same way as the registered-ID version, but passes ip, port and ncType to
            // GetPrgList.
            short ret = await Task.Run<short>(() => GetPrgList(commID, ip, port, ncType, out pathNum, out prgList));
            return new PrgListAllResult(ret, pathNum, prgList);
        }

        /// <summary>
        /// マルチプログラム一覧取得（非同期・登録ID指定）
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="regiID"></param>
        /// <returns></returns>
        public async Task<PrgListPAResult> GetPrgListPAAsync(ushort commID, int regiID)
        {
            short pathNum = 0;
            List<MltPrgInfo> paList = new List<MltPrgInfo>();
            List<List<PrgInfo>> prgList = new List<List<PrgInfo>>();
            // Besides the path count and nested program lists, GetPrgListPA also fills a list of
            // MltPrgInfo. All three outputs are passed on unchanged.
            short ret = await Task.Run<short>(() => GetPrgListPA(commID, regiID, out pathNum, out paList, out prgList));
            return new PrgListPAResult(ret, pathNum, paList, prgList);
        }

        /// <summary>
        /// マルチプログラム一覧取得（非同期・IP指定）
        /// </summary>
        /// <param name="commID"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="ncType"></param>
        /// <returns></returns>
        public async Task<PrgListPAResult> GetPrgListPAAsync(ushort commID, string ip, ushort port, short ncType)
        {
            short pathNum = 0;
            List<MltPrgInfo> paList = new List<MltPrgInfo>();
            List<List<PrgInfo>> prgList = new List<List<PrgInfo>>();
            // This IP-addressed overload returns its outputs in the same order as the
            // registered-ID version.
            short ret = await Task.Run<short>(() => GetPrgListPA(commID, ip, port, ncType, out pathNum, out paList, out prgList));
            return new PrgListPAResult(ret, pathNum, paList, prgList);
        }
        #endregion
    }
}
