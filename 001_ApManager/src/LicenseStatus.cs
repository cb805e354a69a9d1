/*
 * Turns a numeric license state, plus an optional error number, into display text and a color.
 * SetStatus is the only method that writes the message text, its unprefixed form and the color.
 * Callers set ExpDate first, because states 2 and 3 print it. They then read Message,
 * GetFormStatusMessage or MesColor.
 */
using System;
using System.Linq;
using System.Text;

namespace ApManager
{
    public class LicenseStatus
    {
        /// <summary>
        /// ライセンス状態メッセージ
        /// </summary>
        public string Message { get; set; } = "";

        /// <summary>
        /// ライセンス状態メッセージ(メイン画面表示用)
        /// </summary>
        /// <returns></returns>
        public string GetFormStatusMessage()
        {
            // Uses the unprefixed text, so before any SetStatus call this returns only the form
            // prefix.
            return LicStatusMessage.form_license + SingleMessage;
        }

        /// <summary>
        /// ライセンス状態数値
        /// </summary>
        public int StatusNumber { get => stausNum; protected set => stausNum = value; }

        /// <summary>
        /// エラー番号
        /// </summary>
        public int ErrorNum { get; set; } = 0;
        
        /// <summary>
        /// メッセージ表示色
        /// </summary>
        public System.Drawing.Color MesColor { get => mesColor; protected set => mesColor = value; }
        
        /// <summary>
        /// 満了日
        /// </summary>
        public DateTime ExpDate { get; set; }

        /// <summary>
        /// ライセンス状態メッセージ
        /// </summary>
        public void SetStatus(int Number, int Error = 0)
        {
            StatusNumber = Number;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            ErrorNum = Error;
            // State 1 leaves the color untouched, so it stays black on a new object but keeps
            // whatever color an earlier call set.
            if (Number == 1)
            {
                sb.Append(LicStatusMessage.status_valid);
            }
            else if (Number == 2
                || Number == 3)
            {
                // If ExpDate was never set, this prints DateTime.MinValue in the configured
                // format.
                string ds = ExpDate.ToString(LicStatusMessage.dateformat);
                if (Number == 2)
                {
                    sb.Append(LicStatusMessage.status_ok);
                    mesColor = System.Drawing.Color.Orange;
                }
                else if (Number == 3)
                {
                    sb.Append(LicStatusMessage.status_exp);
                    mesColor = System.Drawing.Color.Red;
                }
                sb.Append(ds);
            }
            else
            {
                // Every number other than 1, 2 or 3, including 0 and negatives, lands here and
                // turns red.
                sb.Append(LicStatusMessage.status_invalid);
                if (Error != 0)
                {
                    // Errors are passed as negatives and shown positive: Error -2 appends "No.2",
                    // then a space and the install-failure text.
                    sb.AppendFormat("No.{0}", -Error);
                }
                if (Error == -2)
                {
                    sb.Append(" ");
                    sb.Append(LicStatusMessage.install_fail);
                }
                MesColor = System.Drawing.Color.Red;
            }
            // Saved before the prefix is inserted, so SingleMessage lacks the license prefix and
            // Message carries it.
            SingleMessage = sb.ToString();
            sb.Insert(0, LicStatusMessage.license);
            Message = sb.ToString();
        }

        /// <summary>
        /// ライセンス状態数値
        /// </summary>
        private int stausNum = 1;

        /// <summary>
        /// 表示色
        /// </summary>
        private System.Drawing.Color mesColor = System.Drawing.Color.Black;

        /// <summary>
        /// ライセンス状態メッセージ
        /// </summary>
        private string SingleMessage { get; set; } = "";
    }
}
