/*
 * Pairs one MachiningRecordContext with a list of NCStatusRecordContext objects. The constructor
 * creates both, so a new instance holds an empty context and an empty list instead of nulls.
 */
using System.Collections.Generic;
using System.Web;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// 加工ステータス記録詳細
    /// </summary>
    public class MachiningRecordDetail
    {
        /// <summary>
        /// 加工レコードコンテキスト
        /// </summary>
        public MachiningRecordContext mcnRcd { get; set; }

        /// <summary>
        /// NCステータスレコードコンテキスト
        /// </summary>
        public List<NCStatusRecordContext> stsRcds { get; set; }
        

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MachiningRecordDetail()
        {
            this.mcnRcd = new MachiningRecordContext();
            this.stsRcds = new List<NCStatusRecordContext>();
        }
        
    }
}
