/*
 * Declares a WCF service contract for working with CNC machines: getting and freeing communication
 * IDs, getting handles, listing, transferring and deleting programs, reading machine state, and
 * polling or cancelling work. Most operations exist four times, as a synchronous and an Async form
 * for each of two ways of naming the machine: a registered int ID, or an IP address, port and NC
 * type. Most synchronous forms return a short and pass their data back through out parameters. The
 * Async forms return a Task of a result type instead, because a Task-returning call cannot fill an
 * out parameter after it completes. Every operation except GetCommId and its Async form takes a
 * ushort first, the same type GetCommId hands out and FreeCommId takes back.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace MibeVio
{
    /// <summary>
    /// Every member carries an explicit OperationContract Name because WCF needs a distinct name
    /// for each operation in a contract, and the C# overloads here share method names. Clients bind
    /// to the Name strings, not to the method names, so editing a Name breaks every client built
    /// against it.
    /// </summary>
    [ServiceContract]
    public interface ICncComm
    {
        //═════════════════════ 通信ＩＤ関連 ═════════════════════
        [OperationContract(Name = "GetCommId")]
        short GetCommId(out ushort id);
        /// <summary>
        /// Returns the ID wrapped in UshortResult, the same result type the CncGetHandle Async
        /// forms use, in place of the out parameter of the synchronous form.
        /// </summary>
        [OperationContract(Name = "GetCommIdAsync")]
        Task<UshortResult> GetCommIdAsync();

        /// <summary>
        /// Takes back an ID of the kind GetCommId produces. This synchronous form returns nothing.
        /// </summary>
        [OperationContract(Name = "FreeCommId")]
        void FreeCommId(ushort id);
        /// <summary>
        /// Unlike its synchronous twin, this form yields a short, so a caller that wants a return
        /// value from freeing an ID has to use the Async form.
        /// </summary>
        [OperationContract(Name = "FreeCommIdAsync")]
        Task<short> FreeCommIdAsync(ushort id);


        //═════════════════════ 通信用 CNC ハンドル関連 ═════════════════════
        [OperationContract(Name = "CncGetHandleByIP")]
        short CncGetHandle(ushort commID, string ip, ushort port, short ncType, out ushort hndl);
		/// <summary>
		/// Names the machine by a single int registration ID in place of the ip, port and ncType of
		/// the overload above. The two share a C# method name and differ only in parameters, which
		/// is why their wire names end in ByIP and ByID.
		/// </summary>
		[OperationContract(Name = "CncGetHandleByID")]
        short CncGetHandle(ushort commID, int regiID, out ushort hndl);

        /// <summary>
        /// The handle comes back inside UshortResult. C# callers choose between the ByIP and ByID
        /// Async overloads only by the arguments they pass.
        /// </summary>
        [OperationContract(Name = "CncGetHandleByIPAsync")]
        Task<UshortResult> CncGetHandleAsync(ushort commID, string ip, ushort port, short ncType);
        /// <summary>
        /// The ByID Async form takes just commID and regiID, the same inputs as its synchronous
        /// form minus the out handle.
        /// </summary>
        [OperationContract(Name = "CncGetHandleByIDAsync")]
        Task<UshortResult> CncGetHandleAsync(ushort commID, int regiID);


        //═════════════════════ 現パス名総／数取得関連 ═════════════════════
        [OperationContract(Name = "CncGetPrgListByID")]
        short CncGetPrgList(ushort commID, int regiID, short pathNo, out List<PrgInfo> prgList);
        /// <summary>
        /// This is the same query as the ByID overload above, with the machine named by address.
        /// Every ByIP member in the contract takes ip, port and ncType in that order, directly
        /// after commID and ahead of the operation's own parameters.
        /// </summary>
        [OperationContract(Name = "CncGetPrgListByIP")]
        short CncGetPrgList(ushort commID, string ip, ushort port, short ncType, short pathNo, out List<PrgInfo> prgList);
        /// <summary>
        /// The Async forms take the same inputs without the out list and return PrgListResult.
        /// </summary>
        [OperationContract(Name = "CncGetPrgListByIDAsync")]
        Task<PrgListResult> CncGetPrgListAsync(ushort commID, int regiID, short pathNo);
        /// <summary>
        /// The ByIP Async form keeps pathNo as its last input, just like its synchronous form.
        /// </summary>
        [OperationContract(Name = "CncGetPrgListByIPAsync")]
        Task<PrgListResult> CncGetPrgListAsync(ushort commID, string ip, ushort port, short ncType, short pathNo);

        /// <summary>
        /// Unlike CncGetPrgList, this takes no pathNo. It returns a count in pathNum and a nested
        /// list of PrgInfo rather than one flat list.
        /// </summary>
        [OperationContract(Name = "CncGetPrgListAllByID")]
        short CncGetPrgListAll(ushort commID, int regiID, out short pathNum, out List<List<PrgInfo>> prgList);
        /// <summary>
        /// This is the address-based twin, with the same two out values as the ByID form above.
        /// </summary>
        [OperationContract(Name = "CncGetPrgListAllByIP")]
        short CncGetPrgListAll(ushort commID, string ip, ushort port, short ncType, out short pathNum, out List<List<PrgInfo>> prgList);
        /// <summary>
        /// The Async forms return PrgListAllResult, which has to carry both pathNum and the nested
        /// list.
        /// </summary>
        [OperationContract(Name = "CncGetPrgListAllByIDAsync")]
        Task<PrgListAllResult> CncGetPrgListAllAsync(ushort commID, int regiID);
        [OperationContract(Name = "CncGetPrgListAllByIPAsync")]
        Task<PrgListAllResult> CncGetPrgListAllAsync(ushort commID, string ip, ushort port, short ncType);

        /// <summary>
        /// Returns three values at once: pathNum, a flat list of MltPrgInfo and a nested list of
        /// PrgInfo. Its Async forms bundle all three into PrgListPAResult.
        /// </summary>
        [OperationContract(Name = "CncGetPAListByID")]
        short CncGetPAList(ushort commID, int regiID, out short pathNum, out List<MltPrgInfo> paList, out List<List<PrgInfo>> pList);
        /// <summary>
        /// The ByIP form has the same three out parameters, after ip, port and ncType.
        /// </summary>
        [OperationContract(Name = "CncGetPAListByIP")]
        short CncGetPAList(ushort commID, string ip, ushort port, short ncType, out short pathNum, out List<MltPrgInfo> paList, out List<List<PrgInfo>> pList);
        /// <summary>
        /// The Async forms take only the machine-naming inputs, because every value this query
        /// produces travels back in the result.
        /// </summary>
        [OperationContract(Name = "CncGetPAListByIDAsync")]
        Task<PrgListPAResult> CncGetPAListAsync(ushort commID, int regiID);
        [OperationContract(Name = "CncGetPAListByIPAsync")]
        Task<PrgListPAResult> CncGetPAListAsync(ushort commID, string ip, ushort port, short ncType);

        //═════════════════════ プログラム情報取得関連 ═════════════════════
        [OperationContract(Name = "CncGetPrgListMcnByID")]
        short CncGetPrgListMcn(ushort commID, int regiID, out McnPrgInfo prgInf);
        /// <summary>
        /// Returns a single McnPrgInfo rather than a list, and takes no path number.
        /// </summary>
        [OperationContract(Name = "CncGetPrgListMcnByIP")]
        short CncGetPrgListMcn(ushort commID, string ip, ushort port, short ncType, out McnPrgInfo prgInf);
        /// <summary>
        /// The Async forms wrap that one McnPrgInfo in McnPrgInfoResult.
        /// </summary>
        [OperationContract(Name = "CncGetPrgListMcnByIDAsync")]
        Task<McnPrgInfoResult> CncGetPrgListMcnAsync(ushort commID, int regiID);
        [OperationContract(Name = "CncGetPrgListMcnByIPAsync")]
        Task<McnPrgInfoResult> CncGetPrgListMcnAsync(ushort commID, string ip, ushort port, short ncType);

        /// <summary>
        /// Takes no path number and yields pathNum together with one list of strings. The Async
        /// forms return both inside MainPrgAllResult.
        /// </summary>
        [OperationContract(Name = "CncGetMainPrgAllByID")]
        short CncGetMainPrgAll(ushort commID, int regiID, out short pathNum, out List<string> mainPrg);
        [OperationContract(Name = "CncGetMainPrgAllByIP")]
        short CncGetMainPrgAll(ushort commID, string ip, ushort port, short ncType, out short pathNum, out List<string> mainPrg);
        [OperationContract(Name = "CncGetMainPrgAllByIDAsync")]
        Task<MainPrgAllResult> CncGetMainPrgAllAsync(ushort commID, int regiID);
        [OperationContract(Name = "CncGetMainPrgAllByIPAsync")]
        Task<MainPrgAllResult> CncGetMainPrgAllAsync(ushort commID, string ip, ushort port, short ncType);


        //═════════════════════ プログラムアップロード命令 ═════════════════════
        [OperationContract(Name = "CncUploadPrgByID")]
        short CncUploadPrg(ushort commID, int regiID, short pathNo, string prgName, string folderPath, bool overWrite, Int64 prgSize = 0);
        /// <summary>
        /// prgSize defaults to 0 here and in every other overload that declares it. C# default
        /// values are written into the caller's code at compile time, so they apply only to callers
        /// that compile against this interface, and changing one does not reach callers that are
        /// already built.
        /// </summary>
        [OperationContract(Name = "CncUploadPrgByIP")]
        short CncUploadPrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, string folderPath, bool overWrite, Int64 prgSize = 0);
        /// <summary>
        /// The file-based Upload forms take a folder or file path plus an overWrite flag. The Data
        /// and Str forms return the content to the caller instead, so their Async forms carry it in
        /// a result type rather than a bare short.
        /// </summary>
        [OperationContract(Name = "CncUploadPrgByIDAsync")]
        Task<short> CncUploadPrgAsync(ushort commID, int regiID, short pathNo, string prgName, string folderPath, bool overWrite, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPrgByIPAsync")]
        Task<short> CncUploadPrgAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, string folderPath, bool overWrite, Int64 prgSize = 0);

        /// <summary>
        /// Returns the program content through prgStr as a list of strings instead of writing it to
        /// a folder. The Async forms return it in LStrResult, the same type CncUploadPAStr and
        /// CncUploadPDStr use.
        /// </summary>
        [OperationContract(Name = "CncUploadPrgDataByID")]
        short CncUploadPrgData(ushort commID, int regiID, short pathNo, string prgName, out List<string> prgStr, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPrgDataByIP")]
        short CncUploadPrgData(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, out List<string> prgStr, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPrgDataByIDAsync")]
        Task<LStrResult> CncUploadPrgDataAsync(ushort commID, int regiID, short pathNo, string prgName, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPrgDataByIPAsync")]
        Task<LStrResult> CncUploadPrgDataAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName, Int64 prgSize = 0);

        /// <summary>
        /// Like CncUploadPrg, but with no pathNo parameter.
        /// </summary>
        [OperationContract(Name = "CncUploadPAByID")]
        short CncUploadPA(ushort commID, int regiID, string prgName, string folderPath, bool overWrite, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPAByIP")]
        short CncUploadPA(ushort commID, string ip, ushort port, short ncType, string prgName, string folderPath, bool overWrite, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPAByIDAsync")]
        Task<short> CncUploadPAAsync(ushort commID, int regiID, string prgName, string folderPath, bool overWrite, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPAByIPAsync")]
        Task<short> CncUploadPAAsync(ushort commID, string ip, ushort port, short ncType, string prgName, string folderPath, bool overWrite, Int64 prgSize = 0);

        /// <summary>
        /// The content comes back one level deeper than in CncUploadPrgData, as a list of string
        /// lists. The Async forms use LLStrResult for it, and CncDownloadPAData accepts the same
        /// nested shape.
        /// </summary>
        [OperationContract(Name = "CncUploadPADataByID")]
        short CncUploadPAData(ushort commID, int regiID, string prgName, out List<List<string>> prgStr, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPADataByIP")]
        short CncUploadPAData(ushort commID, string ip, ushort port, short ncType, string prgName, out List<List<string>> prgStr, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPADataByIDAsync")]
        Task<LLStrResult> CncUploadPADataAsync(ushort commID, int regiID, string prgName, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPADataByIPAsync")]
        Task<LLStrResult> CncUploadPADataAsync(ushort commID, string ip, ushort port, short ncType, string prgName, Int64 prgSize = 0);

        /// <summary>
        /// Returns the program as one flat list of strings rather than the nested shape of
        /// CncUploadPAData. CncDownloadPAStr takes this flat shape back.
        /// </summary>
        [OperationContract(Name = "CncUploadPAStrByID")]
        short CncUploadPAStr(ushort commID, int regiID, string prgName, out List<string> paStr, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPAStrByIP")]
        short CncUploadPAStr(ushort commID, string ip, ushort port, short ncType, string prgName, out List<string> paStr, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPAStrByIDAsync")]
        Task<LStrResult> CncUploadPAStrAsync(ushort commID, int regiID, string prgName, Int64 prgSize = 0);
        [OperationContract(Name = "CncUploadPAStrByIPAsync")]
        Task<LStrResult> CncUploadPAStrAsync(ushort commID, string ip, ushort port, short ncType, string prgName, Int64 prgSize = 0);

        /// <summary>
        /// Takes no program name, only a filePath, overWrite, the two bytes trnsData and optTrns,
        /// and a note. Every other PD overload in the contract also takes those same two bytes.
        /// </summary>
        [OperationContract(Name = "CncUploadPDByID")]
        short CncUploadPD(ushort commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns, string note);
        [OperationContract(Name = "CncUploadPDByIP")]
        short CncUploadPD(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns, string note);
        [OperationContract(Name = "CncUploadPDByIDAsync")]
        Task<short> CncUploadPDAsync(ushort commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns, string note);
        [OperationContract(Name = "CncUploadPDByIPAsync")]
        Task<short> CncUploadPDAsync(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns, string note);

        /// <summary>
        /// Takes an afStr input besides note and returns its content through pdStr. The Async forms
        /// return that content in LStrResult.
        /// </summary>
        [OperationContract(Name = "CncUploadPDStrByID")]
        short CncUploadPDStr(ushort commID, int regiID, byte trnsData, byte optTrns, string afStr, string note, out List<string> pdStr);
        [OperationContract(Name = "CncUploadPDStrByIP")]
        short CncUploadPDStr(ushort commID, string ip, ushort port, short ncType, byte trnsData, byte optTrns, string afStr, string note, out List<string> pdStr);
        [OperationContract(Name = "CncUploadPDStrByIDAsync")]
        Task<LStrResult> CncUploadPDStrAsync(ushort commID, int regiID, byte trnsData, byte optTrns, string afStr, string note);
        [OperationContract(Name = "CncUploadPDStrByIPAsync")]
        Task<LStrResult> CncUploadPDStrAsync(ushort commID, string ip, ushort port, short ncType, byte trnsData, byte optTrns, string afStr, string note);


        //═════════════════════ プログラムダウンロード命令 ═════════════════════
        [OperationContract(Name = "CncDownloadPrgByID")]
        short CncDownloadPrg(ushort commID, int regiID, short pathNo, string filePath, bool overWrite, string chgPrgName = "");
        /// <summary>
        /// chgPrgName defaults to an empty string in every download overload that declares it. This
        /// follows the same compile-time default rule as prgSize.
        /// </summary>
        [OperationContract(Name = "CncDownloadPrgByIP")]
        short CncDownloadPrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string filePath, bool overWrite, string chgPrgName = "");
        [OperationContract(Name = "CncDownloadPrgByIDAsync")]
        Task<short> CncDownloadPrgAsync(ushort commID, int regiID, short pathNo, string filePath, bool overWrite, string chgPrgName = "");
        [OperationContract(Name = "CncDownloadPrgByIPAsync")]
        Task<short> CncDownloadPrgAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, string filePath, bool overWrite, string chgPrgName = "");

        /// <summary>
        /// Sends program content that the caller supplies as a list of strings, where
        /// CncDownloadPrg reads from filePath.
        /// </summary>
        [OperationContract(Name = "CncDownloadPrgDataByID")]
        short CncDownloadPrgData(ushort commID, int regiID, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName = "");
        [OperationContract(Name = "CncDownloadPrgDataByIP")]
        short CncDownloadPrgData(ushort commID, string ip, ushort port, short ncType, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName = "");
        [OperationContract(Name = "CncDownloadPrgDataByIDAsync")]
        Task<short> CncDownloadPrgDataAsync(ushort commID, int regiID, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName = "");
        [OperationContract(Name = "CncDownloadPrgDataByIPAsync")]
        Task<short> CncDownloadPrgDataAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, List<string> prgStr, bool overWrite, string chgPrgName = "");

        /// <summary>
        /// Same as CncDownloadPrg but without pathNo. C# tells these overloads apart only by their
        /// parameter lists, while WCF goes by the PathAuto wire names. A new overload therefore has
        /// to differ in parameters from all four existing synchronous CncDownloadPrg shapes and
        /// also needs its own Name.
        /// </summary>
        [OperationContract(Name = "CncDownloadPrgPathAutoByID")]
        short CncDownloadPrg(ushort commID, int regiID, string filePath, bool overWrite, string chgPrgName = "");
        /// <summary>
        /// Compared with its ByID twin, this replaces regiID with ip, port and ncType and keeps the
        /// optional chgPrgName last.
        /// </summary>
        [OperationContract(Name = "CncDownloadPrgPathAutoByIP")]
        short CncDownloadPrg(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, string chgPrgName = "");
        [OperationContract(Name = "CncDownloadPrgPathAutoByIDAsync")]
        Task<short> CncDownloadPrgAsync(ushort commID, int regiID, string filePath, bool overWrite, string chgPrgName = "");
        [OperationContract(Name = "CncDownloadPrgPathAutoByIPAsync")]
        Task<short> CncDownloadPrgAsync(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, string chgPrgName = "");

        /// <summary>
        /// Takes only a filePath and overWrite, with no path number and no rename parameter.
        /// </summary>
        [OperationContract(Name = "CncDownloadPAByID")]
        short CncDownloadPA(ushort commID, int regiID, string filePath, bool overWrite);
        [OperationContract(Name = "CncDownloadPAByIP")]
        short CncDownloadPA(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite);
        [OperationContract(Name = "CncDownloadPAByIDAsync")]
        Task<short> CncDownloadPAAsync(ushort commID, int regiID, string filePath, bool overWrite);
        [OperationContract(Name = "CncDownloadPAByIPAsync")]
        Task<short> CncDownloadPAAsync(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite);

        /// <summary>
        /// Takes the program as a flat list of strings, the shape CncUploadPAStr returns.
        /// </summary>
        [OperationContract(Name = "CncDownloadPAStrByID")]
        short CncDownloadPAStr(ushort commID, int regiID, List<string> paStr, bool overWrite);
        [OperationContract(Name = "CncDownloadPAStrByIP")]
        short CncDownloadPAStr(ushort commID, string ip, ushort port, short ncType, List<string> paStr, bool overWrite);
        [OperationContract(Name = "CncDownloadPAStrByIDAsync")]
        Task<short> CncDownloadPAStrAsync(ushort commID, int regiID, List<string> paStr, bool overWrite);
        [OperationContract(Name = "CncDownloadPAStrByIPAsync")]
        Task<short> CncDownloadPAStrAsync(ushort commID, string ip, ushort port, short ncType, List<string> paStr, bool overWrite);

        /// <summary>
        /// Takes the nested list-of-lists shape that CncUploadPAData returns.
        /// </summary>
        [OperationContract(Name = "CncDownloadPADataByID")]
        short CncDownloadPAData(ushort commID, int regiID, List<List<string>> prgStr, bool overWrite);
        [OperationContract(Name = "CncDownloadPADataByIP")]
        short CncDownloadPAData(ushort commID, string ip, ushort port, short ncType, List<List<string>> prgStr, bool overWrite);
        [OperationContract(Name = "CncDownloadPADataByIDAsync")]
        Task<short> CncDownloadPADataAsync(ushort commID, int regiID, List<List<string>> prgStr, bool overWrite);
        [OperationContract(Name = "CncDownloadPADataByIPAsync")]
        Task<short> CncDownloadPADataAsync(ushort commID, string ip, ushort port, short ncType, List<List<string>> prgStr, bool overWrite);

        /// <summary>
        /// Reads from filePath and passes the same trnsData and optTrns bytes as the PD upload
        /// overloads. Unlike CncUploadPD, it takes no note.
        /// </summary>
        [OperationContract(Name = "CncDownloadPDByID")]
        short CncDownloadPD(ushort commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns);
        [OperationContract(Name = "CncDownloadPDByIP")]
        short CncDownloadPD(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns);
        [OperationContract(Name = "CncDownloadPDByIDAsync")]
        Task<short> CncDownloadPDAsync(ushort commID, int regiID, string filePath, bool overWrite, byte trnsData, byte optTrns);
        [OperationContract(Name = "CncDownloadPDByIPAsync")]
        Task<short> CncDownloadPDAsync(ushort commID, string ip, ushort port, short ncType, string filePath, bool overWrite, byte trnsData, byte optTrns);

        /// <summary>
        /// Takes pdStr, the list shape CncUploadPDStr returns, along with overWrite and the two
        /// option bytes.
        /// </summary>
        [OperationContract(Name = "CncDownloadPDStrByID")]
        short CncDownloadPDStr(ushort commID, int regiID, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns);
        [OperationContract(Name = "CncDownloadPDStrByIP")]
        short CncDownloadPDStr(ushort commID, string ip, ushort port, short ncType, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns);
        [OperationContract(Name = "CncDownloadPDStrByIDAsync")]
        Task<short> CncDownloadPDStrAsync(ushort commID, int regiID, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns);
        [OperationContract(Name = "CncDownloadPDStrByIPAsync")]
        Task<short> CncDownloadPDStrAsync(ushort commID, string ip, ushort port, short ncType, List<string> pdStr, bool overWrite, byte trnsData, byte optTrns);


        /// <summary>
        /// The wire names are spelled CncDeletPrg while the C# method is CncDeletePrg. Clients bind
        /// to the Name strings, so they must use that spelling.
        /// </summary>
        [OperationContract(Name = "CncDeletPrgByID")]
        short CncDeletePrg(ushort commID, int regiID, short pathNo, string prgName);
        [OperationContract(Name = "CncDeletPrgByIP")]
        short CncDeletePrg(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName);
        /// <summary>
        /// The Async forms return only a short, since deleting produces no data.
        /// </summary>
        [OperationContract(Name = "CncDeletPrgByIDAsync")]
        Task<short> CncDeletePrgAsync(ushort commID, int regiID, short pathNo, string prgName);
        [OperationContract(Name = "CncDeletPrgByIPAsync")]
        Task<short> CncDeletePrgAsync(ushort commID, string ip, ushort port, short ncType, short pathNo, string prgName);




        //═════════════════════ CNC 情報取得関連 ═════════════════════
        [OperationContract(Name = "CncGetSupportPDByID")]
        short CncGetSupportPD(ushort commID, int regiID, out byte info);
        /// <summary>
        /// Reports a single byte through info. The Async forms wrap it in ByteResult.
        /// </summary>
        [OperationContract(Name = "CncGetSupportPDByIP")]
        short CncGetSupportPD(ushort commID, string ip, ushort port, short ncType, out byte info);
        [OperationContract(Name = "CncGetSupportPDByIDAsync")]
        Task<ByteResult> CncGetSupportPDAsync(ushort commID, int regiID);
        [OperationContract(Name = "CncGetSupportPDByIPAsync")]
        Task<ByteResult> CncGetSupportPDAsync(ushort commID, string ip, ushort port, short ncType);

        /// <summary>
        /// The mode comes back as a short through an out parameter, separate from the short the
        /// method returns, so the two values must not be mixed up. ShortResult carries the mode for
        /// the Async forms.
        /// </summary>
        [OperationContract(Name = "CncGetModeByID")]
        short CncGetMode(ushort commID, int regiID, out short mode);
        [OperationContract(Name = "CncGetModeByIP")]
        short CncGetMode(ushort commID, string ip, ushort port, short ncType, out short mode);
        [OperationContract(Name = "CncGetModeByIDAsync")]
        Task<ShortResult> CncGetModeAsync(ushort commID, int regiID);
        [OperationContract(Name = "CncGetModeByIPAsync")]
        Task<ShortResult> CncGetModeAsync(ushort commID, string ip, ushort port, short ncType);

        /// <summary>
        /// Fills a single McnStsInfo, and the Async forms return it inside McnStsInfoResult.
        /// </summary>
        [OperationContract(Name = "CncGetMcnStsInfoByID")]
        short CncGetMcnStsInfo(ushort commID, int regiID, out McnStsInfo info);
        [OperationContract(Name = "CncGetMcnStsInfoByIP")]
        short CncGetMcnStsInfo(ushort commID, string ip, ushort port, short ncType, out McnStsInfo info);
        [OperationContract(Name = "CncGetMcnStsInfoByIDAsync")]
        Task<McnStsInfoResult> CncGetMcnStsInfoAsync(ushort commID, int regiID);
        [OperationContract(Name = "CncGetMcnStsInfoByIPAsync")]
        Task<McnStsInfoResult> CncGetMcnStsInfoAsync(ushort commID, string ip, ushort port, short ncType);



        //═════════════════════ 処理中止命令 ═════════════════════
        [OperationContract(Name = "GetProgress")]
        short GetProgress(ushort commID);
        /// <summary>
        /// GetProgress takes nothing but the communication ID, so what it reports is tied to that
        /// ID rather than to a machine, path or program. Its Async form returns Task&lt;Int16&gt;,
        /// and Int16 is the same type as short.
        /// </summary>
        [OperationContract(Name = "GetProgressAsync")]
        Task<Int16> GetProgressAsync(ushort commID);

        /// <summary>
        /// Like GetProgress, Cancel takes only the communication ID, with no machine, path or
        /// program argument.
        /// </summary>
        [OperationContract(Name = "Cancel")]
        short Cancel(ushort commID);
        /// <summary>
        /// The Async form yields Int16, the same type as the short the synchronous Cancel returns.
        /// </summary>
        [OperationContract(Name = "CancelAsync")]
        Task<Int16> CancelAsync(ushort commID);
    }
}
