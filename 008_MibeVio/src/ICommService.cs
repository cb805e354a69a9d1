using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace MibeVio
{
    #region Data Conntractクラス
    /// <summary>
    /// プログラム情報取得処理結果
    /// </summary>
    [DataContract]
    public class PrgListResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }
        /// <summary>
        /// 処理結果
        /// prgList[path]
        /// </summary>
        [DataMember]
        public List<PrgInfo> prgList { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrgListResult()
        {
            // Without arguments the result means success with an empty list. Callers should still
            // check result before reading the list.
            result = Constants.Ok;
            prgList = new List<PrgInfo>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        /// <param name="prgList">プログラム情報</param>
        public PrgListResult(short result, List<PrgInfo> prgList)
        {
            this.result = result;
            // The caller's list is stored as is, not copied, and null is accepted.
            this.prgList = prgList;
        }
    }

    /// <summary>
    /// プログラム情報取得処理結果
    /// </summary>
    [DataContract]
    public class PrgListAllResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }
        /// <summary>
        /// パス数
        /// </summary>
        [DataMember]
        public short pathNum { get; set; }
        /// <summary>
        /// 処理結果
        /// prgList[path][main][sub]
        /// </summary>
        [DataMember]
        public List<List<PrgInfo>> prgList { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrgListAllResult()
        {
            // pathNum starts at 0, matching the empty outer list. The two are set independently,
            // so they are not checked against each other.
            result = Constants.Ok;
            pathNum = 0;
            prgList = new List<List<PrgInfo>>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="pathNum"></param>
        /// <param name="prgList"></param>
        public PrgListAllResult(short result, short pathNum, List<List<PrgInfo>> prgList)
        {
            this.result = result;
            this.pathNum = pathNum;
            // The nested list is stored by reference, and it is indexed as prgList[path] with the
            // programs for that path inside.
            this.prgList = prgList;
        }
    }

    /// <summary>
    /// マルチパスPA情報
    /// </summary>
    [DataContract]
    public class PrgListPAResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }
        /// <summary>
        /// パス数
        /// </summary>
        [DataMember]
        public short pathNum { get; set; }
        /// <summary>
        /// パワーアプリケーションリストPA情報
        /// </summary>
        [DataMember]
        public List<MltPrgInfo> paList { get; set; }

        /// <summary>
        /// プログラムリスト
        /// </summary>
        [DataMember]
        public List<List<PrgInfo>> prgList { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrgListPAResult()
        {
            // Both lists start empty so a default result serializes without null members.
            result = Constants.Ok;
            pathNum = 0;
            paList = new List<MltPrgInfo>();
            prgList = new List<List<PrgInfo>>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="pathNum"></param>
        /// <param name="paList"></param>
        /// <param name="prgList"></param>
        public PrgListPAResult(short result, short pathNum, List<MltPrgInfo> paList, List<List<PrgInfo>> prgList)
        {
            this.result = result;
            this.pathNum = pathNum;
            this.paList = paList;
            // Both lists are kept by reference. Callers that later change them will also change
            // this result until it is serialized.
            this.prgList = prgList;
        }
    }

    /// <summary>
    /// 工作機械プログラム情報取得処理結果
    /// </summary>
    [DataContract]
    public class McnPrgInfoResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }
        /// <summary>
        /// 工作機械プログラム情報
        /// </summary>
        [DataMember]
        public McnPrgInfo mcnPrgInfo { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public McnPrgInfoResult()
        {
            result = Constants.Ok;
            // The default carries an empty McnPrgInfo, whose members are themselves all non-null.
            mcnPrgInfo = new McnPrgInfo();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="mcnPrgInfo"></param>
        public McnPrgInfoResult(short result, McnPrgInfo mcnPrgInfo)
        {
            this.result = result;
            // mcnPrgInfo may be null here, unlike with the default constructor.
            this.mcnPrgInfo = mcnPrgInfo;
        }
    }

    /// <summary>
    /// メインプログラム取得処理結果
    /// </summary>
    [DataContract]
    public class MainPrgAllResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }
        /// <summary>
        /// パス数
        /// </summary>
        [DataMember]
        public short pathNum { get; set; }
        /// <summary>
        /// 処理結果
        /// mainPrgList[path]
        /// </summary>
        [DataMember]
        public List<string> mainPrg { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainPrgAllResult()
        {
            result = Constants.Ok;
            pathNum = 0;
            // The list is indexed by path, with one main program name per path.
            mainPrg = new List<string>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="pathNum"></param>
        /// <param name="mainPrg"></param>
        public MainPrgAllResult(short result, short pathNum, List<string> mainPrg)
        {
            this.result = result;
            this.pathNum = pathNum;
            // The list is stored by reference, and its count is not compared with pathNum.
            this.mainPrg = mainPrg;
        }
    }

    /// <summary>
    /// 工作機械ステータス情報取得処理結果
    /// </summary>
    [DataContract]
    public class McnStsInfoResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }
        /// <summary>
        /// 工作機械ステータス情報
        /// </summary>
        [DataMember]
        public McnStsInfo mcnStsInfo { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public McnStsInfoResult()
        {
            result = Constants.Ok;
            // The default status has mode NcNoConn, so an unfilled result reads as "not
            // connected".
            mcnStsInfo = new McnStsInfo();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="mcnStsInfo"></param>
        public McnStsInfoResult(short result, McnStsInfo mcnStsInfo)
        {
            this.result = result;
            // A null status is accepted and passed over the wire as is.
            this.mcnStsInfo = mcnStsInfo;
        }
    }

    /// <summary>
    /// Byte型戻り値
    /// </summary>
    [DataContract]
    public class ByteResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }

        /// <summary>
        /// 処理結果値
        /// </summary>
        [DataMember]
        public Byte value { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ByteResult()
        {
            result = Constants.Ok;
            // With Byte, value can only range from 0 to 255.
            value = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="value"></param>
        public ByteResult(short result, Byte value)
        {
            this.result = result;
            this.value = value;
        }
    }

    /// <summary>
    /// unsigned short型戻り値
    /// </summary>
    [DataContract]
    public class UshortResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }

        /// <summary>
        /// 処理結果値
        /// </summary>
        [DataMember]
        public ushort value { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UshortResult()
        {
            result = Constants.Ok;
            // With ushort, value ranges from 0 to 65535 and cannot be negative.
            value = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="value"></param>
        public UshortResult(short result, ushort value)
        {
            this.result = result;
            this.value = value;
        }
    }

    /// <summary>
    /// short型戻り値
    /// </summary>
    [DataContract]
    public class ShortResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }

        /// <summary>
        /// 処理結果値
        /// </summary>
        [DataMember]
        public short value { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShortResult()
        {
            result = Constants.Ok;
            // value is a signed 16-bit number, from -32768 to 32767.
            value = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="value"></param>
        public ShortResult(short result, short value)
        {
            this.result = result;
            this.value = value;
        }
    }

    /// <summary>
    /// 1次元string型戻り値
    /// </summary>
    [DataContract]
    public class LStrResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }

        /// <summary>
        /// 処理結果値
        /// </summary>
        [DataMember]
        public List<string> value { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LStrResult()
        {
            result = Constants.Ok;
            // Starts empty rather than null so the client can enumerate it directly.
            value = new List<string>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="value"></param>
        public LStrResult(short result, List<string> value)
        {
            this.result = result;
            // The caller's list is kept by reference.
            this.value = value;
        }
    }

    /// <summary>
    /// 2次元string型戻り値
    /// </summary>
    [DataContract]
    public class LLStrResult
    {
        /// <summary>
        /// 処理結果
        /// 0:正常終了
        /// 1:異常終了
        /// </summary>
        [DataMember]
        public short result { get; set; }

        /// <summary>
        /// 処理結果値
        /// </summary>
        [DataMember]
        public List<List<string>> value { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LLStrResult()
        {
            result = Constants.Ok;
            // Only the outer list is created here. Inner lists are added by whoever fills it.
            value = new List<List<string>>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="value"></param>
        public LLStrResult(short result, List<List<string>> value)
        {
            this.result = result;
            // The jagged list is stored by reference, and its inner lists may differ in length.
            this.value = value;
        }
    }
    #endregion
}
