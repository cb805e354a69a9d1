/*
 * Models one machine's status history and wraps it for chart and CSV output. Each NCStatusRecord
 * is a status change with its time, how long it lasted, its share and its alarm strings.
 * GetStatusColor and GetStatuLabel turn the same six status codes (-1, 0, 1, 10, 11, 20) into a
 * background colour and a label text from SharedString. NCStatusRecordContext bundles the records
 * with the machine name and PowerIncrease figures. NCStatusRecordContextPlus adds a
 * StackedLineChart of day and power points.
 */
using NCMonitorMVC.Resources;
using System;
using System.Collections.Generic;

namespace NCMonitorMVC.Models
{
    public class NCStatusRecord
    {
        public int C_chgtmsno { get; set; }
        public System.DateTimeOffset C_time { get; set; }
        public short C_status { get; set; }

        /// <summary>
        /// Callers fill the duration and share of this status; nothing in this class computes them
        /// from C_time.
        /// </summary>
        public TimeSpan status_time { get; set; }
        public double status_propotion { get; set; }

        public string[] almString { get; set; }
        public int C_almChsno { get; set; }

        /// <summary>
        /// Maps C_status to a hex colour; the codes are the same as the NCStatusHistry constants
        /// StNoConn to StRun. Any other code falls to the default and gives black, so a new status
        /// code needs a case here and in GetStatuLabel.
        /// </summary>
        public string GetStatusColor()
        {
            string StatusColor;

            // ステータスによってラベルの背景色を変更
            switch (C_status)
            {
                case -1:	// 無し
                    StatusColor = "#808080";
                    break;
                case 0:     // 停止
                    StatusColor = "#0000FF";
                    break;
                case 1:     // 停止（無人＆リモート）
                    StatusColor = "#00FFFF";
                    break;
                case 10:    // アラーム
                    StatusColor = "#FF0000";
                    break;
                case 11:    // 手待ち
                    StatusColor = "#FFFF00";
                    break;
                case 20:    // 加工中
                    StatusColor = "#90EE90";
                    break;
                default:
                    StatusColor = "#000000";
                    break;
            }

            return StatusColor;
        }


        /// <summary>
        /// Uses the same six cases as GetStatusColor and reads each text from SharedString. An
        /// unknown code gives an empty label, while GetStatusColor gives it black.
        /// </summary>
        public string GetStatuLabel()
        {
            string Label;

            // ステータスによってラベル文字列を取得
            switch (C_status)
            {
                case -1:    // 無し
                    Label = SharedString.NCStatusNo;
                    break;
                case 0:     // 停止
                    Label = SharedString.NCStatus0;
                    break;
                case 1:     // 停止（無人＆リモート）
                    Label = SharedString.NCStatus1;
                    break;
                case 10:    // アラーム
                    Label = SharedString.NCStatus10;
                    break;
                case 11:    // 手待ち
                    Label = SharedString.NCStatus11;
                    break;
                case 20:    // 加工中
                    Label = SharedString.NCStatus20;
                    break;
                default:
                    Label = "";
                    break;
            }

            return Label;
        }


    }

    /// <summary>
    /// Groups everything one history page uses: the status change list, a second list of records
    /// for rates, and the machine name and power figures.
    /// </summary>
    public class NCStatusRecordContext
    {
        public short RecordId { get; set; }
        public List<NCStatusRecord> NCStatusRecords { set; get; }

        // チャートデータ用
        public List<NCStatusRecord> NCStatusRecordRates { set; get; }

        // CSVデータ用
        public MachineName machineName { set; get; }
        /// <summary>
        /// The property is spelled PowerIncrese while its type is PowerIncrease; views and JSON see
        /// the property's spelling.
        /// </summary>
        public PowerIncrease PowerIncrese { set; get; }

    }
    /// <summary>
    /// A raw status row with NC mode and control mode, without the duration, share and alarm
    /// members of NCStatusRecord.
    /// </summary>
    public class NCStatusRecordData
    {
        public int C_chgtmsno { get; set; }
        public System.DateTimeOffset C_time { get; set; }
        public short C_status { get; set; }

        public short C_ncmode { get; set; }
        public short C_ctrlmode { get; set; }
    }

    /// <summary>
    /// Power figures per component, all int. Its names follow pwrrecord_1, but it lacks the three
    /// C_pwrcycle columns and adds C_pwrpredict. C_stseco, C_seteco and C_ecomode are short there
    /// and int here, so copying them over widens without loss.
    /// </summary>
    public class PowerIncrease
    {
        /// <summary>
        /// 変動電力
        /// </summary>
        public int C_seteco { get; set; }

        /// <summary>
        /// 停止電力
        /// </summary>
        public int C_stseco { get; set; }

        /// <summary>
        /// エコモード電力
        /// </summary>
        public int C_ecomode { get; set; }

        /// <summary>
        ///  切削電力１
        /// </summary>
        public int C_coeco2 { get; set; }

        /// <summary>
        /// 電子積算
        /// </summary>
        public int C_pwrinteg { get; set; }

        /// <summary>
        /// 電力計
        /// </summary>
        public int C_pwrmtr { get; set; }

        /// <summary>
        /// 操作盤
        /// </summary>
        public int C_pwrsp { get; set; }

        /// <summary>
        /// NC制御装置
        /// </summary>
        public int C_pwrsv { get; set; }

        /// <summary>
        /// プリンタ
        /// </summary>
        public int C_pwrprp { get; set; }

        /// <summary>
        /// 油圧装置
        /// </summary>
        public int C_pwrhydmtr { get; set; }

        /// <summary>
        /// 主軸冷却
        /// </summary>
        public int C_pwrclpmpmain { get; set; }

        /// <summary>
        /// サブ系用冷却
        /// </summary>
        public int C_pwrclpmpsub { get; set; }

        /// <summary>
        /// 冷媒装置
        /// </summary>
        public int C_pwrclpmp07 { get; set; }

        /// <summary>
        /// 冷却ポンプ 25
        /// </summary>
        public int C_pwrclpmp25 { get; set; }

        /// <summary>
        /// 冷却ポンプ 69
        /// </summary>
        public int C_pwrclpmp69 { get; set; }

        /// <summary>
        /// 主軸冷却
        /// </summary>
        public int C_pwrclpmp69_2 { get; set; }

        /// <summary>
        /// クーラント
        /// </summary>
        public int C_pwrpmp { get; set; }

        /// <summary>
        /// クーラント
        /// </summary>
        public int C_pwrpmp2 { get; set; }

        public int C_pwrlbr { get; set; }

        public int C_pwrfan { get; set; }

        /// <summary>
        /// 部品コンベア
        /// </summary>
        public int C_pwrpartscnv { get; set; }

        /// <summary>
        /// 扉開閉
        /// </summary>
        public int C_pwrdrsw { get; set; }

        /// <summary>
        /// スピンドル
        /// </summary>
        public int C_pwrspdlclr { get; set; }

        /// <summary>
        /// c_pwrlights
        /// </summary>
        public int C_pwrlights { get; set; }

        /// <summary>
        /// c_pwrair
        /// </summary>
        public int C_pwrair { get; set; }

        /// <summary>
        /// バーフィーダ
        /// </summary>
        public int C_pwrbarfdr { get; set; }

        /// <summary>
        /// c_pwrchipcnv
        /// </summary>
        public int C_pwrchipcnv { get; set; }

        /// <summary>
        /// オイルスキーマ
        /// </summary>
        public int C_pwroilskmr { get; set; }

        /// <summary>
        /// オプション機器制御1
        /// </summary>
        public int C_pwroption1 { get; set; }

        /// <summary>
        /// オプション機器制御2
        /// </summary>
        public int C_pwroption2 { get; set; }

        /// <summary>
        /// オプション機器制御3
        /// </summary>
        public int C_pwroption3 { get; set; }

        /// <summary>
        /// オプション機器制御4
        /// </summary>
        public int C_pwroption4 { get; set; }

        /// <summary>
        /// オプション機器制御5
        /// </summary>
        public int C_pwroption5 { get; set; }

        /// <summary>
        /// 省エネレベル予測
        /// </summary>
        public int C_pwrpredict { get; set; }
    }

    /// <summary>
    /// Pairs the record context with a stacked line chart so one model can carry both.
    /// </summary>
    public class NCStatusRecordContextPlus
    {
        public NCStatusRecordContext NCStatusRecordContext { set; get; }

        // チャートデータ用
        public StackedLineChart StackedLineChart { set; get; }
    }

    public class StackedLineChart
    {
        public MachineName MachineName { set; get; }
        public List<StackedLineChartData> StackedLineChartDatas { set; get; }
    }

    public class StackedLineChartData
    {
        public string DayValue { set; get; }
        public double PowerValue { set; get; }
    }
}
