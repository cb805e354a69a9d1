namespace MibeVio
{
    /// <summary>
    /// Every value here is const, so it is compiled into each assembly that references it. After
    /// changing one, rebuild both client and service, or the two sides will disagree.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// コールバック先のベースアドレス
        /// </summary>
        public const string BaseAddress = @"net.tcp://localhost:8732/pelveria";

        /// <summary>
        /// エンドポイント名
        /// </summary>
        public const string Endpoint = @"cnccomm";

        /// <summary>
        /// 対象機械種 : FANUC NC
        /// </summary>
        public const short FANUC_NC = 1;
        /// <summary>
        /// 対象機械種 : MITSUBISHI NC
        /// </summary>
        public const short MITSUBISHI_NC = 2;
        /// <summary>
        /// 対象機械種 : FANUC NC (OC)
        /// </summary>
        public const short FANUC_NC_OC = 3;
        /// <summary>
        /// 対象機械種 : MITSUBISHI NC (OC)
        /// </summary>
        public const short MITSUBISHI_NC_OC = 4;

        /// <summary>
        /// 処理結果
        ///  OK
        /// </summary>
        public const short Ok = 0;

        /// <summary>
        /// 処理結果
        ///  Cncプログラム名相違
        /// </summary>
        public const short ErrCncPrgName = 1901;
        /// <summary>
        /// 処理結果
        ///  メインプログラム転送エラー
        /// </summary>
        public const short ErrDwnMainPrg = 1902;
        /// <summary>
        /// 処理結果
        ///  同名プログラム存在
        /// </summary>
        public const short ErrPrgExists = 1903;
        /// <summary>
        /// 処理結果
        ///  指定プログラムはPAではない
        /// </summary>
        public const short ErrNotPA = 1904;
        /// <summary>
        /// 処理結果
        ///  PA情報が取得できない
        /// </summary>
        public const short ErrDwnPA = 1905;
        /// <summary>
        /// 処理結果
        ///  パス番号不正
        /// </summary>
        public const short ErrPathNo = 1906;
        /// <summary>
        /// 処理結果
        ///  パス数不正
        /// </summary>
        public const short ErrPathNum = 1907;
        /// <summary>
        /// 処理結果
        ///  プログラム未登録
        /// </summary>
        public const short ErrPrgNotFound = 1908;
        /// <summary>
        /// 処理結果
        ///  プログラム名不正
        /// </summary>
        public const short ErrPrgName = 1909;
        /// <summary>
        /// 処理結果
        ///  プログラム形式不正
        /// </summary>
        public const short ErrPrgFormat = 1910;
    
        /// <summary>
        /// 処理結果
        ///  ファイル存在エラー
        /// </summary>
        public const short ErrFileExists = 1911;
        /// <summary>
        /// 処理結果
        ///  工具径補正データ不正
        /// </summary>
        public const short ErrToolData = 1912;
        /// <summary>
        /// 処理結果
        ///  情報ファイル不正
        /// </summary>
        public const short ErrInfoData = 1913;
        /// <summary>
        /// 処理結果
        ///  ファイル書込み失敗
        /// </summary>
        public const short ErrFileWrite = 1914;
        /// <summary>
        /// 処理結果
        ///  ファイル読込み失敗
        /// </summary>
        public const short ErrFileRead = 1915;
        /// <summary>
        /// 処理結果
        ///  メインプログラム削除失敗
        /// </summary>
        public const short ErrDelMainPrg = 1916;
        /// <summary>
        /// 処理結果
        ///  拡張子不正
        /// </summary>
        public const short ErrFileExt = 1917;
        /// <summary>
        /// 処理結果
        ///  NC種別不正
        /// </summary>
        public const short ErrNcType = 1918;
        /// <summary>
        /// 処理結果
        ///  工具オフセットデータ不正
        /// </summary>
        public const short ErrWOfsData = 1919;
        /// <summary>
        /// 処理結果
        ///  座標系設定データ不正
        /// </summary>
        public const short ErrGOfsData = 1920;
        /// <summary>
        /// 処理結果
        ///  単位不正
        /// </summary>
        public const short ErrUnitData = 1921;
        /// <summary>
        /// 処理結果
        ///  編集中のパス番号指定不正
        /// </summary>
        public const short ErrDwnPdNoEdt = 1922;
        /// <summary>
        /// 処理結果
        ///  Class番号不正
        /// </summary>
        public const short ErrClassNo = 1923;
        /// <summary>
        /// 処理結果
        ///  機械型式コード未登録
        /// </summary>
        public const short ErrModelCode = 1924;
        /// <summary>
        /// 処理結果
        ///  機械型式コード存在エラー
        /// </summary>
        public const short ErrModelCode2 = 1925;
        /// <summary>
        /// 処理結果
        ///  機械型式コード不一致
        /// </summary>
        public const short ErrModelCode3 = 1926;
        /// <summary>
        /// 処理結果
        ///  パス指定データ不正
        /// </summary>
        public const short ErrPdNoData = 1927;
        /// <summary>
        /// 処理結果
        ///  FANUCパス単位切換不正
        /// </summary>
        public const short ErrPdSetUnit = 1928;
        /// <summary>
        /// 処理結果
        ///  該当NCと未接続
        /// </summary>
        public const short ErrUncConn = 1929;
        /// <summary>
        /// 処理結果
        ///  NCRの書き込み保護エラー
        /// </summary>
        public const short ErrWrProt = 1929;
        /// <summary>
        /// 処理結果
        ///  指定ファイルはメインプログラムではない
        /// </summary>
        public const short ErrMainPrgName = 1930;

        /// <summary>
        /// 処理結果
        ///  未対応機能
        /// </summary>
        public const short UnSupportFunc = 1997;
        /// <summary>
        /// 処理結果
        ///  処理中断
        /// </summary>
        public const short Cancel = 1998;
        /// <summary>
        /// 処理結果
        ///  サーバサイドエラー
        /// </summary>
        public const short Error = 1999;

        /// <summary>
        /// NC自動運転モード
        ///  NC未接続
        /// </summary>
        public const short NcNoConn = -1;
        /// <summary>
        /// NC自動運転モード
        ///  MEMORY
        /// </summary>
        public const short NcInc = 0;
        /// <summary>
        /// NC自動運転モード
        ///  HANDLE
        /// </summary>
        public const short NcHnd = 1;
        /// <summary>
        /// NC自動運転モード
        ///  JOG
        /// </summary>
        public const short NcJog = 2;
        /// <summary>
        /// NC自動運転モード
        ///  MDI
        /// </summary>
        public const short NcMdi = 3;
        /// <summary>
        /// NC自動運転モード
        ///  DNC
        /// </summary>
        public const short NcDnc = 4;
        /// <summary>
        /// NC自動運転モード
        ///  TAPE
        /// </summary>
        public const short NcMem = 5;
        /// <summary>
        /// NC自動運転モード
        ///  EDIT
        /// </summary>
        public const short NcEdt = 6;
        /// <summary>
        /// NC自動運転モード
        ///  TEACH-IN
        /// </summary>
        public const short NcTch = 7;
        /// <summary>
        /// NC自動運転モード
        ///  REF
        /// </summary>
        public const short NcRef = 8;
        /// <summary>
        /// NC自動運転モード
        ///  その他
        /// </summary>
        public const short NcOther = 9;
    }
}
