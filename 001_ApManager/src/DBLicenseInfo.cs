/*
 * Keeps an encrypted copy of one license record in a PostgreSQL table, one row per slot number in
 * _id, with the ciphertext in _value1, and caches the decrypted record in the License field.
 * GetLicenseInfo loads that cache lazily, first making sure the table exists and creating it when
 * it is absent. GetExpDate, SetExpDate and CreateLicenseID then read or change the cached copy.
 * Writes go through SetVal2Db as per-slot upserts, each on its own connection and transaction. All
 * values pass through a LicCryptography set to encryption type 1, and slots without a field
 * receive hash-derived filler so that every slot holds data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management; // ベースボードシリアル取得用

using Npgsql;

namespace ApManager
{
    /// <summary>
    /// データベースアクセス
    /// Npgsqlライブラリを使用
    /// </summary>
    class DBLicenseInfo
    {
        /// <summary>
        /// _id holds the slot number and _value1 the encrypted text; SqlCmdMakeLTable creates the
        /// matching columns.
        /// </summary>
        private const string ColSno = "_sno";
        private const string ColId = "_id";
        private const string ColVal1 = "_value1";
        private const string ColVal2 = "_value2";
        private const string ColRsv1 = "_reserve1";
        private const string ColRsv2 = "_reserve2";
        private const string ColRsv3 = "_reserve3";
        private const string ColValName = "_value{0}";

        /// <summary>
        /// Slot numbers stored in _id: six of them carry license fields, while slots 5, 6 and 9
        /// only ever receive filler.
        /// </summary>
        private const int DbLicID = 1;
        private const int DbExpDate = 2;
        private const int DbPcId = 3;
        private const int DbInstID = 4;
        private const int DbDumy1 = 5;
        private const int DbDumy2 = 6;
        private const int DbLnLicId = 7;
        private const int DbInstDate = 8;
        private const int DbDumy3 = 9;
        /// <summary>
        /// Last slot number, used as the inclusive upper bound of the write loop in SetLicenseInfo.
        /// </summary>
        private const int DbDataSize = 9;

        private const string ConnectionStr = "Server=" + Constants.dbServerIP + ";Port=" + Constants.dbServerPort + ";User Id=" + Constants.dbUserID + ";Password=" + Constants.dbPassword + ";Database=" + Constants.setdb_name;

        LicCryptography Cryptog;

        /// <summary>
        /// Set to true after a complete, valid read of the table, and to false when the table has
        /// just been created.
        /// </summary>
        private bool initData;
        public bool InitData
        {
            get
            {
                return initData;
            }

            protected set
            {
                initData = value;
            }
        }
        /// <summary>
        /// Starts empty, so the first GetLicenseInfo goes to the database; after that it is the
        /// copy every other method works on.
        /// </summary>
        private LicenseInfo License = new LicenseInfo();
        /// <summary>
        /// データベースアクセス用クラス
        /// </summary>
        public DBLicenseInfo()
        {
            Cryptog = new LicCryptography();
            // Type 1 selects the database key and IV pair, so these values can only be read back
            // by a LicCryptography set to the same type.
            Cryptog.SetEncryptionType(1);
        }
        /// <summary>
        /// 登録されたライセンス情報を取得
        /// </summary>
        /// <param name="LicenseInf">Out ライセンス情報</param>
        /// <returns>1:OK 0:テーブル新規作成 -n:ERROR</returns>
        public int GetLicenseInfo(out LicenseInfo LicenseInf)
        {
            // The out value is assigned before any early return, so callers always get an object,
            // though it may be empty.
            LicenseInf = License;
            // An empty or null InstallID marks the cache as not loaded; once it is loaded, later
            // calls return InStsValid without querying again.
            if ((License.InstallID == "") || (License.InstallID == null))   // 初めてのアクセスの場合
            {
                bool AlreadyExist;
                int lret;
                if (!CheckSettingDataLTable(out AlreadyExist))
                {
                    return Constants.InErrDbAcc;
                }

                if (!AlreadyExist)
                {
                    // Zero tells the caller that the table was just created and holds no record
                    // yet.
                    return 0;
                }

                // ReadDbInfo gives InStsValid, 0 when the table has no rows, or a negative error.
                // Only a full valid read marks the data as initialised; 0 leaves the cache empty,
                // so the next call reads again.
                lret = ReadDbInfo();
                if (lret == Constants.InStsValid)
                {
                    InitData = true;
                }
                // Reassigned because a successful read replaces License with a new object.
                LicenseInf = License;

                return (lret);
            }

            return Constants.InStsValid;
        }
        /// <summary>
        /// データベース初期化
        /// </summary>
        /// <param name="Linfo"></param>
        /// <returns></returns>
        public int SetInitLicenseInfo(LicenseInfo Linfo)
        {
            return SetLicenseInfo(Linfo, true);
        }
        /// <summary>
        /// ライセンス情報をデータベースに書き込む
        /// </summary>
        /// <param name="Linfo">ライセンス情報</param>
        /// <param name="Dummy">未使用領域にダミーを入れるかどうか</param>
        /// <returns></returns>
        public int SetLicenseInfo(LicenseInfo Linfo, bool Dummy)
        {
            // The caller's object becomes the cache itself, so later changes made through either
            // reference are shared.
            License = Linfo;

            EncryptLicenseInfo EncLicense;
            if (Cryptog.EncryptLicenseInfo(License, out EncLicense) < 0)
            {
                return 0;
            }

            // A fresh random base on each write makes the filler text differ from one write to the
            // next.
            Random ran = new Random();
            int ii = ran.Next();

            for (int i = DbLicID; i <= DbDataSize; i++)
            {
                string value = "";
                // The filler seed is the decimal text of the random base plus the slot number; for
                // example, 1000 + 5 gives "1005".
                string ValueName = string.Format("{0}", ii + i);
                switch (i)
                {
                    case DbPcId: value = EncLicense.EPcID; break;
                    case DbInstID: value = EncLicense.EInstallID; break;
                    case DbInstDate: value = EncLicense.EInstallDate; break;
                    case DbExpDate: value = EncLicense.EExpiratonDate; break;

                    case DbLicID: value = EncLicense.ELicenseID; break;
                    case DbLnLicId: value = EncLicense.ELongLicenseID; break;
                    default:
                        // CreateDummyData returns the Base64 text of a SHA-256 digest of the seed.
                        value = Cryptog.CreateDummyData(ValueName);
                        break;
                }
                // An empty value, which EncryptString returns for a null field, is not written, so
                // the row from an earlier write stays in place.
                if (value != "")
                {
                    // Each slot is committed separately, so a failure partway through leaves the
                    // earlier slots already updated.
                    SetVal2Db(i, value);
                }
            }
            return (Constants.InStsValid);
        }
        /// <summary>
        /// 情報データベースの読み込み
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        protected int ReadDbInfo(int Id = 0)
        {
            // With Id 0, every row is read and the whole record is rebuilt; a nonzero Id restricts
            // the query to that slot and updates only the matching field.
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                using (NpgsqlConnection cnn = new NpgsqlConnection(ConnectionStr))
                {
                    try
                    {

                        cnn.Open();
                        // The table name comes from Constants.ltable_name, which must match the
                        // literal name used in SqlCmdMakeLTable.
                        string cmdstr = string.Format("select *  from {0} " , Constants.ltable_name);
                        if( Id != 0)
                        {
                            cmdstr += string.Format("where {0} = {1:d}",ColId,Id);
                        }
                        cmd.CommandText = cmdstr;
                        cmd.Connection = cnn;
                        NpgsqlDataReader rdr = cmd.ExecuteReader();

                        if (rdr.HasRows)
                        {
                            EncryptLicenseInfo EncLicense = new EncryptLicenseInfo();
                            string Value = "";
                            int lid =0 ;
                            // Bit mask of the slots seen: bits 0x01 to 0x20 stand for slots 1, 2,
                            // 3, 4, 7 and 8; filler slots fall through the switch and set nothing.
                            uint ret = 0;
                            while (rdr.Read())
                            {

                               // A _id value that does not fit Convert.ToInt16 raises an
                               // exception, which ends in the InErrDbAcc branch.
                               lid = Convert.ToInt16(rdr[ColId]);
                               Value = Convert.ToString(rdr[ColVal1]);
                                switch (lid)
                                {

                                    case DbLicID:
                                        EncLicense.ELicenseID = Value;
                                        ret |= 0x00001;
                                        break;
                                    case DbExpDate:
                                        EncLicense.EExpiratonDate = Value;
                                        ret |= 0x00002;
                                        break;

                                    case DbPcId:
                                        EncLicense.EPcID = Value;
                                        ret |= 0x00004;
                                        break;
                                    case DbInstID:
                                        EncLicense.EInstallID = Value;
                                        ret |= 0x00008;
                                        break;

                                    case DbLnLicId:
                                        EncLicense.ELongLicenseID = Value;
                                        ret |= 0x00010;
                                        break;
                                    case DbInstDate:
                                        EncLicense.EInstallDate = Value;
                                        ret |= 0x00020;
                                        break;
                                }
                            }
                            LicenseInfo lLInfo;
                            // Every field must decrypt to non-empty text and both dates must
                            // parse; otherwise the database copy counts as corrupt.
                            if( Cryptog.DecryptLicenseInfo(out lLInfo, EncLicense) <= 0)
                            {
                                return Constants.InErrDbVal;   // データベース異常
                            }

                            if (Id == 0)
                            {
                                // All six bits must be present (0x3f); a table missing only the
                                // install-date row gives 0x1f and is rejected.
                                if (ret != 0x3f)
                                {
                                    return Constants.InErrDbVal;   // 読めなかった項目があったらエラー(古いデータ)
                                }
                                // The cache is replaced only after a complete, decryptable read.
                                License = lLInfo;
                            }
                            else
                            {
                                // A single-slot read fails when no field slot was seen or when the
                                // last value read was empty.
                                if (ret == 0 || Value == "")
                                {
                                    return Constants.InErrDbVal;   // エラー空データ
                                }
                                switch (Id)
                                {
                                    case DbLicID: License.LicenseID = lLInfo.LicenseID; break;
                                    case DbExpDate: License.ExpiratonDatetime = lLInfo.ExpiratonDatetime; break;
                                    case DbPcId: License.PcID = lLInfo.PcID; break;
                                    case DbInstID: License.InstallID = lLInfo.InstallID; break;
                                    case DbLnLicId: License.LongLicenseID = lLInfo.LongLicenseID; break;
                                    case DbInstDate: License.InstallDatetime = lLInfo.InstallDatetime; break;

                                }

                            }

                        }
                        else
                        {
                            rdr.Close();
                             
                            // An existing but empty table reports 0, the same result as a newly
                            // created one.
                            return 0;   // データ無し
                        }

                        rdr.Close();
                    }
                    catch (Exception )
                    {
                        // Any exception, whether from connecting, from the query or from
                        // converting a column, is reported as an access error; the using blocks
                        // still close the connection.
                        return Constants.InErrDbAcc;   // データベース接続失敗
                    }
                }
            }
            return Constants.InStsValid;
        }
        /// <summary>
        /// ライセンスデータベースの存在チェック
        /// </summary>
        /// <param name="alreadyExist">OUT　ライセンスデータベースの有無</param>
        /// <returns></returns>
        public bool CheckSettingDataLTable(out bool alreadyExist)
        {
            bool bret = true;
            alreadyExist = true;
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                using (NpgsqlConnection cnn = new NpgsqlConnection(ConnectionStr))
                {
                    try
                    {

                        cnn.Open();
                        cmd.Connection = cnn;
                        // Counts ordinary tables (relkind 'r') with the license table name in
                        // pg_class; no schema is checked, so a table of that name in any schema
                        // counts.
                        cmd.CommandText = "select count(*) from pg_class where relkind='r' and relname='" + Constants.ltable_name + "'";
                        int iRet = Convert.ToInt32(cmd.ExecuteScalar());
                        if (iRet == 0)
                        {
                            alreadyExist = false;
                            // The table is created at once, so later writes need no separate setup
                            // step.
                            cmd.CommandText = SqlCmdMakeLTable();
                            cmd.ExecuteNonQuery();
                            InitData = false;
                        }
                    }
                    catch (Exception )
                    {
                        // Any failure returns false; alreadyExist may still be true at that point,
                        // so callers must test the return value first.
                        return false;
                    }
                }
            }
            return bret;
        }

        /// <summary>
        /// ライセンス日付情報取得
        /// </summary>
        /// <param name="ExpDate">有効期限日付　未取得時は最小値が入ります</param>
        /// <param name="InstDate">インストール日付　未取得時は最小値が入ります</param>
        /// <returns>InStsValid(データ取得成功）</returns>
        public int GetExpDate(out DateTime ExpDate, out DateTime InstDate)
        {
            // A default date (Ticks 0) in either field means the cache was never loaded; both out
            // values then come back as default dates, with result 0.
            if (License.ExpiratonDatetime.Ticks != 0 && License.InstallDatetime.Ticks != 0)
            {
                ExpDate = License.ExpiratonDatetime;
                InstDate = License.InstallDatetime;
            }
            else
            {
                ExpDate = new DateTime();
                InstDate = new DateTime();
                return 0;      // Err
            }

            return Constants.InStsValid;
        }

        /// <summary>
        /// ライセンス日付情報を設定
        /// </summary>
        /// <param name="ExpDate">ライセンス日付情報</param>
        /// <returns></returns>
        public int SetExpDate(DateTime ExpDate)
        {
            // The cache changes even if the database write below fails.
            License.ExpiratonDatetime = ExpDate;
            string EncStr;
            // EncryptDate adds a random prefix, so the same date produces different ciphertext on
            // each call.
            EncStr = Cryptog.EncryptDate(ExpDate);
            // Returns InStsValid when the upsert committed, and 0 otherwise.
            return SetVal2Db( DbExpDate, EncStr);
        }

        /// <summary>
        /// ライセンスID更新
        /// 保持しているライセンスIDの6桁目を1つ進める
        /// </summary>
        /// <param name="Id">OUT 新しいライセンスID</param>
        /// <param name="Lid">OUT ロングライセンスID</param>
        /// <returns></returns>
        public int CreateLicenseID( out string Id,out string Lid)
        {

            Id = "";
            // The long ID is returned unchanged; only the short ID gets a new digit.
            Lid = License.LongLicenseID;

            if (License.LicenseID == null)
            {
                return 0;
            }
            if (License.LicenseID.Length == 12)
            {
                // The sixth character must be a digit, otherwise Convert.ToInt32 throws. It cycles
                // from 1 to 9, so "ABCDE0xxxxxx" becomes "ABCDE1xxxxxx", and a 9 wraps to 1, never
                // back to 0.
                int LicNum = System.Convert.ToInt32(License.LicenseID[5].ToString());
                LicNum++;
                if (LicNum > 9)
                {
                    LicNum = 1;
                }
                string Id2 = LicNum.ToString();
                string Id3 = License.LicenseID.Remove(5, 1);
                Id3 = Id3.Insert(5, Id2);
                // Only the cache is changed; nothing here writes the new ID to the database.
                License.LicenseID = Id3;
                Id = Id3;
            }
            else {
                return 0;
            }

            return Constants.InStsValid;
        }

        /// <summary>
        /// ライセンスデータベースに情報を書き込む
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected int SetVal2Db( int Id , string value)
        {
            //SQLクエリを作成
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                using (NpgsqlConnection cnn = new NpgsqlConnection(ConnectionStr))
                {
                    // An upsert keyed on _id: a new slot is inserted, and an existing one has its
                    // _value1 replaced. Table and column names are formatted into the text, while
                    // the values travel as parameters.
                    string Sql = String.Format("insert into {0} ( {1}, {2}) values (@id, @value) ON CONFLICT ({1}) DO UPDATE SET {2} = @value", Constants.ltable_name, ColId, ColVal1);

                    try
                    {
                        cnn.Open();
                        NpgsqlTransaction tran = cnn.BeginTransaction();
                        try
                        {
                            cmd.CommandText = Sql;
                            cmd.Connection = cnn;
                            cmd.Parameters.AddWithValue("@id", Id);
                            cmd.Parameters.AddWithValue("@value", value);
                            cmd.ExecuteNonQuery();
                            tran.Commit();
                        }
                        catch (Exception ) // 例外発生を受け取り
                        {
                            // The transaction is rolled back and 0 is returned, leaving the
                            // previous value of this slot in place.
                            tran.Rollback();   // エラー時はロールバック
                            return 0;   
                        }
                    }
                    catch (Exception )
                    {
                        // A connection failure also gives 0, so callers cannot tell it apart from
                        // a failed statement.
                        return 0;  // データベース接続失敗
                    }
                }
            }

            return Constants.InStsValid;
        }

        /// <summary>
        /// ライセンスDBテーブルを作る
        /// </summary>
        /// <returns></returns>
        private string SqlCmdMakeLTable()
        {
            // The ON CONFLICT clause in SetVal2Db depends on the primary key on _id.
            return "create table rcomment (_id smallint not null PRIMARY KEY, _value1 text,_value2 text,_reserve1 text,_reserve2 text,_reserve3 text)";
        }


    }
}
