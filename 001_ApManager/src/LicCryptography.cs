/*
 * Turns license fields into Base64 ciphertext and back with AES-128 in CBC mode with PKCS7
 * padding. It uses one of two fixed key and IV pairs, chosen by SetEncryptionType: 0 for the
 * registry copy, 1 for the database copy. SetEncryptionType must be called before any encrypt or
 * decrypt; until then AesPrv is null and those methods return empty strings. Dates are written as
 * a random number followed by "dd-MM-yyyy" before encryption, and ChangeStr2Date parses them back.
 * A second group of methods needs no key: they hash text with SHA-256 through CreateHashString to
 * derive license IDs, registration passwords and filler strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;
using System.Security.Cryptography;

namespace ApManager
{
    class LicCryptography
    {


        /// <summary>
        /// CreateAesProvider converts the key and IV texts with UTF-8; with 128-bit sizes, each
        /// must come out to exactly 16 bytes.
        /// </summary>
        private const string AesIVReg = "REG_IV_PLACEHLDR";
        private const string AesKeyReg = "REG_KEY_PLACEHLD";

        private const string AesIVDB = "DB_IV_PLACEHOLDR";
        private const string AesKeyDB = "DB_KEY_PLACEHOLD";
        /// <summary>
        /// Fixed texts appended before hashing in CreateLicenseID, CreatePasswordID and
        /// CreateDummyData respectively, so the same input yields a different digest in each use.
        /// </summary>
        private const string LicenseIDstr = "LICENSE_ID_SALT";
        private const string Passstr = "PASSWORD_SALT";
        private const string DummyStr = "DUMMY_SALT";
        /// <summary>
        /// Together with the numeric prefix, this gives four dash-separated parts, which is the
        /// shape ChangeStr2Date requires.
        /// </summary>
        private const string DateTimeFromSt = "dd-MM-yyyy";
        /// <summary>
        /// Random.Next(99999) gives a value from 0 to 98, 99998.
        /// </summary>
        private const int MaxDateRandom = 99999;
        private AesCryptoServiceProvider AesPrv;
        /// <summary>
        /// -1 means no provider has been made yet.
        /// </summary>
        protected int EncryptionType = -1;

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <param name="Type">AES_DBPW =1 常設もしAES_REG= 0</param>
        public void SetEncryptionType(int Type)
        {
            // Any other value is ignored, and the existing provider, if any, stays.
            if (Type == 0 || Type == 1)
            {
                EncryptionType = Type;
                CreateAesProvider();
            }
        }
        public int EncryptLicenseInfo(LicenseInfo License, out EncryptLicenseInfo EncLicense)
        {
            EncLicense = new EncryptLicenseInfo();

            EncLicense.EInstallID = EncryptString(License.InstallID);
            EncLicense.EPcID = EncryptString(License.PcID);
            EncLicense.ELicenseID = EncryptString(License.LicenseID);
            EncLicense.EInstallDate = EncryptDate(License.InstallDatetime);
            EncLicense.EExpiratonDate = EncryptDate(License.ExpiratonDatetime);
            EncLicense.ELongLicenseID = EncryptString(License.LongLicenseID);

            // Always returns 1; a null string field becomes an empty ciphertext, while dates are
            // encrypted even when they are default.
            return 1;
        }
   

        /// <summary>
        /// 日付の暗号化
        /// </summary>
        /// <param name="Date"></param>
        /// <returns></returns>
        public string EncryptDate(DateTime Date)
        {
            Random ran = new Random();
            string strDate = Date.ToString(DateTimeFromSt);
            int ii = ran.Next(MaxDateRandom);
            // 1 June 2025 with random value 123 becomes "123-01-06-2025" before encryption.
            strDate = string.Format("{0:D}-", ii) + strDate;

            return EncryptString(strDate);
        }
        /// <summary>
        /// 文字列の暗号化
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        protected string EncryptString(string text)
        {
            string EncStr = "";
            if (AesPrv == null || text == null)
            {
                return "";
            }

            // Convert string to byte array
            byte[] src = System.Text.Encoding.Unicode.GetBytes(text);

            // encode
            using (ICryptoTransform encrypt = AesPrv.CreateEncryptor())
            {
                // TransformFinalBlock applies the PKCS7 padding, so input of any length works.
                byte[] dest = encrypt.TransformFinalBlock(src, 0, src.Length);

                // Convert byte array to Base64 strings
                EncStr = Convert.ToBase64String(dest);
            }

            return EncStr;
        }


        /// <summary>
        /// LicenseInfoの暗号化領域の復号化
        /// </summary>
        /// <param name="License">OUT 復号化されたライセンスデータ</param>
        /// <param name="EncLicense">暗号化されたライセンスデータ 内部不正チェック付き</param>
        /// <returns></returns>
        public int DecryptLicenseInfo(out LicenseInfo License, EncryptLicenseInfo EncLicense)
        {
            License = new LicenseInfo();

            // インストールID復号化
            License.InstallID = DecryptString(EncLicense.EInstallID);
            // Fields are checked in this order, and the first empty result stops with 0, leaving
            // the out object partly filled.
            if (License.InstallID == "")
            {
                return 0;
            }
            // ＰＣＩＤ復号化
            License.PcID = DecryptString(EncLicense.EPcID);
            if (License.PcID == "")
            {
                return 0;
            }
            // ライセンスID復号化
            License.LicenseID = DecryptString(EncLicense.ELicenseID);
            if (License.LicenseID == "")
            {
                return 0;
            }
            // ロングライセンスID復号化
            License.LongLicenseID = DecryptString(EncLicense.ELongLicenseID);
            if (License.LongLicenseID == "")
            {
                return 0;
            }

            // インストール日付復号化
            string strDate = DecryptString(EncLicense.EInstallDate);
            DateTime date;
            // A missing date decrypts to "", splits into a single part and is rejected.
            if (ChangeStr2Date(strDate, out date) == 0)
            {
                return 0;
            }
            License.InstallDatetime = date;

            // 有効期限日付復号化
            strDate = DecryptString(EncLicense.EExpiratonDate);
            if (ChangeStr2Date(strDate, out date) == 0)
            {
                return 0;
            }
 
            License.ExpiratonDatetime = date;

            return 1;

        }
        /// <summary>
        /// 暗号化文字列の復号化
        /// </summary>
        /// <param name="text">暗号化文字列</param>
        /// <returns></returns>
        public  string DecryptString(string text)
        {
            string ret = "";
            if( AesPrv == null)
            {
                return "";
            }

            //文字列をBase64でデコードしたのちにAESで復号化する 
            try
            {
                // Null input, malformed Base64, a wrong key or bad padding all raise exceptions;
                // each ends up as an empty string, which callers treat as a failed field.
                byte[] bytes = Convert.FromBase64String(text); 
                using (ICryptoTransform decr = AesPrv.CreateDecryptor())
                { 
                    byte[] DecArry = decr.TransformFinalBlock(bytes, 0, bytes.Length);
                    ret = System.Text.Encoding.Unicode.GetString(DecArry); 
                } 
            }
            catch (Exception)
            {
                return ret;
            }
            return ret;
        }


        /// <summary>
        /// 文字列作成　
        /// 日付と名称から一意な文字列を作成
        /// </summary>
        /// <param name="ID">ライセンスＩＤ</param>
        /// <param name="Date">日付</param>
        /// <param name="Name">名称</param>
        /// <returns>12バイ文字列 エラー時は空文字列</returns>
        public string CreatePasswordID(string ID, DateTime Date ,string Name)
        {

            // Only the year and month count, so every day of a month yields the same password.
            string DateStr = Date.ToString("yyyy-MM");
            string Text = ID + Name+ Passstr + DateStr;
            string Base64Str;
            string Dig12Str;
            // Out arguments bind by position: the local named Base64Str receives
            // CreateHashString's first out value, the 12-digit string, and that is what is
            // returned.
            if (CreateHashString( Text, out Base64Str, out Dig12Str) <= 0)
            {
                return "";
            }

            return Base64Str;
        }
        /// <summary>
        /// パスワードチェック
        ///入力された暗号文字列のチェック
        /// </summary>
        /// <param name="ID">ライセンスＩＤ</param>
        /// <param name="Date">ライセンス有効期限</param>
        /// <param name="Name">名称</param>
        /// <param name="Password">入力パスワード文字列</param>
        /// <returns></returns>
        public bool CheckPassword(string ID, DateTime Date, string Name, string Password)
        {
            if (Password == "" || Password == null)
            {
                return false;
            }
            string CmpStr = CreatePasswordID(ID, Date, Name);
            if( CmpStr == "" )
            {
                return false;
            }

            // Plain string equality: the password must match the 12 digits exactly.
            if (CmpStr == Password)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// ライセンスID作成
        /// PCIDとインストールＩＤに
        /// 固定文字列をプラスしてハッシュにかける。
        /// 出てきた値をベースに 長いライセンスIDと
        /// ライセンスID（12桁) を作成
        /// </summary>
        /// <param name="Licensei"></param>
        /// <returns></returns>
        public int CreateLicenseID(ref LicenseInfo Licensei)
        {

            int Ret = Constants.InOK;

            string word = Licensei.PcID + Licensei.InstallID + LicenseIDstr;

            string Base64Str, DigStr;
            // As in CreatePasswordID, Base64Str receives the 12-digit string and DigStr receives
            // the Base64 of the full digest.
            Ret = CreateHashString(  word, out Base64Str,out DigStr);  // エラーが起きたら値は戻らない

            if( Ret <= 0){
                return 0;   // Error in CreateHashString
            }
            // The long ID is the 44-character Base64 form of the 32-byte digest.
            Licensei.LongLicenseID = DigStr;

            string Id2;
            Id2 = Base64Str.Remove(5,1);
            // The sixth character is forced to '0'; DBLicenseInfo.CreateLicenseID later advances
            // this digit to make a new ID.
            Id2 = Id2.Insert(5, "0"); // ライセンスID作成
            Licensei.LicenseID = Id2;

            return Ret;
        }


        /// <summary>
        /// データベース不正チェック用文字列作成
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public string CreateDummyData(string Text)
        {
            string ret="";
            string text2 = Text + DummyStr;
            string Base64Str;

            // The second out argument receives the Base64 digest, so filler is 44 characters long
            // and the 12-digit output is discarded.
            CreateHashString(text2, out Base64Str, out ret);
            return ret;
        }


        /// <summary>
        /// 文字列から日付変更
        /// </summary>
        /// <param name="Text">日付文字列</param>
        /// <param name="Date">OUT　日付</param>
        /// <returns></returns>
        protected int ChangeStr2Date(string Text, out DateTime Date)
        {
            Date = new DateTime();
            // Expects "prefix-dd-MM-yyyy", with the parts taken as day [1], month [2] and year
            // [3].
            string[] s = Text.Split('-');
            if( s.Length != 4)
            {
                return 0;
            }

            // Non-numeric parts make int.Parse throw, and that exception is not caught in this
            // method.
            int year = int.Parse(s[3]);
            if (year < 0 || year > 9999)
            {
                return 0;
            }
            int months = int.Parse(s[2]);
            if (months < 1 || months > 12)
            {
                return 0;
            }
            int day = int.Parse(s[1]);
            if (day < 1 || day > 31)
            {
                return 0;
            }

            try
            {
                // The range checks let through dates such as 31 February or year 0; the
                // constructor rejects those, and the catch returns 0.
                Date = new DateTime(year, months, day);
            }
            catch (Exception)
            {
                return 0;
            }
            
                return 1;
        }

        /// <summary>
        /// AESプロバイダー作成
        /// </summary>
        protected void CreateAesProvider()
        {
            string Iv,Key;
            // Any type other than 0 uses the database pair.
            if ( EncryptionType == 0)
            {
                Iv = AesIVReg;
                Key = AesKeyReg;
            }
            else
            {
                Iv = AesIVDB;
                Key = AesKeyDB;
            }

            //暗号化関連の初期化
            AesPrv = new AesCryptoServiceProvider(); 
            AesPrv.BlockSize = 128;							// ブロックサイズ　128桁
            AesPrv.KeySize = 128; 							// キーサイズ　128桁 
            AesPrv.IV = Encoding.UTF8.GetBytes(Iv);	// 初期化ベクトル 16 bytes 
            AesPrv.Key = Encoding.UTF8.GetBytes(Key);	// 暗号鍵 16 bytes 
            AesPrv.Mode = CipherMode.CBC;					// 暗号利用モード　CBC 
            AesPrv.Padding = PaddingMode.PKCS7;			// 詰め物の利用方法　パディングモード
        }
        /// <summary>
        /// ハッシュコードを作成
        /// </summary>
        /// <param name="Text">文字列</param>
        /// <param name="Dig12str"></param>
        /// <param name="Base64str"></param>
        /// <returns></returns>
        protected int CreateHashString( string Text,out string Dig12str, out string Base64str)
        {
            Dig12str = "";
            Base64str = "";

            //生成するハッシュのbit数は 256bit
            byte[] lmBuffer = System.Text.Encoding.UTF8.GetBytes(Text);
            SHA256CryptoServiceProvider hashSHA256 = new SHA256CryptoServiceProvider();
            byte[] hashvalue = hashSHA256.ComputeHash(lmBuffer);
            hashSHA256.Clear();

            // byte配列をBace64にする
            Base64str = Convert.ToBase64String(hashvalue);


            System.Text.StringBuilder hash = new System.Text.StringBuilder();
            System.Text.StringBuilder hash2 = new System.Text.StringBuilder();

            if (hashvalue.Length < 16)
            {
                return 0;
            }
            // ハッシュ値の１バイト単位で文字列変換する
            foreach (byte tmp in hashvalue)
            {
                // Each byte is written twice: as two hex digits and as four decimal digits, so
                // 0xAB gives "AB" and "0171". The decimal text is 128 characters long for 32
                // bytes.
                hash.Append(tmp.ToString("X2"));
                hash2.Append(tmp.ToString("D4"));
            }
            string lmChr = hash.ToString();
            hash.Clear();

            string lmshr = hash2.ToString();
            hash2.Clear();
            
            int Start = 2;
            int Step = 2;

            // 12文字の抽出
            for (int i = Start; i < Start + 12; i++)
            {
                hash.Append(lmChr[i * Step]);
                // Index i*4-1, for i from 2 to 13, is the last decimal digit of bytes 1 to 12, so
                // 0xAB in byte 1 contributes '1'; the result is always 12 digits.
                hash2.Append(lmshr[i * Step * 2 - 1]);
            }
            string ringo = hash.ToString();
            string nringo = hash2.ToString();

            // Only the decimal digits go out here; Base64str carries the full digest.
            Dig12str = nringo;

            return 1;
        }
    }
}
