/*
 * Holds the short codes the controllers use for a machine's run state, status lamp, NC control
 * mode, tool counter type and counter state. Each group is its own code space, so equal numbers in
 * different groups mean unrelated things.
 */
namespace NCMonitorMVC.Controllers
{
    internal static class Constants
    {
        /// <summary>
        /// The resource keys mcnSts0, mcnSts1, mcnSts10, mcnSts11, mcnSts20 and mcnStsNo carry
        /// these same numbers.
        /// </summary>
        public const short StNoConn = -1;//未接続
        public const short StStop1 = 0;//出力停止:工作機械電源OFF
        public const short StStop2 = 1;//出力停止:工作機械電源ON
        public const short StAlarm1 = 10;//アラーム出力中1
        public const short StAlarm2 = 11;//アラーム出力中2
        public const short StRun = 20;//出力中：稼働中

        /// <summary>
        /// Lamp codes reuse the run-state numbers but have a single stop code 0, so run state 1 has
        /// no lamp value of its own.
        /// </summary>
        public const short StLmpNoConn = -1;//未接続
        public const short StLmpStop = 0;//停止
        public const short StLmpAlarm1 = 10;//アラーム出力中1
        public const short StLmpAlarm2 = 11;//アラーム出力中2
        public const short StLmpRun = 20;//稼働中
    /// <summary>
    /// NCモードの定義
    /// </summary>
        public const short NcNoConn = -1;//未接続
        public const short NcInc = 0;//インクレ
        public const short NcHnd = 1;//ハンドル（手動パルス発生器）
        public const short NcJog = 2;//ジョグ
        public const short NcMdi = 3;//MDI
        public const short NcDnc = 4;//DNC
        public const short NcMem = 5;//自動運転・メモリ
        public const short NcEdt = 6;//編集・プログラム運転
        public const short NcTch = 7;//ティーチング
        public const short NcRef = 8;//機械原点復帰
        public const short NcOther = 9;//その他

        /*  工具カウンタ*/
        public const short TypeTlcNum = 0; //工具本数カウント
        public const short TypeTlcTool = 1; //工具使用本数
        public const short TypeTlcFTLife = 2; //工具寿命
        //工具カウンタの状態
        public const short StTlcOff = 0; //カウンタ無効
        public const short StTlcCnt = 1; //回数カウント
        public const short StTlcTm = 2; //時間カウント
        public const short StTlcCntTm = 3; //回数・時間カウント
    }
}
