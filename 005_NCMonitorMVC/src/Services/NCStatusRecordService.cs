/*
 * Reads one machine's recorded status, power and alarm rows over a fixed time range and turns them
 * into a status timeline, per-status time shares, a power summary and an alarm list. The
 * constructor fixes the machine, the range and a record mode. Every querying method then opens a
 * fresh per-machine context in MReordDBC and joins each record table to chgtmrecord_1 on the
 * change sequence number to get the record's time. The timeline methods also cut the range end at
 * the current time. GetStatusRecord combines GetNCStatusList with a backward walk over power
 * records, and GetAlarmStatusList rebuilds the same timeline and collects alarm rows for each
 * entry through GetAlarmList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using NCMonitorMVC.Models;

namespace NCMonitorMVC.Services
{
    /// <summary>
    /// One instance serves one machine and one range; after the constructor only MReordDBC and
    /// MachineName change.
    /// </summary>
    public class NCStatusRecordService
    {
        //----------------------------------------------------------
        //  クラス変数定義
        //----------------------------------------------------------
        private int MachineId;
        /// <summary>
        /// Unclamped range bounds used directly in the database filters; methods copy them and cut
        /// the end at now wherever durations are computed.
        /// </summary>
        private DateTimeOffset StartTime;
        private DateTimeOffset EndTime;
        /// <summary>
        /// Replaced by a new context, selected by the machine id as text, at the start of every
        /// querying method, so it holds the most recently opened one.
        /// </summary>
        private mrecordDBContext MReordDBC;

        /// <summary>
        /// Copied into every alarm row built by GetAlarmList; stays null until SetMachineName is
        /// called.
        /// </summary>
        private string MachineName;

        /// <summary>
        /// 0 or 1; 1 turns off the folding of status changes that GetNCStatusList otherwise
        /// applies.
        /// </summary>
        private int RecordMode;

        //----------------------------------------------------------
        //  コンストラクタ
        //----------------------------------------------------------
        public NCStatusRecordService(int id, DateTimeOffset Start, DateTimeOffset End)
        {
            MachineId = id;
            // Rebuilt from clock time and offset, which gives the same instant as the argument.
            StartTime = new DateTimeOffset(Start.DateTime, Start.Offset);
            EndTime = new DateTimeOffset(End.DateTime, End.Offset);

            PageSettingService PageSetService = new PageSettingService();

            // Read with a default of 0; a stored value other than 0 or 1 is ignored and leaves
            // RecordMode at 0.
            int tmp = PageSetService.GetItemSetting("NCStatusRecMode", 0);
            if (tmp == 0 || tmp == 1)
            {
                RecordMode = tmp;
            }
        }

        //----------------------------------------------------------
        //  外部設定関数定義
        //----------------------------------------------------------
        public void SetMachineName(string Name)
        {
            // Needed before GetAlarmStatusList, which copies this name into each alarm row.
            MachineName = Name;
        }

        //----------------------------------------------------------
        //　外部メソッド定義
        //----------------------------------------------------------
        /// <summary>
        /// コンテキスト取得
        /// </summary>
        /// <returns>ステータスレコードコンテキスト</returns>
        public NCStatusRecordContext GetStatusRecord(bool FutureData = false)
        {
            // These bounds give the denominator for the status shares; only the end is moved
            // below, to now.
            DateTimeOffset tmpStart = StartTime;
            DateTimeOffset tmpEnd = EndTime;

            // 終了時刻が現在時刻を超えた時には、未来日時判定を行う
            NCStatusRecord tmpInvalidStatus = null;
            // A range reaching past now is cut at now. With FutureData the cut-off part becomes a
            // status -2 entry from now to the requested end. It is appended only after the shares
            // are computed, so it never counts toward them.
            if (tmpEnd > DateTimeOffset.Now)
            {
                if (FutureData)
                {
                    tmpInvalidStatus = GetIgnoreStatus(DateTimeOffset.Now, tmpEnd);
                }
                tmpEnd = DateTimeOffset.Now;
            }

            NCStatusRecordContext ret = new NCStatusRecordContext();
            // GetNCStatusList makes the same cut at now on its own copy of the end.
            List<NCStatusRecord> tmpNCStatus = GetNCStatusList();
            List<NCStatusRecord> tmpNCStatusRates = new List<NCStatusRecord>();
            
            // スケジュールカレンダー部、スケジュールグラフ部ではレコードIDは不使用
            ret.RecordId = 0;

            // Both lists are stored by reference before they are filled, so the shares added in
            // the loop below and the status -2 entry appended at the end still reach ret.
            ret.NCStatusRecords = tmpNCStatus;
            ret.NCStatusRecordRates = tmpNCStatusRates;

            // 積算消費電力量取得
            MReordDBC = new mrecordDBContext(MachineId.ToString());

            // 積算電力量・単位時間消費電力量情報
            int qBefore_Int_watt = 0;               // 前時刻の積算電力量

            // The first pair sums the durations and counter increases of records whose C_stseco is
            // above zero. The TmpTimeSpanAfter_cutting and pwr_time_cutting_after pair does the
            // same for records with C_stseco of zero, but only while work_cutting_flg is set.
            TimeSpan TmpTimeSpanBefore_cutting = new TimeSpan(0, 0, 0);  // 1つ前のReconにおける稼働時間
            int pwr_time_cutting = 0;                       // 稼働時間の消費電力量[Wh]
            
            // In the backward walk this holds the time of the next newer record, which ends the
            // interval of the record being read; it starts at the clamped range end, or at the
            // seed record's time when one is found.
            DateTimeOffset qBefore_Time_cutting = tmpEnd;  // Reconの対象区間の直前における稼働時間
            TimeSpan TmpTimeSpanAfter_cutting = new TimeSpan(0, 0, 0);      // 1つ後のReconにおける稼働時間
            int pwr_time_cutting_after = 0;                // Reconの対象区間の直後における稼働時間の消費電力量[Wh]
            // Time of the most recently read record with C_stseco above zero; because the walk
            // runs backward, this is the oldest such record so far, and the 12 minute window is
            // measured from it.
            DateTimeOffset qAfter_Time_cutting = DateTimeOffset.MinValue;   // Reconの対象区間の直後における切削時間
            bool work_cutting_flg=false;                   // 切削時間のフラグ

            // Holds the counter values at the newer end of the unbroken counter segment being
            // walked; -1 in the first three fields marks that no seed record was found.
            PowerIncrease powerincrese_temp = new PowerIncrease()
            {
                // 直下の変化点の数値をとる項目
                C_seteco = -1,
                C_stseco = -1,
                C_ecomode = -1,

                // シンクロ交点以外は，値を足しこんで行く
                C_coeco2 = 0,
                C_pwrinteg = 0,
                C_pwrmtr = 0,
                C_pwrsp = 0,
                C_pwrsv = 0,
                C_pwrprp = 0,
                C_pwrhydmtr = 0,
                C_pwrclpmpmain = 0,
                C_pwrclpmpsub = 0,
                C_pwrclpmp07 = 0,
                C_pwrclpmp25 = 0,
                C_pwrclpmp69 = 0,
                C_pwrclpmp69_2 = 0,
                C_pwrpmp = 0,
                C_pwrpmp2 = 0,
                C_pwrlbr = 0,
                C_pwrfan = 0,
                C_pwrpartscnv = 0,
                C_pwrdrsw = 0,
                C_pwrspdlclr = 0,
                C_pwrlights = 0,
                C_pwrair = 0,
                C_pwrbarfdr = 0,
                C_pwrchipcnv = 0,
                C_pwroilskmr = 0,
                C_pwroption1 = 0,
                C_pwroption2 = 0,
                C_pwroption3 = 0,
                C_pwroption4 = 0,
                C_pwroption5 = 0,
            };

            //終了時刻の情報取得(終了時刻より後の最初の値の検索)
            var query_just_before_Value =
             from m in MReordDBC.pwrrecord_1
             join j in MReordDBC.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
             where (j.C_time > EndTime && m.C_seteco >= 0)
             orderby m.C_chgtmsno
             select new { m, j };

            // The query takes the first record after EndTime in sequence order. It seeds the
            // backward walk so that the last in-range interval runs up to it. With no such record
            // the seed stays at zeros and the newest in-range record becomes the first reference.
            var query_before_Value = query_just_before_Value.Take(1);

            // クエリ抽出情報のチェック
            if (query_before_Value.Count() != 0)
            {
                // 前情報が取得できた場合
                var temp = query_before_Value.FirstOrDefault();
                // All counters of the seed become the segment end, so the first segment is
                // measured up to the record after the range.
                powerincrese_temp.C_seteco = temp.m.C_seteco;                                           // セットスピード指示
                powerincrese_temp.C_stseco = temp.m.C_stseco;                                           // スピンドル指示
                powerincrese_temp.C_ecomode = temp.m.C_ecomode;                                         // ECO運転モード(小旗)
                powerincrese_temp.C_coeco2 = temp.m.C_coeco2;                                           // CO2削減量
                powerincrese_temp.C_pwrinteg = temp.m.C_pwrinteg;                                       // [積算系] 演算用積算電力量
                powerincrese_temp.C_pwrmtr = temp.m.C_pwrmtr;                                           // [電力系] 電力モータ分電力
                powerincrese_temp.C_pwrsp = temp.m.C_pwrsp;                                             // [電力系] スピンドルモータ分電力
                powerincrese_temp.C_pwrsv = temp.m.C_pwrsv;                                             // [電力系] サーボモータ分電力
                powerincrese_temp.C_pwrprp = temp.m.C_pwrprp;                                           // [電力系] タップユニット分電力
                powerincrese_temp.C_pwrhydmtr = temp.m.C_pwrhydmtr;                                     // [電力系] 油圧モータ分電力
                powerincrese_temp.C_pwrclpmpmain = temp.m.C_pwrclpmpmain;                               // [電力系] ポンプユニット分メインポンプ電力
                powerincrese_temp.C_pwrclpmpsub = temp.m.C_pwrclpmpsub;                                 // [電力系] ポンプユニット分サブポンプ電力
                powerincrese_temp.C_pwrclpmp07 = temp.m.C_pwrclpmp07;                                   // [電力系] ポンプユニット分07ポンプ電力
                powerincrese_temp.C_pwrclpmp25 = temp.m.C_pwrclpmp25;                                   // [電力系] ポンプユニット分25ポンプ電力
                powerincrese_temp.C_pwrclpmp69 = temp.m.C_pwrclpmp69;                                   // [電力系] ポンプユニット分69ポンプ電力
                powerincrese_temp.C_pwrclpmp69_2 = temp.m.C_pwrclpmp69_2;                               // [電力系] ポンプユニット分69-2ポンプ電力
                powerincrese_temp.C_pwrpmp = temp.m.C_pwrpmp;                                           // [電力系] 汎用ポンプ１分電力
                powerincrese_temp.C_pwrpmp2 = temp.m.C_pwrpmp2;                                         // [電力系] 汎用ポンプ２分電力
                powerincrese_temp.C_pwrlbr = temp.m.C_pwrlbr;                                           // [電力系] 潤滑ユニット分電力
                powerincrese_temp.C_pwrfan = temp.m.C_pwrfan;                                           // [電力系] ファンパワーユニット分電力
                powerincrese_temp.C_pwrpartscnv = temp.m.C_pwrpartscnv;                                 // [電力系] ハンドリング装置分電力
                powerincrese_temp.C_pwrdrsw = temp.m.C_pwrdrsw;                                         // [電力系] ドア開閉装置分電力
                powerincrese_temp.C_pwrspdlclr = temp.m.C_pwrspdlclr;                                   // [電力系] スピンドルクーラ分電力
                powerincrese_temp.C_pwrlights = temp.m.C_pwrlights;                                     // [電力系] 照明分電力
                powerincrese_temp.C_pwrair = temp.m.C_pwrair;                                           // [電力系] ベルトエアー装置分電力
                powerincrese_temp.C_pwrbarfdr = temp.m.C_pwrbarfdr;                                     // [電力系] バーフィーダ装置分電力
                powerincrese_temp.C_pwrchipcnv = temp.m.C_pwrchipcnv;                                   // [電力系] チップコンベヤ装置分電力
                powerincrese_temp.C_pwroilskmr = temp.m.C_pwroilskmr;                                   // [電力系] オイルスキマ装置分電力
                powerincrese_temp.C_pwroption1 = temp.m.C_pwroption1;                                   // [電力系] オプション１装置分電力
                powerincrese_temp.C_pwroption2 = temp.m.C_pwroption2;                                   // [電力系] オプション２装置分電力
                powerincrese_temp.C_pwroption3 = temp.m.C_pwroption3;                                   // [電力系] オプション３装置分電力
                powerincrese_temp.C_pwroption4 = temp.m.C_pwroption4;                                   // [電力系] オプション４装置分電力
                powerincrese_temp.C_pwroption5 = temp.m.C_pwroption5;                                   // [電力系] オプション５装置分電力

                // 1つ前の値として保持する
                qBefore_Int_watt = powerincrese_temp.C_pwrinteg;
                // The seed's counter and time act as the newer neighbour of the first record read
                // in the walk.
                qBefore_Time_cutting = temp.j.C_time;
            }

            //現稼働情報を使った瞬時消費電力予測
            PowerIncrease PowerIncrease_temp = new PowerIncrease()
            {
                // 直下の変化点の数値をとる項目
                C_seteco = powerincrese_temp.C_seteco,
                C_stseco = powerincrese_temp.C_stseco,
                C_ecomode = powerincrese_temp.C_ecomode,
                C_coeco2 = powerincrese_temp.C_coeco2,

                // シンクロ交点以外は，値を足しこんで行く
                C_pwrinteg = 0,
                C_pwrmtr = 0,
                C_pwrsp = 0,
                C_pwrsv = 0,
                C_pwrprp = 0,
                C_pwrhydmtr = 0,
                C_pwrclpmpmain = 0,
                C_pwrclpmpsub = 0,
                C_pwrclpmp07 = 0,
                C_pwrclpmp25 = 0,
                C_pwrclpmp69 = 0,
                C_pwrclpmp69_2 = 0,
                C_pwrpmp = 0,
                C_pwrpmp2 = 0,
                C_pwrlbr = 0,
                C_pwrfan = 0,
                C_pwrpartscnv = 0,
                C_pwrdrsw = 0,
                C_pwrspdlclr = 0,
                C_pwrlights = 0,
                C_pwrair = 0,
                C_pwrbarfdr = 0,
                C_pwrchipcnv = 0,
                C_pwroilskmr = 0,
                C_pwroption1 = 0,
                C_pwroption2 = 0,
                C_pwroption3 = 0,
                C_pwroption4 = 0,
                C_pwroption5 = 0,
                C_pwrpredict = 0,
            };

            // 積算電力量・単位時間消費電力量情報（各経過時間間のもの)
            var query_Value =
               from m in MReordDBC.pwrrecord_1
               join j in MReordDBC.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
               where ((j.C_time >= StartTime && j.C_time <= EndTime) && m.C_seteco >= 0)
               orderby m.C_chgtmsno descending
               select new { m, j };

            // 稼働時間内に情報がある場合
            if (query_Value.Count() != 0)
            {
                // Records are read newest first, and i counts down so that i == 0 marks the oldest
                // record in the range. Count() and the foreach each run the query against the
                // database.
                int i = query_Value.Count();
                foreach (var data in query_Value)
                {
                    i--;

                    // These four fields end as the maximum over the seed and every in-range
                    // record; the first three start from -1 when no seed exists.
                    PowerIncrease_temp.C_seteco = (data.m.C_seteco > PowerIncrease_temp.C_seteco) ? data.m.C_seteco : PowerIncrease_temp.C_seteco;             // セットスピード指示
                    PowerIncrease_temp.C_stseco = (data.m.C_stseco > PowerIncrease_temp.C_stseco) ? data.m.C_stseco : PowerIncrease_temp.C_stseco;             // スピンドル指示
                    PowerIncrease_temp.C_ecomode = (data.m.C_ecomode > PowerIncrease_temp.C_ecomode) ? data.m.C_ecomode : PowerIncrease_temp.C_ecomode;         // ECO運転モード(小旗)
                    PowerIncrease_temp.C_coeco2 = (data.m.C_coeco2 > PowerIncrease_temp.C_coeco2) ? data.m.C_coeco2 : PowerIncrease_temp.C_coeco2;                // CO2削減量

                    // 設定以上に時間差がある場合は離れすぎは省く（その際は、全部の情報を更新しておく（時刻以外）
                    if (data.m.C_pwrinteg > (qBefore_Int_watt + 1))
                    {
                        // Walking backward, the counter should not rise. A value more than 1 above
                        // the newer neighbour means it restarted between them. The held segment
                        // end is then added whole, as counted from zero, and this record's values
                        // become the end of the next, older segment.
                        PowerIncrease_temp.C_pwrinteg += powerincrese_temp.C_pwrinteg;         // [積算系] 演算用積算電力量
                        PowerIncrease_temp.C_pwrmtr += powerincrese_temp.C_pwrmtr;             // [電力系] 電力モータ分電力
                        PowerIncrease_temp.C_pwrsp += powerincrese_temp.C_pwrsp;               // [電力系] スピンドルモータ分電力
                        PowerIncrease_temp.C_pwrsv += powerincrese_temp.C_pwrsv;               // [電力系] サーボモータ分電力
                        PowerIncrease_temp.C_pwrprp += powerincrese_temp.C_pwrprp;             // [電力系] タップユニット分電力
                        PowerIncrease_temp.C_pwrhydmtr += powerincrese_temp.C_pwrhydmtr;       // [電力系] 油圧モータ分電力
                        PowerIncrease_temp.C_pwrclpmpmain += powerincrese_temp.C_pwrclpmpmain; // [電力系] ポンプユニット分メインポンプ電力
                        PowerIncrease_temp.C_pwrclpmpsub += powerincrese_temp.C_pwrclpmpsub;   // [電力系] ポンプユニット分サブポンプ電力
                        PowerIncrease_temp.C_pwrclpmp07 += powerincrese_temp.C_pwrclpmp07;     // [電力系] ポンプユニット分07ポンプ電力
                        PowerIncrease_temp.C_pwrclpmp25 += powerincrese_temp.C_pwrclpmp25;     // [電力系] ポンプユニット分25ポンプ電力
                        PowerIncrease_temp.C_pwrclpmp69 += powerincrese_temp.C_pwrclpmp69;     // [電力系] ポンプユニット分69ポンプ電力
                        PowerIncrease_temp.C_pwrclpmp69_2 += powerincrese_temp.C_pwrclpmp69_2; // [電力系] ポンプユニット分69-2ポンプ電力
                        PowerIncrease_temp.C_pwrpmp += powerincrese_temp.C_pwrpmp;             // [電力系] 汎用ポンプ１分電力
                        PowerIncrease_temp.C_pwrpmp2 += powerincrese_temp.C_pwrpmp2;           // [電力系] 汎用ポンプ２分電力
                        PowerIncrease_temp.C_pwrlbr += powerincrese_temp.C_pwrlbr;             // [電力系] 潤滑ユニット分電力
                        PowerIncrease_temp.C_pwrfan += powerincrese_temp.C_pwrfan;             // [電力系] ファンパワーユニット分電力
                        PowerIncrease_temp.C_pwrpartscnv += powerincrese_temp.C_pwrpartscnv;   // [電力系] ハンドリング装置分電力
                        PowerIncrease_temp.C_pwrdrsw += powerincrese_temp.C_pwrdrsw;           // [電力系] ドア開閉装置分電力
                        PowerIncrease_temp.C_pwrspdlclr += powerincrese_temp.C_pwrspdlclr;     // [電力系] スピンドルクーラ分電力
                        PowerIncrease_temp.C_pwrlights += powerincrese_temp.C_pwrlights;       // [電力系] 照明分電力
                        PowerIncrease_temp.C_pwrair += powerincrese_temp.C_pwrair;             // [電力系] ベルトエアー装置分電力
                        PowerIncrease_temp.C_pwrbarfdr += powerincrese_temp.C_pwrbarfdr;       // [電力系] バーフィーダ装置分電力
                        PowerIncrease_temp.C_pwrchipcnv += powerincrese_temp.C_pwrchipcnv;     // [電力系] チップコンベヤ装置分電力
                        PowerIncrease_temp.C_pwroilskmr += powerincrese_temp.C_pwroilskmr;     // [電力系] オイルスキマ装置分電力
                        PowerIncrease_temp.C_pwroption1 += powerincrese_temp.C_pwroption1;     // [電力系] オプション１装置分電力
                        PowerIncrease_temp.C_pwroption2 += powerincrese_temp.C_pwroption2;     // [電力系] オプション２装置分電力
                        PowerIncrease_temp.C_pwroption3 += powerincrese_temp.C_pwroption3;     // [電力系] オプション３装置分電力
                        PowerIncrease_temp.C_pwroption4 += powerincrese_temp.C_pwroption4;     // [電力系] オプション４装置分電力
                        PowerIncrease_temp.C_pwroption5 += powerincrese_temp.C_pwroption5;     // [電力系] オプション５装置分電力
                        // From here on, differences are taken against this record's counters.
                        powerincrese_temp.C_pwrinteg = data.m.C_pwrinteg;                      // [積算系] 演算用積算電力量
                        powerincrese_temp.C_pwrmtr = data.m.C_pwrmtr;                          // [電力系] 電力モータ分電力
                        powerincrese_temp.C_pwrsp = data.m.C_pwrsp;                            // [電力系] スピンドルモータ分電力
                        powerincrese_temp.C_pwrsv = data.m.C_pwrsv;                            // [電力系] サーボモータ分電力
                        powerincrese_temp.C_pwrprp = data.m.C_pwrprp;                          // [電力系] タップユニット分電力
                        powerincrese_temp.C_pwrhydmtr = data.m.C_pwrhydmtr;                    // [電力系] 油圧モータ分電力
                        powerincrese_temp.C_pwrclpmpmain = data.m.C_pwrclpmpmain;              // [電力系] ポンプユニット分メインポンプ電力
                        powerincrese_temp.C_pwrclpmpsub = data.m.C_pwrclpmpsub;                // [電力系] ポンプユニット分サブポンプ電力
                        powerincrese_temp.C_pwrclpmp07 = data.m.C_pwrclpmp07;                  // [電力系] ポンプユニット分07ポンプ電力
                        powerincrese_temp.C_pwrclpmp25 = data.m.C_pwrclpmp25;                  // [電力系] ポンプユニット分25ポンプ電力
                        powerincrese_temp.C_pwrclpmp69 = data.m.C_pwrclpmp69;                  // [電力系] ポンプユニット分69ポンプ電力
                        powerincrese_temp.C_pwrclpmp69_2 = data.m.C_pwrclpmp69_2;              // [電力系] ポンプユニット分69-2ポンプ電力
                        powerincrese_temp.C_pwrpmp = data.m.C_pwrpmp;                          // [電力系] 汎用ポンプ１分電力
                        powerincrese_temp.C_pwrpmp2 = data.m.C_pwrpmp2;                        // [電力系] 汎用ポンプ２分電力
                        powerincrese_temp.C_pwrlbr = data.m.C_pwrlbr;                          // [電力系] 潤滑ユニット分電力
                        powerincrese_temp.C_pwrfan = data.m.C_pwrfan;                          // [電力系] ファンパワーユニット分電力
                        powerincrese_temp.C_pwrpartscnv = data.m.C_pwrpartscnv;                // [電力系] ハンドリング装置分電力
                        powerincrese_temp.C_pwrdrsw = data.m.C_pwrdrsw;                        // [電力系] ドア開閉装置分電力
                        powerincrese_temp.C_pwrspdlclr = data.m.C_pwrspdlclr;                  // [電力系] スピンドルクーラ分電力
                        powerincrese_temp.C_pwrlights = data.m.C_pwrlights;                    // [電力系] 照明分電力
                        powerincrese_temp.C_pwrair = data.m.C_pwrair;                          // [電力系] ベルトエアー装置分電力
                        powerincrese_temp.C_pwrbarfdr = data.m.C_pwrbarfdr;                    // [電力系] バーフィーダ装置分電力
                        powerincrese_temp.C_pwrchipcnv = data.m.C_pwrchipcnv;                  // [電力系] チップコンベヤ装置分電力
                        powerincrese_temp.C_pwroilskmr = data.m.C_pwroilskmr;                  // [電力系] オイルスキマ装置分電力
                        powerincrese_temp.C_pwroption1 = data.m.C_pwroption1;                  // [電力系] オプション１装置分電力
                        powerincrese_temp.C_pwroption2 = data.m.C_pwroption2;                  // [電力系] オプション２装置分電力
                        powerincrese_temp.C_pwroption3 = data.m.C_pwroption3;                  // [電力系] オプション３装置分電力
                        powerincrese_temp.C_pwroption4 = data.m.C_pwroption4;                  // [電力系] オプション４装置分電力
                        powerincrese_temp.C_pwroption5 = data.m.C_pwroption5;                  // [電力系] オプション５装置分電力
                    }
                    else if (i == 0)
                    {
                        // 末尾更新は合算して計算する
                        PowerIncrease_temp.C_pwrinteg += powerincrese_temp.C_pwrinteg - data.m.C_pwrinteg;       // [積算系] 演算用積算電力量図
                        // The oldest record closes the last segment by difference. Example: seed
                        // 120, in-range counters newest to oldest 100, 30, 900, 850. At 900 the
                        // restart branch adds 120 and holds 900; at 850 this branch adds 900 − 850
                        // = 50, for a total of 170. If the oldest record itself takes the restart
                        // branch, this one is skipped, so with no seed and a single in-range
                        // record the totals stay zero.
                        PowerIncrease_temp.C_pwrmtr += powerincrese_temp.C_pwrmtr - data.m.C_pwrmtr;             // [電力系] 電力モータ分電力
                        PowerIncrease_temp.C_pwrsp += powerincrese_temp.C_pwrsp - data.m.C_pwrsp;               // [電力系] スピンドルモータ分電力
                        PowerIncrease_temp.C_pwrsv += powerincrese_temp.C_pwrsv - data.m.C_pwrsv;               // [電力系] サーボモータ分電力
                        PowerIncrease_temp.C_pwrprp += powerincrese_temp.C_pwrprp - data.m.C_pwrprp;             // [電力系] タップユニット分電力
                        PowerIncrease_temp.C_pwrhydmtr += powerincrese_temp.C_pwrhydmtr - data.m.C_pwrhydmtr;       // [電力系] 油圧モータ分電力
                        PowerIncrease_temp.C_pwrclpmpmain += powerincrese_temp.C_pwrclpmpmain - data.m.C_pwrclpmpmain; // [電力系] ポンプユニット分メインポンプ電力
                        PowerIncrease_temp.C_pwrclpmpsub += powerincrese_temp.C_pwrclpmpsub - data.m.C_pwrclpmpsub;   // [電力系] ポンプユニット分サブポンプ電力
                        PowerIncrease_temp.C_pwrclpmp07 += powerincrese_temp.C_pwrclpmp07 - data.m.C_pwrclpmp07;     // [電力系] ポンプユニット分07ポンプ電力
                        PowerIncrease_temp.C_pwrclpmp25 += powerincrese_temp.C_pwrclpmp25 - data.m.C_pwrclpmp25;     // [電力系] ポンプユニット分25ポンプ電力
                        PowerIncrease_temp.C_pwrclpmp69 += powerincrese_temp.C_pwrclpmp69 - data.m.C_pwrclpmp69;     // [電力系] ポンプユニット分69ポンプ電力
                        PowerIncrease_temp.C_pwrclpmp69_2 += powerincrese_temp.C_pwrclpmp69_2 - data.m.C_pwrclpmp69_2; // [電力系] ポンプユニット分69-2ポンプ電力
                        PowerIncrease_temp.C_pwrpmp += powerincrese_temp.C_pwrpmp - data.m.C_pwrpmp;             // [電力系] 汎用ポンプ１分電力
                        PowerIncrease_temp.C_pwrpmp2 += powerincrese_temp.C_pwrpmp2 - data.m.C_pwrpmp2;           // [電力系] 汎用ポンプ２分電力
                        PowerIncrease_temp.C_pwrlbr += powerincrese_temp.C_pwrlbr - data.m.C_pwrlbr;             // [電力系] 潤滑ユニット分電力
                        PowerIncrease_temp.C_pwrfan += powerincrese_temp.C_pwrfan - data.m.C_pwrfan;             // [電力系] ファンパワーユニット分電力
                        PowerIncrease_temp.C_pwrpartscnv += powerincrese_temp.C_pwrpartscnv - data.m.C_pwrpartscnv;   // [電力系] ハンドリング装置分電力
                        PowerIncrease_temp.C_pwrdrsw += powerincrese_temp.C_pwrdrsw - data.m.C_pwrdrsw;           // [電力系] ドア開閉装置分電力
                        PowerIncrease_temp.C_pwrspdlclr += powerincrese_temp.C_pwrspdlclr - data.m.C_pwrspdlclr;     // [電力系] スピンドルクーラ分電力
                        PowerIncrease_temp.C_pwrlights += powerincrese_temp.C_pwrlights - data.m.C_pwrlights;       // [電力系] 照明分電力
                        PowerIncrease_temp.C_pwrair += powerincrese_temp.C_pwrair - data.m.C_pwrair;             // [電力系] ベルトエアー装置分電力
                        PowerIncrease_temp.C_pwrbarfdr += powerincrese_temp.C_pwrbarfdr - data.m.C_pwrbarfdr;       // [電力系] バーフィーダ装置分電力
                        PowerIncrease_temp.C_pwrchipcnv += powerincrese_temp.C_pwrchipcnv - data.m.C_pwrchipcnv;     // [電力系] チップコンベヤ装置分電力
                        PowerIncrease_temp.C_pwroilskmr += powerincrese_temp.C_pwroilskmr - data.m.C_pwroilskmr;     // [電力系] オイルスキマ装置分電力
                        PowerIncrease_temp.C_pwroption1 += powerincrese_temp.C_pwroption1 - data.m.C_pwroption1;     // [電力系] オプション１装置分電力
                        PowerIncrease_temp.C_pwroption2 += powerincrese_temp.C_pwroption2 - data.m.C_pwroption2;     // [電力系] オプション２装置分電力
                        PowerIncrease_temp.C_pwroption3 += powerincrese_temp.C_pwroption3 - data.m.C_pwroption3;     // [電力系] オプション３装置分電力
                        PowerIncrease_temp.C_pwroption4 += powerincrese_temp.C_pwroption4 - data.m.C_pwroption4;     // [電力系] オプション４装置分電力
                        PowerIncrease_temp.C_pwroption5 += powerincrese_temp.C_pwroption5 - data.m.C_pwroption5;     // [電力系] オプション５装置分電力
                    }

                    // 切削時間
                    if (data.m.C_stseco > 0)
                    {
                        // A record's state lasts until its newer neighbour, so this adds the time
                        // from this record to the previously read one.
                        TmpTimeSpanBefore_cutting += (qBefore_Time_cutting - data.j.C_time);
                        // Energy for the same interval: the counter drop to the newer neighbour,
                        // or the neighbour's whole value when the counter restarted. Example:
                        // neighbour 500 and this record 470 give 30; neighbour 20 and this record
                        // 470 give 20.
                        pwr_time_cutting += (data.m.C_pwrinteg > (qBefore_Int_watt + 1)) ? qBefore_Int_watt : (qBefore_Int_watt - data.m.C_pwrinteg);
                        qAfter_Time_cutting = data.j.C_time;
                        // Opens the window in which the following older records with C_stseco of
                        // zero count as idle time.
                        work_cutting_flg = true;
                    }
                    // スピンドル停止
                    else if (data.m.C_stseco == 0)
                    {
                        if (work_cutting_flg)
                        {
                            // Idle intervals are counted only after a record with C_stseco above
                            // zero has been read and while the window is open.
                            TmpTimeSpanAfter_cutting += (qBefore_Time_cutting - data.j.C_time);
                            pwr_time_cutting_after += (data.m.C_pwrinteg > (qBefore_Int_watt + 1)) ? qBefore_Int_watt : (qBefore_Int_watt - data.m.C_pwrinteg);
                            
                            // The window stays open only while this record lies no more than 12
                            // minutes before the last cutting record read. Example: with a cutting
                            // record at 10:30, an idle record at 10:20 gives 10:32 ≥ 10:30 and
                            // keeps it open. An idle record at 10:15 is still counted, but 10:27 <
                            // 10:30 closes the window, so older idle records are skipped until
                            // another cutting record is read.
                            work_cutting_flg = (qAfter_Time_cutting <= data.j.C_time.AddMinutes(12)) ? true : false;
                        }
                    }
                    // This record becomes the newer neighbour for the next, older record.
                    qBefore_Time_cutting = data.j.C_time;
                    qBefore_Int_watt = data.m.C_pwrinteg;
                }

                // 稼働時間から切削消費電力量を除いたものを非切削消費電力量とする
                if (TmpTimeSpanBefore_cutting.Ticks > 0 && TmpTimeSpanAfter_cutting.Ticks == 0)
                {
                    //開始時刻の情報取得(開始時刻より前でスピンドル停止中の最後の値の検索)
                    var query_just_before_Value_1 =
                     from m in MReordDBC.pwrrecord_1
                     join j in MReordDBC.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
                     where (j.C_time < StartTime && m.C_stseco == 0 && m.C_seteco >= 0)
                     orderby m.C_chgtmsno descending
                     select new { m, j };

                    // Reached only when cutting time was found but no idle interval; the last
                    // record before StartTime with C_stseco of zero then supplies the idle sample
                    // instead.
                    var query_before_Value_1 = query_just_before_Value_1.Take(1);
                    var temp = query_before_Value_1.FirstOrDefault();

                    if (temp != null)
                    {
                        int tempSno = temp.m.C_chgtmsno;

                        // その直後の値の検索
                        var query_just_after_Value_1 =
                         from m in MReordDBC.pwrrecord_1
                         join j in MReordDBC.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
                         where (m.C_chgtmsno > tempSno && m.C_seteco >= 0)
                         orderby m.C_chgtmsno
                         select new { m, j };

                        // The next record in sequence order after that stopped record ends its
                        // interval.
                        var tempAfter = query_just_after_Value_1.Take(1).FirstOrDefault();

                        if (tempAfter != null)
                        {
                            TmpTimeSpanAfter_cutting = tempAfter.j.C_time - temp.j.C_time;
                            // These replace the idle sample. The prediction after this block
                            // scales the idle energy by cutting time over idle time and subtracts
                            // the cutting energy. For example, 20 Wh over 10 idle minutes against
                            // 100 Wh over 30 cutting minutes gives 20 × 3 − 100 = −40. With no
                            // idle time the prediction is 0, and it also stays 0 when the range
                            // has no power records.
                            pwr_time_cutting_after = tempAfter.m.C_pwrinteg - temp.m.C_pwrinteg;
                        }
                    }
                }

                // 今の稼働情報での瞬時消費電力量予測は非切削時間の消費電力量とする
                PowerIncrease_temp.C_pwrpredict = (TmpTimeSpanAfter_cutting.Ticks > 0) ? (int)(pwr_time_cutting_after * ((TmpTimeSpanBefore_cutting.Ticks * 1.0) / (TmpTimeSpanAfter_cutting.Ticks * 1.0))) - pwr_time_cutting : 0;
            }

            // PowerIncrease情報を追加する
            ret.PowerIncrese = PowerIncrease_temp;

            // ステータス情報ビューモデルの編集
            for (short add = 0; add < 6; add++)
            {
                // ステータステータ
                short stnum;
                // The loop index maps to status codes 0, 1, 10, 11 and 20, and index 5 maps to -1,
                // the code of the entry made when no status exists before the range. Any other
                // code in the timeline, such as -2, gets no share.
                switch (add)
                {
                    // 電源オフ
                    case 0:
                        stnum = 0;
                        break;
                    // 電源オン
                    case 1:
                        stnum = 1;
                        break;
                    // 自動運転
                    case 2:
                        stnum = 10;
                        break;
                    // アラーム
                    case 3:
                        stnum = 11;
                        break;
                    // 非常停止
                    case 4:
                        stnum = 20;
                        break;
                    default:
                        stnum = -1;
                        break;
                }

                //対象ステータスみを抽出
                var selectStatus = tmpNCStatus.Where(n => n.C_status == stnum);

                NCStatusRecord data = new NCStatusRecord();
                data.C_status = stnum;

                //全体時間に対する判定
                TimeSpan allTime = tmpEnd - tmpStart;
                // Total time of every timeline entry with this code; for example, two status 10
                // entries of 5 and 10 minutes give 15 minutes.
                long longTemp = selectStatus.Sum(m => m.status_time.Ticks);

                data.status_time = TimeSpan.FromTicks(longTemp);
                // A range of zero or negative length gives a share of 0 rather than being divided
                // by.
                if (allTime.Ticks < 1)
                {
                    data.status_propotion = 0;
                }
                else
                {
                    // Share of the clamped range: 15 minutes in a 60 minute range gives 0.25.
                    data.status_propotion = ((double)longTemp / (double)allTime.Ticks);
                }
                tmpNCStatusRates.Add(data);
            }

            // Largest total first; List.Sort does not keep the order of equal totals.
            tmpNCStatusRates.Sort((a, b) => b.status_time.Ticks.CompareTo(a.status_time.Ticks));

            // 最終結果に未来日時判定フラグがある場合は、追加する
            if (tmpInvalidStatus != null)
            {
                // Appended after the shares, so the future part appears in the timeline but is
                // counted in none of the shares.
                tmpNCStatus.Add(tmpInvalidStatus);
            }

            return ret;

        }

        /// <summary>
        /// NC状態リスト取得
        /// </summary>
        /// <returns>NC状態</returns>
        protected List<NCStatusRecord> GetNCStatusList()
        {
            // Builds the merged timeline: one entry for the state in force at StartTime, then one
            // per accepted status change, each with its duration and its share of the clamped
            // range.
            List<NCStatusRecord> NCStatusList = new List<NCStatusRecord>();

            DateTimeOffset dbStartTime = new DateTimeOffset(StartTime.DateTime, StartTime.Offset);
            DateTimeOffset dbEndTime = new DateTimeOffset(EndTime.DateTime, EndTime.Offset);

            //切削時間日跨ぎ対応：終了日時が未来日時を跨ぐ場合には、発生日時は本日まで取得
            if (dbEndTime > DateTimeOffset.Now)
            {
                // Durations end at now, so a range reaching into the future is measured only up to
                // the present.
                dbEndTime = DateTimeOffset.Now;
            }

            MReordDBC = new mrecordDBContext(MachineId.ToString());

            // 対象時刻直前のステータス情報取得
            NCStatusRecord dataTmp = null;

            TimeSpan allTime = new TimeSpan(0, 0, 0);
            // ctrlTemp holds the control mode of the last record that differed from the open
            // entry, statusTemp the status of the previous raw record, and alarmTemp the status of
            // the open entry; all stay -1 when no prior record exists.
            short ctrlTemp = -1;
            short statusTemp = -1;
            short i = 0;
            // Sequence number of the first record in the current run of status 10 or 11, or 0
            // outside such a run.
            int almSNo = 0;
            short alarmTemp = -1;

            // Status records before StartTime, newest first; the loop below reads only as far back
            // as it needs.
            var query_just_before =
                 from m in MReordDBC.stsrecord_1
                 join j in MReordDBC.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
                 where (j.C_time < StartTime)
                 orderby m.C_chgtmsno descending
                 select m;

            //対象時刻直前でのステータス取得
            try
            {
                stsrecord_1 data_tmp = null;
                int almSNoBefore = 0;

                foreach (stsrecord_1 qjbv in query_just_before)
                {

                    // The newest record before the range gives the status in force at StartTime.
                    if (data_tmp == null)
                    {
                        data_tmp = qjbv;
                    }
                    // The walk continues back through records with status 10 or 11, so
                    // almSNoBefore ends on the oldest record of that run. Example: newest first 11
                    // (sno 50), 10 (sno 48), 1 (sno 45) gives 48. If the newest record is not 10
                    // or 11, the walk stops at once and the value stays 0.
                    if (qjbv.C_status != 10 && qjbv.C_status != 11)
                    {
                        break;
                    }
                    else
                    {
                        almSNoBefore = qjbv.C_chgtmsno;
                    }
                }

                if (data_tmp != null)
                {
                    // The entry starts at the range start, not at the record's own time, so its
                    // duration counts only time inside the range.
                    dataTmp = CreateNCStatusRecord(dbStartTime, data_tmp.C_chgtmsno, data_tmp.C_status, almSNoBefore);
                    ctrlTemp = data_tmp.C_ctrlmode;
                    statusTemp = data_tmp.C_status;
                    alarmTemp = data_tmp.C_status;
                }
                else
                {
                    // With no earlier record the range opens with status -1 and sequence number 0.
                    dataTmp = CreateNCStatusRecord(dbStartTime, 0, -1);
                }

                NCStatusList.Add(dataTmp);
            }
            catch (Exception e)
            {
                // A machine whose history tables are not made yet (42P01) has an empty list here;
                // any other query failure is passed on to the caller.
                if (e.InnerException != null && e.InnerException.Data.Contains("SqlState") && e.InnerException.Data["SqlState"].ToString() == "42P01")
                {
                    return NCStatusList;
                }
                throw;
            }

            // 開始時間と終了時間との時間差
            allTime = dbEndTime - dbStartTime;

            // Status changes inside the range, in sequence order, filtered by the clamped end.
            var query_Value =
               from m in MReordDBC.stsrecord_1
               join j in MReordDBC.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
               where (j.C_time >= StartTime && j.C_time <= dbEndTime)
               orderby m.C_chgtmsno
               select new { sno = m.C_chgtmsno, time = j.C_time, sts = m.C_status, ctrlmode = m.C_ctrlmode };

            try
            {
                foreach (var data in query_Value)
                {
                    // 経過情報結果分のデータステータス情報取得
                    if (statusTemp != data.sts)
                    {
                        // A change of raw status restarts the alarm run. A new status 10 or 11
                        // takes this record's sequence number, and anything else resets it to 0; a
                        // direct change from 10 to 11 also starts a new run.
                        almSNo = (data.sts == 10 || data.sts == 11) ? data.sno : 0;
                    }

                    if (dataTmp.C_status != data.sts)
                    {
                        // A new entry is opened unless all of these hold: this record's control
                        // mode is not 0, the control mode last seen on a differing record was 1,
                        // the open entry has status 1, and RecordMode is 0. In that case the
                        // change is folded into the open status 1 entry, which runs on until a
                        // later change is accepted.
                        if (data.ctrlmode == 0 || ctrlTemp != 1 || alarmTemp != 1 || RecordMode == 1)
                        {
                            // Closing the open entry: its duration ends at this record's time, and
                            // its share is taken of the whole clamped range.
                            dataTmp.status_time = data.time - dataTmp.C_time;
                            dataTmp.status_propotion = (double)dataTmp.status_time.Ticks / allTime.Ticks;
                            // The new entry carries the alarm run's first sequence number, so its
                            // messages come from the start of the run.
                            dataTmp = CreateNCStatusRecord(data.time, data.sno, data.sts, almSNo);
                            NCStatusList.Add(dataTmp);
                            alarmTemp = data.sts;
                        }
                        // Updated for every record that differs from the open entry, including
                        // folded ones, so the next decision sees the latest control mode.
                        ctrlTemp = data.ctrlmode;
                    }
                    i++;
                    statusTemp = data.sts;
                }
                // The last entry runs to the clamped end. Example: range 8:00–9:00 with status 1
                // before it, and changes to 10 at 8:10 and back to 1 at 8:40, give entries of 10,
                // 30 and 20 minutes with shares 1/6, 1/2 and 1/3.
                dataTmp.status_time = dbEndTime - dataTmp.C_time;
                dataTmp.status_propotion = (double)dataTmp.status_time.Ticks / allTime.Ticks;
            }
            catch (Exception e)
            {
                // On failure the error is passed on to the caller.
                throw;
            }

            return NCStatusList;
        }

        /// <summary>
        /// アラーム内容取得
        /// </summary>
        /// <returns>アラーム内容</returns>
        protected string[] GetAlmMessage(int Sno)
        {

            // Opens its own context, so each message lookup runs its own queries.
            MReordDBC = new mrecordDBContext(MachineId.ToString());

            var query_just_before =
                from m in MReordDBC.almrecord_1
                where (m.C_chgtmsno == Sno)
                orderby m.C_chgtmsno
                select m;

            // One message slot per path number, up to three; a slot stays empty when no alarm row
            // falls into it.
            string[] result = { "", "", "" };

            try
            {
                if (query_just_before.Count() >= 1)
                {
                    foreach (almrecord_1 qjb in query_just_before)
                    {
                        // Rows with a negative alarm number are skipped.
                        if (qjb.C_almno >= 0)
                        {
                            // Path numbers 0 and 1 both go to slot 0, 2 to slot 1 and 3 to slot 2;
                            // any other number indexes outside the array and throws.
                            short add = qjb.C_pathno;
                            if (add >0)
                            {
                                add = (short)(add - 1);
                            }
                            // Several alarms on one path are joined with line breaks.
                            if (result[add] != "")
                            {
                                result[add] += "\n";
                            }
                            // The prefix is placed before the format text, so prefix P, number 12
                            // and message M give 'P12 M'.
                            result[add] += String.Format(qjb.C_almprefix + "{0} {1}", qjb.C_almno, qjb.C_almmsg);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including an out-of-range path number, returns the messages
                // gathered so far.
                return result;
            }

            return result;
        }

        /// <summary>
        /// NC状態レコードの生成メソッド
        /// </summary>
        /// <param name="Time">時間データ</param>
        /// <param name="Sno">シーケンス番号</param>
        /// <param name="Status">状態</param>
        /// <param name="AlmSno">アラームのシーケンス番号</param>
        private NCStatusRecord CreateNCStatusRecord(DateTimeOffset Time, int Sno = 0, short Status = -1, int AlmSno = 0)
        {
            NCStatusRecord ret = new NCStatusRecord();
            ret.C_time = Time;
            ret.C_chgtmsno = Sno;
            ret.C_status = Status;
            ret.C_almChsno = AlmSno;
            string[] tmp = { "", "", "" };
            // Only alarm statuses 10 and 11 load messages; other entries get three empty strings.
            if (Status == 10 || Status == 11)
            {
                // The run's first sequence number is preferred; 0 means none was recorded, so the
                // entry's own number is used.
                int tmpSno = (AlmSno == 0) ? Sno : AlmSno;
                tmp = GetAlmMessage(tmpSno);
            }
            ret.almString = tmp;
            return ret;
        }

        /// <summary>
        /// アラーム状態リスト取得
        /// </summary>
        /// <returns>アラーム状態</returns>
        public List<NCAlertTmpStatus> GetAlarmStatusList()
        {
            List<NCAlertTmpStatus> AlarmStatusList = new List<NCAlertTmpStatus>();
            // Rebuilds the timeline from the database with the same folding rules that
            // GetStatusRecord uses.
            List<NCStatusRecord> NCStatus = this.GetNCStatusList();

            //アラーム情報取得
            foreach (var data in NCStatus)
            {
                // Each entry's alarm rows are looked up by its alarm run number and stamped with
                // the entry's start and duration; entries that are not alarms carry 0 as that
                // number.
                List<NCAlertTmpStatus> addAlarm = GetAlarmList(data.C_almChsno, data.C_time, data.C_time + data.status_time);

                if (addAlarm.Count > 0)
                {
                    AlarmStatusList.AddRange(addAlarm);
                }
            }

            // Rows from all entries are ordered by their own sequence number, ascending.
            AlarmStatusList.Sort((a, b) => (a.C_sno - b.C_sno));

            return AlarmStatusList;
        }

        /// <summary>
        /// アラーム内容取得
        /// </summary>
        /// <returns>アラーム内容</returns>
        protected List<NCAlertTmpStatus> GetAlarmList(int Sno, DateTimeOffset StartTime, DateTimeOffset EndTime)
        {
            List<NCAlertTmpStatus> tmpAlarmList = new List<NCAlertTmpStatus>();

            MReordDBC = new mrecordDBContext(MachineId.ToString());

            // アラーム情報取得
            var query_Value =
                from m in MReordDBC.almrecord_1
                where (m.C_chgtmsno == Sno)
                select m;

            // Keeps the first row for each pair of alarm number and prefix, so an alarm registered
            // twice under the same change number appears once.
            List<almrecord_1> sameching = new List<almrecord_1>();

            //二重登録された情報の排除
            try
            {
                foreach (almrecord_1 val in query_Value)
                {
                    // same stays true only when no kept row already has this number and prefix.
                    bool same = true;
                    foreach (almrecord_1 check in sameching)
                    {
                        if ((check.C_almno == val.C_almno) && (check.C_almprefix == val.C_almprefix))
                        {
                            same = false;
                            break;
                        }
                    }

                    if (same)
                    {
                        sameching.Add(val);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure while reading is passed on to the caller.
                throw;
            }


            //アラームステータス情報追加
            foreach (almrecord_1 val in sameching)
            {
                // C_date keeps only the clock time of the window start, without its offset, and
                // C_period is the window length; MachineName is null unless it was set.
                tmpAlarmList.Add(new NCAlertTmpStatus
                {
                    C_sno = val.C_sno,
                    C_almident = val.C_almprefix + val.C_almno.ToString(),
                    C_almmsg = val.C_almmsg,
                    C_date = StartTime.DateTime,
                    C_period = EndTime.DateTime - StartTime.DateTime,
                    C_machine_id = MachineId,
                    C_machine_name = MachineName
                });
            }

            return tmpAlarmList;
        }

        //未来日時の場合は無視ステータスで返却する
        protected NCStatusRecord GetIgnoreStatus(DateTimeOffset Start, DateTimeOffset End)
        {
            // Status -2 with sequence number 0, which loads no alarm messages.
            NCStatusRecord ret = CreateNCStatusRecord(Start, 0, -2);
            // A reversed range leaves the duration at its default.
            if (Start <= End)
            {
                ret.status_time = End - Start;
            }

            return ret;
        }


        /// <summary>
        /// ステータス情報の取得メソッド
        /// </summary>
        /// <returns>ステータション情報</returns>
        public List<NCStatusRecordData> GetNCStatusRecordDataList()
        {
            // Builds an unmerged list: the state in force at StartTime, then one entry per status
            // record in the range. Entries carry the control mode but no durations or shares.
            List<NCStatusRecordData> NCStatusList = new List<NCStatusRecordData>();

            DateTimeOffset dbStartTime = new DateTimeOffset(StartTime.DateTime, StartTime.Offset);
            DateTimeOffset dbEndTime = new DateTimeOffset(EndTime.DateTime, EndTime.Offset);

            //切削時間日跨ぎ対応：終了日時が未来日時を跨ぐ場合には、発生日時は本日まで取得
            if (dbEndTime > DateTimeOffset.Now)
            {
                dbEndTime = DateTimeOffset.Now;
            }

            NCStatusRecordData dataTmp = null;

            // 開始時間と終了時間との時間差
            TimeSpan allTime = new TimeSpan(0, 0, 0);

            // 対象機械のデータベースへ接続
            MReordDBC = new mrecordDBContext(MachineId.ToString());

            // 対象時刻直前のステータス情報取得
            var query_just_before =
                 from m in MReordDBC.stsrecord_1
                 join j in MReordDBC.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
                 where (j.C_time < StartTime)
                 orderby m.C_chgtmsno descending
                 select m;
            
            //対象時刻直前でのステータス取得
            try
            {
                // Only the newest record before the range is needed here, unlike GetNCStatusList,
                // which walks back through an alarm run.
                var query_just_before_Value = query_just_before.Take(1);

                if (query_just_before_Value.Count() == 0)
                {
                    // With no earlier record, the list starts with status -1 at the range start.
                    dataTmp = CreateNCStatusRecordData(dbStartTime, 0, -1);
                }
                else
                {
                    stsrecord_1 data_tmp = null;
                    foreach (stsrecord_1 qjbv in query_just_before_Value)
                    {
                        data_tmp = qjbv;
                    }

                    if (data_tmp !=null)
                    {
                        // The entry starts at the range start but keeps the earlier record's
                        // sequence number, status and control mode.
                        dataTmp = CreateNCStatusRecordData(dbStartTime, data_tmp.C_chgtmsno, data_tmp.C_status, data_tmp.C_ctrlmode);
                    }
                    else
                    {
                        dataTmp = CreateNCStatusRecordData(dbStartTime, 0, -1, 0);
                    }
                }

                NCStatusList.Add(dataTmp);
            }
            catch (Exception e)
            {
                // A failure returns the list as built, which is empty at this point.
                return NCStatusList;
            }

            // 開始時間と終了時間との時間差
            allTime = dbEndTime - dbStartTime;

            var query_Value =
               from m in MReordDBC.stsrecord_1
               join j in MReordDBC.chgtmrecord_1 on m.C_chgtmsno equals j.C_sno
               where (j.C_time >= StartTime && j.C_time <= dbEndTime)
               orderby m.C_chgtmsno
               select new { sno = m.C_chgtmsno, time = j.C_time, sts = m.C_status, ctrlmode = m.C_ctrlmode };

            try
            {
                // Every record becomes its own entry, including repeats of the same status, and
                // nothing is folded as in GetNCStatusList.
                foreach (var data in query_Value)
                {
                    // 経過情報結果分のデータステータス情報取得
                    dataTmp = CreateNCStatusRecordData(data.time, data.sno, data.sts, data.ctrlmode);

                    NCStatusList.Add(dataTmp);

                }

            }
            catch (Exception e)
            {
                // On failure the entries read so far are returned.
                return NCStatusList;
            }

            return NCStatusList;
        }

        /// <summary>
        /// NC状態データレコードの生成メソッド
        /// </summary>
        /// <param name="Sno">シーケンス番号</param>
        /// <param name="Time">時間データ</param>
        /// <param name="Status">状態</param>
        private NCStatusRecordData CreateNCStatusRecordData(DateTimeOffset Time, int Sno = 0, short Status = -1, short Ctrlmode=0)
        {
            // Plain construction with no database access; Ctrlmode defaults to 0.
            NCStatusRecordData ret = new NCStatusRecordData()
            {
                C_time = Time,
                C_chgtmsno = Sno,
                C_status = Status,
                C_ctrlmode = Ctrlmode
            };
            return ret;
        }

    }
}
