/*
 * Holds one machine's program information (a main multi-path entry, a list of multi-path entries
 * and a nested list of PrgInfo lists) as a serializable data contract. The parameterless
 * constructor leaves every member empty but non-null. The copy constructor makes a deep copy,
 * creating new MltPrgInfo and PrgInfo objects at each level, so later changes to the copy never
 * reach src.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace MibeVio
{
    /// <summary>
    /// 工作機械プログラム情報
    /// </summary>
    [DataContract]
    public class McnPrgInfo
    {
        /// <summary>
        /// メインプログラム
        /// </summary>
        [DataMember]
        public MltPrgInfo mainPrg { get; set; }

        /// <summary>
        /// PAリスト
        /// </summary>
        [DataMember]
        public List<MltPrgInfo> paList { get; set; }

        /// <summary>
        /// プログラムリスト
        /// </summary>
        [DataMember]
        public List<List<PrgInfo>> pList { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public McnPrgInfo()
        {
            mainPrg = new MltPrgInfo();
            paList = new List<MltPrgInfo>();
            pList = new List<List<PrgInfo>>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="src">コピー元</param>
        public McnPrgInfo(McnPrgInfo src)
        {
            this.mainPrg = new MltPrgInfo(src.mainPrg);

            this.paList = new List<MltPrgInfo>();
            foreach (MltPrgInfo pa in src.paList)
            {
                paList.Add(new MltPrgInfo(pa));
            }

            // Each inner list is rebuilt element by element, so the outer list, every inner list
            // and every PrgInfo are new objects; an empty inner list stays empty.
            this.pList = new List<List<PrgInfo>>();
            foreach (List<PrgInfo> ls in src.pList)
            {
                List<PrgInfo> qv = new List<PrgInfo>();
                foreach (PrgInfo pr in ls)
                {
                    qv.Add(new PrgInfo(pr));
                }
                pList.Add(qv);
            }
        }
    }
}
