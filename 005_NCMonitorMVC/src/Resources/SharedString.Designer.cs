namespace NCMonitorMVC.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SharedString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SharedString() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NCMonitorMVC.Resources.SharedString", typeof(SharedString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします (
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   アラーム発生数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AlertCount {
            get {
                return ResourceManager.GetString("AlertCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラーム発生数割合 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AlertCountRate {
            get {
                return ResourceManager.GetString("AlertCountRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   件 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AlertCountUnit {
            get {
                return ResourceManager.GetString("AlertCountUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   累計（件）に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AlertCumulativeSum {
            get {
                return ResourceManager.GetString("AlertCumulativeSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポップアップに「発生件数」を表示中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AlertPopupToCount {
            get {
                return ResourceManager.GetString("AlertPopupToCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポップアップに「発生時刻」を表示中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AlertPopupToTime {
            get {
                return ResourceManager.GetString("AlertPopupToTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラーム継続時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AlertTime {
            get {
                return ResourceManager.GetString("AlertTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラーム継続時間割合 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AlertTimeRate {
            get {
                return ResourceManager.GetString("AlertTimeRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CheckDate {
            get {
                return ResourceManager.GetString("CheckDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付を入力してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CheckValidDate {
            get {
                return ResourceManager.GetString("CheckValidDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   使用工具番号 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupCntup {
            get {
                return ResourceManager.GetString("CntupCntup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   完了時刻 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupCompdttm {
            get {
                return ResourceManager.GetString("CntupCompdttm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工具摩耗 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupCount {
            get {
                return ResourceManager.GetString("CntupCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   T-CNT に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupCounter {
            get {
                return ResourceManager.GetString("CntupCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   経過時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupCountTime {
            get {
                return ResourceManager.GetString("CntupCountTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カウントアップ一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupDispAll {
            get {
                return ResourceManager.GetString("CntupDispAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupGroup {
            get {
                return ResourceManager.GetString("CntupGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工具No に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupNo {
            get {
                return ResourceManager.GetString("CntupNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工具交換通知 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupNotice {
            get {
                return ResourceManager.GetString("CntupNotice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スタート-静止-完了-取外待ち に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupNStpSrtEnd {
            get {
                return ResourceManager.GetString("CntupNStpSrtEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工具ツリー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupPath {
            get {
                return ResourceManager.GetString("CntupPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   寿命値 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupPreset {
            get {
                return ResourceManager.GetString("CntupPreset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   寿命時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupPresetTime {
            get {
                return ResourceManager.GetString("CntupPresetTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IT残数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupRemNum {
            get {
                return ResourceManager.GetString("CntupRemNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IT残時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupRemtm {
            get {
                return ResourceManager.GetString("CntupRemtm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   寿命指標 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupTlife {
            get {
                return ResourceManager.GetString("CntupTlife", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予告間隔値 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CntupWithin {
            get {
                return ResourceManager.GetString("CntupWithin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全機 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CSVFileNameAllMachine {
            get {
                return ResourceManager.GetString("CSVFileNameAllMachine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラームメッセージ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CsvStatusAlmMsg {
            get {
                return ResourceManager.GetString("CsvStatusAlmMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   状態名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CsvStatusName {
            get {
                return ResourceManager.GetString("CsvStatusName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   状態数値 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CsvStatusNumber {
            get {
                return ResourceManager.GetString("CsvStatusNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   割合％ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CsvStatusRatio {
            get {
                return ResourceManager.GetString("CsvStatusRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   時間間隔(５分間) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CsvTimeSpan {
            get {
                return ResourceManager.GetString("CsvTimeSpan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了時刻 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelEndtime {
            get {
                return ResourceManager.GetString("DateSelEndtime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   過去2週間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelLast14d {
            get {
                return ResourceManager.GetString("DateSelLast14d", resourceCulture);
            }
        }
        
        /// <summary>
        ///   過去30日間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelLast30d {
            get {
                return ResourceManager.GetString("DateSelLast30d", resourceCulture);
            }
        }
        
        /// <summary>
        ///   過去7日間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelLast7d {
            get {
                return ResourceManager.GetString("DateSelLast7d", resourceCulture);
            }
        }
        
        /// <summary>
        ///   先月 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelLastmonth {
            get {
                return ResourceManager.GetString("DateSelLastmonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   先週 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelLastweek {
            get {
                return ResourceManager.GetString("DateSelLastweek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ロケール に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelLocale {
            get {
                return ResourceManager.GetString("DateSelLocale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   期間選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelPeriod {
            get {
                return ResourceManager.GetString("DateSelPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始時刻 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelStarttime {
            get {
                return ResourceManager.GetString("DateSelStarttime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   今月 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelThismonth {
            get {
                return ResourceManager.GetString("DateSelThismonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   今週 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DateSelThisweek {
            get {
                return ResourceManager.GetString("DateSelThisweek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeDate {
            get {
                return ResourceManager.GetString("DatetimeDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeDay {
            get {
                return ResourceManager.GetString("DatetimeDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeDayTime {
            get {
                return ResourceManager.GetString("DatetimeDayTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最終日 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeEndDay {
            get {
                return ResourceManager.GetString("DatetimeEndDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最終日数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeEndDayTime {
            get {
                return ResourceManager.GetString("DatetimeEndDayTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeEndFooter {
            get {
                return ResourceManager.GetString("DatetimeEndFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   停止期間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeEndHeader {
            get {
                return ResourceManager.GetString("DatetimeEndHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終日時 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeEndTime {
            get {
                return ResourceManager.GetString("DatetimeEndTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最終週 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeEndWeek {
            get {
                return ResourceManager.GetString("DatetimeEndWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   休日 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeHoliday {
            get {
                return ResourceManager.GetString("DatetimeHoliday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   時 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeHour {
            get {
                return ResourceManager.GetString("DatetimeHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   分 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeMinute {
            get {
                return ResourceManager.GetString("DatetimeMinute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働終了時刻 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeOperationEndTime {
            get {
                return ResourceManager.GetString("DatetimeOperationEndTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働開始時刻 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeOperationStartTime {
            get {
                return ResourceManager.GetString("DatetimeOperationStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   地域 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeReginal {
            get {
                return ResourceManager.GetString("DatetimeReginal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   秒 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeSecond {
            get {
                return ResourceManager.GetString("DatetimeSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始日 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeStartDay {
            get {
                return ResourceManager.GetString("DatetimeStartDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始日数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeStartDayTime {
            get {
                return ResourceManager.GetString("DatetimeStartDayTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeStartFooter {
            get {
                return ResourceManager.GetString("DatetimeStartFooter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   休転期間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeStartHeader {
            get {
                return ResourceManager.GetString("DatetimeStartHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始時刻 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeStartTime {
            get {
                return ResourceManager.GetString("DatetimeStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   起始週 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeStartWeek {
            get {
                return ResourceManager.GetString("DatetimeStartWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   （所要時間／日を時で表現） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeTimeSpanHours {
            get {
                return ResourceManager.GetString("DatetimeTimeSpanHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   週間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DatetimeWeek {
            get {
                return ResourceManager.GetString("DatetimeWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テーブルに記録がありません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DTEmptyTable {
            get {
                return ResourceManager.GetString("DTEmptyTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///    に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DTInfo {
            get {
                return ResourceManager.GetString("DTInfo", resourceCulture);
            }
        }
        
        public static string DTInfoFiltered {
            get {
                return ResourceManager.GetString("DTInfoFiltered", resourceCulture);
            }
        }
        
        public static string DTLengthMenu {
            get {
                return ResourceManager.GetString("DTLengthMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データを読み込み中... に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DTLoadingRecords {
            get {
                return ResourceManager.GetString("DTLoadingRecords", resourceCulture);
            }
        }
        
        public static string DTPaginateFirst {
            get {
                return ResourceManager.GetString("DTPaginateFirst", resourceCulture);
            }
        }
        
        public static string DTPaginateLast {
            get {
                return ResourceManager.GetString("DTPaginateLast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   次へ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DTPaginateNext {
            get {
                return ResourceManager.GetString("DTPaginateNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   前へ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DTPaginatePrevious {
            get {
                return ResourceManager.GetString("DTPaginatePrevious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   処理中... に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DTProcessing {
            get {
                return ResourceManager.GetString("DTProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DTSearch {
            get {
                return ResourceManager.GetString("DTSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   該当する記録がありません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DTZeroRecords {
            get {
                return ResourceManager.GetString("DTZeroRecords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＣＯ２ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Emissions {
            get {
                return ResourceManager.GetString("Emissions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ＣＯ２[kg-CO２/Ｗ] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string EmissionsShort {
            get {
                return ResourceManager.GetString("EmissionsShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   帳票生成日時 | に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GenerationDatetime {
            get {
                return ResourceManager.GetString("GenerationDatetime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日,月,火,水,木,金,土 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GntDow {
            get {
                return ResourceManager.GetString("GntDow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   1月,2月,3月,4月,5月,6月,7月,8月,9月,10月,11月,12月 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GntMonths {
            get {
                return ResourceManager.GetString("GntMonths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   体系あたりの表示品数：個 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GntPagelengthMsg {
            get {
                return ResourceManager.GetString("GntPagelengthMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   実績データ取り込み中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GntWait {
            get {
                return ResourceManager.GetString("GntWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループで絞り込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GroupFilterUpdate {
            get {
                return ResourceManager.GetString("GroupFilterUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザーズマニュアル( 基本編 ) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HelpManualName {
            get {
                return ResourceManager.GetString("HelpManualName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   項目表示名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ItemDef {
            get {
                return ResourceManager.GetString("ItemDef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   項目 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ItemItem {
            get {
                return ResourceManager.GetString("ItemItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   英文名  に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ItemNameEn {
            get {
                return ResourceManager.GetString("ItemNameEn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   和文名  に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ItemNameJp {
            get {
                return ResourceManager.GetString("ItemNameJp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   名称 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ItemPagename {
            get {
                return ResourceManager.GetString("ItemPagename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   単位１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ItemReserve1 {
            get {
                return ResourceManager.GetString("ItemReserve1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   単位２ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ItemReserve2 {
            get {
                return ResourceManager.GetString("ItemReserve2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示言語 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   戻る に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkBack {
            get {
                return ResourceManager.GetString("LinkBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   登録 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkCreate {
            get {
                return ResourceManager.GetString("LinkCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   まとめて登録 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkCreateBat {
            get {
                return ResourceManager.GetString("LinkCreateBat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkDelete {
            get {
                return ResourceManager.GetString("LinkDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示チェックをまとめて削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkDeleteBat {
            get {
                return ResourceManager.GetString("LinkDeleteBat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   詳細 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkDetail {
            get {
                return ResourceManager.GetString("LinkDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkEdit {
            get {
                return ResourceManager.GetString("LinkEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予定一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkPlanGantt {
            get {
                return ResourceManager.GetString("LinkPlanGantt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予定行表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkPlanListView {
            get {
                return ResourceManager.GetString("LinkPlanListView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   保存 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LinkSave {
            get {
                return ResourceManager.GetString("LinkSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   （稼働中の平均） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MachiningAverage {
            get {
                return ResourceManager.GetString("MachiningAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   加工サイクル | に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MachiningCycle {
            get {
                return ResourceManager.GetString("MachiningCycle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   実加工時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MachiningCycleTime {
            get {
                return ResourceManager.GetString("MachiningCycleTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   （稼働中の中央値ｔ) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MachiningMedian {
            get {
                return ResourceManager.GetString("MachiningMedian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   達成率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnAchievementRat {
            get {
                return ResourceManager.GetString("McnAchievementRat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   実績 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnActual {
            get {
                return ResourceManager.GetString("McnActual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラーム に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnAlarm {
            get {
                return ResourceManager.GetString("McnAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnComment {
            get {
                return ResourceManager.GetString("McnComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   生産数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnCount {
            get {
                return ResourceManager.GetString("McnCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サイクルタイム に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnCycleTime {
            get {
                return ResourceManager.GetString("McnCycleTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不良数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnDefective {
            get {
                return ResourceManager.GetString("McnDefective", resourceCulture);
            }
        }
        
        /// <summary>
        ///   機種 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnGroup {
            get {
                return ResourceManager.GetString("McnGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   機能 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnGroup2 {
            get {
                return ResourceManager.GetString("McnGroup2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラームメッセージ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnMessage {
            get {
                return ResourceManager.GetString("McnMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工作機械名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnName {
            get {
                return ResourceManager.GetString("McnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ワンサイクル時間（＋停止時間） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnOneCycleStop {
            get {
                return ResourceManager.GetString("McnOneCycleStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オペレータメッセージ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnOperatorMes {
            get {
                return ResourceManager.GetString("McnOperatorMes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   計画数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnPlan {
            get {
                return ResourceManager.GetString("McnPlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プログラム名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnProgramName {
            get {
                return ResourceManager.GetString("McnProgramName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   進捗率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnProgressRate {
            get {
                return ResourceManager.GetString("McnProgressRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnRunningRate {
            get {
                return ResourceManager.GetString("McnRunningRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnRunningTime {
            get {
                return ResourceManager.GetString("McnRunningTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工作機械名（全機） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnSelAllMachines {
            get {
                return ResourceManager.GetString("McnSelAllMachines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループ１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnSelGroup1 {
            get {
                return ResourceManager.GetString("McnSelGroup1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループ２ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnSelGroup2 {
            get {
                return ResourceManager.GetString("McnSelGroup2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工作機械名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnSelMCname {
            get {
                return ResourceManager.GetString("McnSelMCname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   定時ベース目標 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string McnTarget {
            get {
                return ResourceManager.GetString("McnTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終業時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgCalcEndtime {
            get {
                return ResourceManager.GetString("MsgCalcEndtime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   始業時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgCalcStarttime {
            get {
                return ResourceManager.GetString("MsgCalcStarttime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SMOOSS-Iコレクターの立上げで未処理作成しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgCollectorError {
            get {
                return ResourceManager.GetString("MsgCollectorError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SMOOSS-Iコレクターへの接続に失敗しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgConnectError {
            get {
                return ResourceManager.GetString("MsgConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択された項目を削除しますか？ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgDeleteBatchItems {
            get {
                return ResourceManager.GetString("MsgDeleteBatchItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   この項目を削除しますか？ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgDeleteItem {
            get {
                return ResourceManager.GetString("MsgDeleteItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInputDate {
            get {
                return ResourceManager.GetString("MsgInputDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了日を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInputEndDate {
            get {
                return ResourceManager.GetString("MsgInputEndDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了時刻を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInputEndTime {
            get {
                return ResourceManager.GetString("MsgInputEndTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始日を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInputStartDate {
            get {
                return ResourceManager.GetString("MsgInputStartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始時刻を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInputStartTime {
            get {
                return ResourceManager.GetString("MsgInputStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   時刻を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInputTime {
            get {
                return ResourceManager.GetString("MsgInputTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付が異常値です（今までの日付と乖離しています） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyDate {
            get {
                return ResourceManager.GetString("MsgModifyDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   2038年 の２月１６日以降は登録できません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyEndDate {
            get {
                return ResourceManager.GetString("MsgModifyEndDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   正解な日付形式で入力してください　yyyy/MM/dd hh:mm:ss に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyEndTime {
            get {
                return ResourceManager.GetString("MsgModifyEndTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力できません（ -5.2e18 から 9.2e18の整数で記入してください） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyGE1Number {
            get {
                return ResourceManager.GetString("MsgModifyGE1Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力できません（-32768～32767の範囲で記入してください） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyInt {
            get {
                return ResourceManager.GetString("MsgModifyInt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力できません（-5.2e18 から 9.2e18の整数で記入してください） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyNumber {
            get {
                return ResourceManager.GetString("MsgModifyNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力できません（ 0～32767の範囲で記入してください） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyPositiveInt {
            get {
                return ResourceManager.GetString("MsgModifyPositiveInt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力できません（ 0～9.2e18の範囲で記入してください） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyPositiveNumber {
            get {
                return ResourceManager.GetString("MsgModifyPositiveNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   2038年 の１月１９日以前は登録できません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyStartDate {
            get {
                return ResourceManager.GetString("MsgModifyStartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了日時が開始日時よりも過去です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyStartEnd {
            get {
                return ResourceManager.GetString("MsgModifyStartEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   正解な日付形式で入力してください　yyyy/MM/dd hh:mm:ss に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyStartTime {
            get {
                return ResourceManager.GetString("MsgModifyStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始日時が終了日時よりも未来です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgModifyTime {
            get {
                return ResourceManager.GetString("MsgModifyTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工作機械を選択してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSelectMachineName {
            get {
                return ResourceManager.GetString("MsgSelectMachineName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   処理項目を選択してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSelectOperation {
            get {
                return ResourceManager.GetString("MsgSelectOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   設定値をマスタに物理保存すると共に、現在時点から画面表示にも反映しますか？ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSetAndUpdate {
            get {
                return ResourceManager.GetString("MsgSetAndUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   引当なし に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgWithoutRelevance {
            get {
                return ResourceManager.GetString("MsgWithoutRelevance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   達成率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListAchievement {
            get {
                return ResourceManager.GetString("NCListAchievement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   完了時刻 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListComp {
            get {
                return ResourceManager.GetString("NCListComp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サイクル時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListCycle {
            get {
                return ResourceManager.GetString("NCListCycle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   差異 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListDiff {
            get {
                return ResourceManager.GetString("NCListDiff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   加工時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListOSTi {
            get {
                return ResourceManager.GetString("NCListOSTi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   計画サイクル時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListPlanCycleTm {
            get {
                return ResourceManager.GetString("NCListPlanCycleTm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   進捗率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListProgress {
            get {
                return ResourceManager.GetString("NCListProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListRate {
            get {
                return ResourceManager.GetString("NCListRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   残数量 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListRemain {
            get {
                return ResourceManager.GetString("NCListRemain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   数値１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListReserve1 {
            get {
                return ResourceManager.GetString("NCListReserve1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   数値２ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListReserve2 {
            get {
                return ResourceManager.GetString("NCListReserve2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   運転時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListRTime {
            get {
                return ResourceManager.GetString("NCListRTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予定日時 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListScheduleDate {
            get {
                return ResourceManager.GetString("NCListScheduleDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ノルマ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListTarget {
            get {
                return ResourceManager.GetString("NCListTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   運転時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListTime {
            get {
                return ResourceManager.GetString("NCListTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全残数量 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListTotalRemain {
            get {
                return ResourceManager.GetString("NCListTotalRemain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画登録内容 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListWorkplan {
            get {
                return ResourceManager.GetString("NCListWorkplan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予備項目１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCListWorkplanReserve1 {
            get {
                return ResourceManager.GetString("NCListWorkplanReserve1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   休転 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCStatus0 {
            get {
                return ResourceManager.GetString("NCStatus0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   加工中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCStatus1 {
            get {
                return ResourceManager.GetString("NCStatus1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   モデ不一致 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCStatus10 {
            get {
                return ResourceManager.GetString("NCStatus10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   電源オフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCStatus11 {
            get {
                return ResourceManager.GetString("NCStatus11", resourceCulture);
            }
        }
        
        public static string NCStatus11s {
            get {
                return ResourceManager.GetString("NCStatus11s", resourceCulture);
            }
        }

        /// <summary>
        ///   加工中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCStatus1s {
            get {
                return ResourceManager.GetString("NCStatus1s", resourceCulture);
            }
        }
        
        /// <summary>
        ///   自動運転停止 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCStatus20 {
            get {
                return ResourceManager.GetString("NCStatus20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データなし に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NCStatusNo {
            get {
                return ResourceManager.GetString("NCStatusNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   全機 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndAllMachines {
            get {
                return ResourceManager.GetString("PagecndAllMachines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了日 * に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndEndDate {
            get {
                return ResourceManager.GetString("PagecndEndDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループ１項目選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndGroup1Name {
            get {
                return ResourceManager.GetString("PagecndGroup1Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   グループ２項目選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndGroup2Name {
            get {
                return ResourceManager.GetString("PagecndGroup2Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   を取得して集計しなおす に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndHours {
            get {
                return ResourceManager.GetString("PagecndHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工作機械名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndMachineName {
            get {
                return ResourceManager.GetString("PagecndMachineName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始日 * に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndStartDate {
            get {
                return ResourceManager.GetString("PagecndStartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   抽出時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndTimeSpan {
            get {
                return ResourceManager.GetString("PagecndTimeSpan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   抽出 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PagecndUpdate {
            get {
                return ResourceManager.GetString("PagecndUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   電力消費 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PowerConsumption {
            get {
                return ResourceManager.GetString("PowerConsumption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   電力 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PowerConsumShort {
            get {
                return ResourceManager.GetString("PowerConsumShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   １サイクル電力消費 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PowerOneCycle {
            get {
                return ResourceManager.GetString("PowerOneCycle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   時間帯構成グラフ表示（％表示切替）　 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrdHistDispRatio {
            get {
                return ResourceManager.GetString("PrdHistDispRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライン集計（秒） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrdHistDtTotalTime {
            get {
                return ResourceManager.GetString("PrdHistDtTotalTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライン集計表示　 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrdHistHideTotalTime {
            get {
                return ResourceManager.GetString("PrdHistHideTotalTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライン集計非表示　 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrdHistShowTotalTime {
            get {
                return ResourceManager.GetString("PrdHistShowTotalTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予定作成 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PrdHistTblCreatePlan {
            get {
                return ResourceManager.GetString("PrdHistTblCreatePlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   （稼働中の平均） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessAverage {
            get {
                return ResourceManager.GetString("ProcessAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サイクル | に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessCycle {
            get {
                return ResourceManager.GetString("ProcessCycle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サイクル時間（ネジ切り中を除く） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessCycleTime {
            get {
                return ResourceManager.GetString("ProcessCycleTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不良数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessDefective {
            get {
                return ResourceManager.GetString("ProcessDefective", resourceCulture);
            }
        }
        
        /// <summary>
        ///   処理項目名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessItem {
            get {
                return ResourceManager.GetString("ProcessItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   （稼働中の中央値ｔ) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessMedian {
            get {
                return ResourceManager.GetString("ProcessMedian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   生産数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessRate {
            get {
                return ResourceManager.GetString("ProcessRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessRunningRate {
            get {
                return ResourceManager.GetString("ProcessRunningRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   運転時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessRunningTime {
            get {
                return ResourceManager.GetString("ProcessRunningTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessTime {
            get {
                return ResourceManager.GetString("ProcessTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///    に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessTotal {
            get {
                return ResourceManager.GetString("ProcessTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工作機械ごとに表示された数量は対象期間中の稼働率（稼働時間/稼働時間＋利用停止時間）です。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProcessUnitPeriod {
            get {
                return ResourceManager.GetString("ProcessUnitPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   不良数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProductDefectiveCount {
            get {
                return ResourceManager.GetString("ProductDefectiveCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考選択１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProductRemarks1 {
            get {
                return ResourceManager.GetString("ProductRemarks1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考選択２ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProductRemarks2 {
            get {
                return ResourceManager.GetString("ProductRemarks2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考選択３ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProductRemarks3 {
            get {
                return ResourceManager.GetString("ProductRemarks3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考選択４ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProductRemarks4 {
            get {
                return ResourceManager.GetString("ProductRemarks4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   備考選択５ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ProductRemarks5 {
            get {
                return ResourceManager.GetString("ProductRemarks5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エア に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrAir {
            get {
                return ResourceManager.GetString("PwrAir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バーフィーダ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrBarfeeder {
            get {
                return ResourceManager.GetString("PwrBarfeeder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   チップｺﾝﾍﾞｱ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrChipCnvr {
            get {
                return ResourceManager.GetString("PwrChipCnvr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CLポンプ（7.5/11kw） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrClpmp07 {
            get {
                return ResourceManager.GetString("PwrClpmp07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CLポンプ（22/26kw） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrClpmp25 {
            get {
                return ResourceManager.GetString("PwrClpmp25", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CLポンプ（6.9kw） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrClpmp69 {
            get {
                return ResourceManager.GetString("PwrClpmp69", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CLポンプ２（6.9kw） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrClpmp69_2 {
            get {
                return ResourceManager.GetString("PwrClpmp69_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CLポンプメイン（現状） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrClpmpMain {
            get {
                return ResourceManager.GetString("PwrClpmpMain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CLポンプサブ（現状） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrClpmpSub {
            get {
                return ResourceManager.GetString("PwrClpmpSub", resourceCulture);
            }
        }
        
        /// <summary>
        ///   左構成機 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrConfigLeft {
            get {
                return ResourceManager.GetString("PwrConfigLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   右構成機 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrConfigRight {
            get {
                return ResourceManager.GetString("PwrConfigRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ｺﾝﾍﾞﾔ　(左側のチップコンベア)（kw/h） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrConveyor {
            get {
                return ResourceManager.GetString("PwrConveyor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   戸開閉 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrDoorRock {
            get {
                return ResourceManager.GetString("PwrDoorRock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エフェクト に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrEffect {
            get {
                return ResourceManager.GetString("PwrEffect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファン（チップファン）（kw/h） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrFan {
            get {
                return ResourceManager.GetString("PwrFan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示切替 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrGraphView {
            get {
                return ResourceManager.GetString("PwrGraphView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ハイドロＭＴＲ（kw/h） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrHydmtr {
            get {
                return ResourceManager.GetString("PwrHydmtr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   照明 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrLight {
            get {
                return ResourceManager.GetString("PwrLight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   潤滑油（潤滑剤／ミスト） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrLubrication {
            get {
                return ResourceManager.GetString("PwrLubrication", resourceCulture);
            }
        }
        
        public static string PwrNonSupport {
            get {
                return ResourceManager.GetString("PwrNonSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   油水分MTR（kw/h） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrOilSkmr {
            get {
                return ResourceManager.GetString("PwrOilSkmr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オプション１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrOption1 {
            get {
                return ResourceManager.GetString("PwrOption1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オプション２（kw/h） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrOption2 {
            get {
                return ResourceManager.GetString("PwrOption2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オプション３（kw/h） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrOption3 {
            get {
                return ResourceManager.GetString("PwrOption3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オプション４（kw/h） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrOption4 {
            get {
                return ResourceManager.GetString("PwrOption4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オプション５（kw/h） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrOption5 {
            get {
                return ResourceManager.GetString("PwrOption5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   その他 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrOther {
            get {
                return ResourceManager.GetString("PwrOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポンプ（７．５／１１kw） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrPump {
            get {
                return ResourceManager.GetString("PwrPump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポンプ２（ＮＡＩＲーｓ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrPump2 {
            get {
                return ResourceManager.GetString("PwrPump2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   左リデュース に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrReduceLeft {
            get {
                return ResourceManager.GetString("PwrReduceLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   右リデュース に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrReduceRight {
            get {
                return ResourceManager.GetString("PwrReduceRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーボ（Ｘ－Ｙ－ＺＢ軸） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrServo {
            get {
                return ResourceManager.GetString("PwrServo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スピンドルCLクーラ（あぶか対応） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrSpdlCooler {
            get {
                return ResourceManager.GetString("PwrSpdlCooler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スピンドル（１１／１５ｋｗ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PwrSpindle {
            get {
                return ResourceManager.GetString("PwrSpindle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   実績検索・表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchCalActTime {
            get {
                return ResourceManager.GetString("SearchCalActTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///    かつ  に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchCrAnd {
            get {
                return ResourceManager.GetString("SearchCrAnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   件数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchCrCnt {
            get {
                return ResourceManager.GetString("SearchCrCnt", resourceCulture);
            }
        }
        
        /// <summary>
        ///    以下 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchCrEnd {
            get {
                return ResourceManager.GetString("SearchCrEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///    （同じ）  に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchCrEq {
            get {
                return ResourceManager.GetString("SearchCrEq", resourceCulture);
            }
        }
        
        /// <summary>
        ///    または  に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchCrOr {
            get {
                return ResourceManager.GetString("SearchCrOr", resourceCulture);
            }
        }
        
        /// <summary>
        ///    以上 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchCrStatr {
            get {
                return ResourceManager.GetString("SearchCrStatr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   実績検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchHist {
            get {
                return ResourceManager.GetString("SearchHist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予定検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchPlan {
            get {
                return ResourceManager.GetString("SearchPlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画備考 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchProgComment {
            get {
                return ResourceManager.GetString("SearchProgComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プログラム名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchProgName {
            get {
                return ResourceManager.GetString("SearchProgName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索項目 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchSearchItem {
            get {
                return ResourceManager.GetString("SearchSearchItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索結果一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchSearchResults {
            get {
                return ResourceManager.GetString("SearchSearchResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索実行 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchSearchRun {
            get {
                return ResourceManager.GetString("SearchSearchRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   停止時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SearchStop {
            get {
                return ResourceManager.GetString("SearchStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工作機械名（全機） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SelMachineSelAll {
            get {
                return ResourceManager.GetString("SelMachineSelAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SpindleRun時間＋TuningON時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SResultActualCal {
            get {
                return ResourceManager.GetString("SResultActualCal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   停止詳細 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SResultDetail {
            get {
                return ResourceManager.GetString("SResultDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SResultPlan {
            get {
                return ResourceManager.GetString("SResultPlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   生産 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SResultProd {
            get {
                return ResourceManager.GetString("SResultProd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   集計結果 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SResultResult {
            get {
                return ResourceManager.GetString("SResultResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索結果 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SResultSearch {
            get {
                return ResourceManager.GetString("SResultSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラームで絞り込み に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsListAlarmFilter {
            get {
                return ResourceManager.GetString("StsListAlarmFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   工作機械名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsListMachine {
            get {
                return ResourceManager.GetString("StsListMachine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   経過状況（当日までの積算データ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsListSel1Day {
            get {
                return ResourceManager.GetString("StsListSel1Day", resourceCulture);
            }
        }
        
        /// <summary>
        ///   自動ページめくり　［全停止分析］ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsListSelAutoPage {
            get {
                return ResourceManager.GetString("StsListSelAutoPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ［全停止分析］ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsListSelTotal {
            get {
                return ResourceManager.GetString("StsListSelTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働分析（1日） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsRecDayView {
            get {
                return ResourceManager.GetString("StsRecDayView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   円グラフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsrecPieChart {
            get {
                return ResourceManager.GetString("StsrecPieChart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   時間グラフ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsrecTimeChart {
            get {
                return ResourceManager.GetString("StsrecTimeChart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働分析（期間） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StsRecTotalView {
            get {
                return ResourceManager.GetString("StsRecTotalView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   達成率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileAchievementRate {
            get {
                return ResourceManager.GetString("TileAchievementRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   表示切替 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileAll {
            get {
                return ResourceManager.GetString("TileAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   詳細表示画面閉じる に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileCloseDetailView {
            get {
                return ResourceManager.GetString("TileCloseDetailView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   差異 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileDiff {
            get {
                return ResourceManager.GetString("TileDiff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   過不足数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileDifference {
            get {
                return ResourceManager.GetString("TileDifference", resourceCulture);
            }
        }
        
        /// <summary>
        ///    表示切り替え に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileModeChangeTitle {
            get {
                return ResourceManager.GetString("TileModeChangeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   進捗率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileProgressRate {
            get {
                return ResourceManager.GetString("TileProgressRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileRate {
            get {
                return ResourceManager.GetString("TileRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   １日 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TileToday {
            get {
                return ResourceManager.GetString("TileToday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラーム分析 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleAlarmAnalysis {
            get {
                return ResourceManager.GetString("TitleAlarmAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アラーム一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleAlarmList {
            get {
                return ResourceManager.GetString("TitleAlarmList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カウントアップ一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleCountupList {
            get {
                return ResourceManager.GetString("TitleCountupList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ヘルプ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleHelp {
            get {
                return ResourceManager.GetString("TitleHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   項目表示一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleItemName {
            get {
                return ResourceManager.GetString("TitleItemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働データ一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleMachiningRecord {
            get {
                return ResourceManager.GetString("TitleMachiningRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   モニタ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleMonitor {
            get {
                return ResourceManager.GetString("TitleMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NC記録検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleNCList {
            get {
                return ResourceManager.GetString("TitleNCList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   加工履歴 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleNCProcessing {
            get {
                return ResourceManager.GetString("TitleNCProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NC状態記録 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleNCStatusRecord {
            get {
                return ResourceManager.GetString("TitleNCStatusRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NC状態記録（一定間隔の状態分析） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleNCStatusRecordDayView {
            get {
                return ResourceManager.GetString("TitleNCStatusRecordDayView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   状態積み上げ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleNCStatusTilling {
            get {
                return ResourceManager.GetString("TitleNCStatusTilling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働分析 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleOperation {
            get {
                return ResourceManager.GetString("TitleOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼働データ（Ｂ、Ｂ＋２）一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitlePluralMachiningRecord {
            get {
                return ResourceManager.GetString("TitlePluralMachiningRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   加工履歴（Ｂ＋２） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitlePluralNCProcessing {
            get {
                return ResourceManager.GetString("TitlePluralNCProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   生産分析(B、B＋２） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleProduction {
            get {
                return ResourceManager.GetString("TitleProduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   記録 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleRecord {
            get {
                return ResourceManager.GetString("TitleRecord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleSearch {
            get {
                return ResourceManager.GetString("TitleSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleSetting {
            get {
                return ResourceManager.GetString("TitleSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SMOOSS-i に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleTitle {
            get {
                return ResourceManager.GetString("TitleTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ユーザーズマニュアル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleUsersManual {
            get {
                return ResourceManager.GetString("TitleUsersManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TitleWorkPlan {
            get {
                return ResourceManager.GetString("TitleWorkPlan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ｈ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UnitHour {
            get {
                return ResourceManager.GetString("UnitHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ％ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UnitRate {
            get {
                return ResourceManager.GetString("UnitRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   秒 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UnitSecond {
            get {
                return ResourceManager.GetString("UnitSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   JA に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string VuetifyLang {
            get {
                return ResourceManager.GetString("VuetifyLang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ガント表示歯車一覧 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanCal {
            get {
                return ResourceManager.GetString("WorkPlanCal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終業時間／始業時間 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanCalEndtime {
            get {
                return ResourceManager.GetString("WorkPlanCalEndtime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   完了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanCalFin {
            get {
                return ResourceManager.GetString("WorkPlanCalFin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   計算実行中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanCalIng {
            get {
                return ResourceManager.GetString("WorkPlanCalIng", resourceCulture);
            }
        }
        
        /// <summary>
        ///   稼動開始／稼動終了 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanCalStarttime {
            get {
                return ResourceManager.GetString("WorkPlanCalStarttime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   閉じる に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanClose {
            get {
                return ResourceManager.GetString("WorkPlanClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サイクルタイム に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkplanCT {
            get {
                return ResourceManager.GetString("WorkplanCT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   通常対応工数（ｈ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanNorOperationTime {
            get {
                return ResourceManager.GetString("WorkPlanNorOperationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   加工数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkplanNum {
            get {
                return ResourceManager.GetString("WorkplanNum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   予定稼働率 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkplanPlanRunRate {
            get {
                return ResourceManager.GetString("WorkplanPlanRunRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画備考 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanPrgComment {
            get {
                return ResourceManager.GetString("WorkPlanPrgComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   生産時間（ｈ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanProductionTime {
            get {
                return ResourceManager.GetString("WorkPlanProductionTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   所要工数時間（ｈ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanRequireProductTime {
            get {
                return ResourceManager.GetString("WorkPlanRequireProductTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画項目１ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkplanReserve1 {
            get {
                return ResourceManager.GetString("WorkplanReserve1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画項目２ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkplanReserve2 {
            get {
                return ResourceManager.GetString("WorkplanReserve2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画項目３ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkplanReserve3 {
            get {
                return ResourceManager.GetString("WorkplanReserve3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画項目４ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkplanReserve4 {
            get {
                return ResourceManager.GetString("WorkplanReserve4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   作業計画項目５ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkplanReserve5 {
            get {
                return ResourceManager.GetString("WorkplanReserve5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   操作時間（ｈ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanReuse {
            get {
                return ResourceManager.GetString("WorkPlanReuse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   段取り時間（ｈ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanSetuptime {
            get {
                return ResourceManager.GetString("WorkPlanSetuptime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   停止時間（ｈ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanStopTime {
            get {
                return ResourceManager.GetString("WorkPlanStopTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   加工品生産時間（ｈ） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string WorkPlanTotalProdctTime {
            get {
                return ResourceManager.GetString("WorkPlanTotalProdctTime", resourceCulture);
            }
        }
    }
}
