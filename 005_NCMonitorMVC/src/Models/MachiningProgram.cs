using System;
using System.Web;

namespace NCMonitorMVC.Models
{
    /// <summary>
    /// 加工プログラム情報
    /// </summary>
    public class MachiningProgram
    {
        /// <summary>
        /// 加工時刻開始時刻
        /// </summary>
        public DateTimeOffset Start_time { get; set; }

        /// <summary>
        /// 加工時刻終了時刻
        /// </summary>
        public DateTimeOffset End_time { get; set; }

        
        /// <summary>
        /// 終了したプログラム名
        /// </summary>
        public string ProgName { get; set; }

        
        /// <summary>
        /// プログラムのコメント
        /// </summary>
        public string ProgComment { get; set; }

    }//cl MachiningProgram

}
