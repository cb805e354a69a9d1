using System.Runtime.Serialization;
using System.Collections.Generic;

namespace MibeVio
{
    /// <summary>
    /// 工作機械ステータス情報
    /// </summary>
    [DataContract]
    public class McnStsInfo
    {
        /// <summary>
        /// メインプログラム
        /// </summary>
        [DataMember]
        public List<string> mainPrg { get; set; }

        /// <summary>
        /// 自動運転モード
        /// -1:NoConnection
        ///  0:MEMORY
        ///  1:EDIT
        ///  2:MDI
        ///  3:RUN HOLD(Fanucのみ)
        ///  4:TAPE
        ///  5:DNC
        /// </summary>
        [DataMember]
        public short mode { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public McnStsInfo()
        {
            // A new status reports "not connected" until the service fills it in.
            mainPrg = new List<string>();
            // The cast is redundant because NcNoConn is already short. Note the mode numbering
            // here comes from the Nc* constants.
            mode = (short)Constants.NcNoConn;
        }
    }
}
