/*
 * Creates and recognises registration passwords that tie a license ID and an application name to
 * an expiry month. CheckPassword has no expiry to compare against, so it tries candidate months
 * until the hash matches. CreateP makes the password for a given expiry code. Only the hashing
 * methods of LicCryptography are used, so no encryption type is set.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32; // レジストリアクセス用

namespace ApManager
{
    /// <summary>
    /// ライセンスチェッククラス
    /// </summary>
    class LicenseChecker
    {
        LicCryptography Cryptog;
        public LicenseChecker()
        {
            Cryptog = new LicCryptography();
        }
        /// <summary>
        /// ライセンスキー暗号化・復号化チェック
        /// </summary>
        /// <param name="ID">ライセンスＩＤ</param>
        /// <param name="Word">照合キーワード</param>
        /// <param name="Name">名称</param>
        /// <param name="Date">復号化した年月</param>
        /// <returns></returns>
        public int CheckPassword(string ID, string Word, string Name, out DateTime Date)
        {
            // DateTime.MinValue serves as the "not found" marker tested after the loop.
            DateTime TDate = DateTime.MinValue;
            Date = new DateTime(TDate.Ticks);


            // ターゲット日検索
            DateTime TgtStDate = new DateTime(2020, 6, 1);
            DateTime TgtEnDate = TgtStDate.AddYears(10);
            DateTime TodayDate = GetMaxDate();

            DateTime LicDate = TodayDate;
            // The unlimited date is tried first, then the first day of each month from June 2020
            // up to May 2030, for 121 candidates in all; passwords for any other month are never
            // recognised.
            while (LicDate.CompareTo(TgtEnDate)<0 || LicDate.CompareTo(TodayDate) == 0)
            {
                if (Cryptog.CheckPassword(ID, LicDate, Name, Word))
                {
                    Date = LicDate;
                    break;
                }

                if (LicDate.CompareTo(TodayDate) == 0)
                {
                    LicDate = TgtStDate;
                }
                else
                {                   
                    LicDate = LicDate.AddMonths(1);
                }
            }
            // Returns 1 with Date set to the matching month, or 0 with Date left at MinValue.
            if (Date.CompareTo(DateTime.MinValue) != 0)
            {
                return 1;
            }
           
            return 0;
        }
        /// <summary>
        /// キー作成
        /// </summary>
        /// <param name="ID">ライセンスＩＤ</param>
        /// <param name="Name">名称</param>
        /// <param name="Date">有効期限年月 yyyymm</param>
        /// <returns></returns>
        public string CreateP(string ID, string Name , string Date)
        {
            DateTime TgtDate;
            if (Date == "99")   // 無期限
            {
                TgtDate = GetMaxDate();
            }
            else if (Date.Length == 6)
            {
                string lstr;
                int y, m;
                lstr = Date.Remove(0, 4);

                y = Convert.ToInt16( Date.Remove(4, 2));
                m = Convert.ToInt16(lstr);
                // No range check happens here; a month outside 1 to 12 makes the DateTime
                // constructor throw.
                TgtDate = new DateTime(y,m,1);
            }
            else
            {
                return "";
            }

            return Cryptog.CreatePasswordID(ID, TgtDate,Name);
        }
        /// <summary>
        /// 無期限日ｎ取得
        /// </summary>
        /// <returns></returns>
        protected DateTime GetMaxDate()
        {
            DateTime Max = DateTime.MaxValue;
            // 31 December 9999 at midnight, the same unlimited marker that LicenseCntroller uses.
            return new DateTime(Max.Year, Max.Month, Max.Day, 0, 0, 0);
        }


      
    }
}
