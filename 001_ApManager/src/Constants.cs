namespace ApManager
{
    public class Constants
    {
        // ライセンスデータベースの接続情報
        public const string	dbServerIP		=		"127.0.0.1";
		public	const	string	dbServerPort 	=		"5432";
		public	const	string	dbUserID 		=		"postgres";
		public	const	string	dbPassword		=		"DB_PASSWORD_PLACEHOLDER";


		public	const	string	pgcatalog_name	= "postgres";			// template name
		public	const	string	setdb_name		= "msetting";				// licenseField db name


		// ライセンステーブルの名称
		public	const	string	ltable_name	 = "rcomment";				// licensefield table name

		// ライセンスのステータス
		// StatusValue
		public const int InStsValid = 1;       //　有効期限内　ＯＫ
        public const int InStsWithin = 2;       // 有効期限間近　継続利用可
        public const int InStsExpired = 3;       // 有効期限がきれた
        public const int InStsInvalid = 4;       // 無効なライセンス

        // ErrorNum
        public const int InOK = 0;	        // OK
        public const int InErrOther = -1;	// その他エラー
        public const int InErrInstID = -2;	// インストール　ＩＤ　エラー
        public const int InErrNotInit = -3;	// 初期状態（無効リード）
        public const int InErrRegAcc = -4;	// レジストリ　アクセスエラー
        public const int InErrRegVal = -5;	// レジストリ　値不正
        public const int InErrNEInstID = -6;	// インストールID　改ざん
        public const int InErrDbAcc = -7;	// データベース　アクセスエラー
        public const int InErrDbVal = -8;	// データベース　値不正
        public const int InErrDbTbl = -9;	// データベース　テーブルなし
        public const int InErrData = -10;	// データ変更
        public const int InErrInDate = -11;	// インストール日付　エラー
        public const int InErrExp = -12;	// インストールから期限切れ

    }
}
