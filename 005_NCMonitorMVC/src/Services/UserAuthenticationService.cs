/*
 * Checks logins against a user list read from App_Data/UserDictionary.txt, whose Shift-JIS lines
 * hold ID,password pairs. It checks login cookies by decrypting a forms-authentication ticket and
 * looking up the ticket name in the same list. The list is reread into DicUsers on every check, so
 * changes to the file take effect on the next request. Login records of time and user ID go to a
 * log file whose path is the first line of App_Data/LoginLogPath.txt.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using NCMonitorMVC.Models;
using NCMonitorMVC.ViewModels;

using System.IO;
using System.Text;

namespace NCMonitorMVC.Services
{
    public class UserAuthenticationService
    {
        /// <summary>
        /// Both paths are resolved through the current HTTP context when the service is
        /// constructed, so an instance needs a running request.
        /// </summary>
        private string UserDicFilePath = System.Web.HttpContext.Current.Server.MapPath("~/App_Data/UserDictionary.txt");
        private string UserLogFilePath = System.Web.HttpContext.Current.Server.MapPath("~/App_Data/LoginLogPath.txt");
        private Dictionary<string, string> DicUsers;

        public int IsUserCheck()
        {
            return IsUserInfo();
        }
        public int CheckCookieUser(string Value)
        {
            // A missing cookie value counts as not logged in (0).
            if( Value == null )
            {
                return 0;
            }
            // The value is the login ticket that Login encrypted. It holds the user ID, who must
            // still be in the user dictionary.
            FormsAuthenticationTicket Ticket;
            try
            {
                // A malformed value makes Decrypt throw, which is treated the same as a failed
                // check.
                Ticket = FormsAuthentication.Decrypt(Value);
            }
            catch (Exception)
            {
                return 0;
            }
            if (Ticket == null || Ticket.Expired || ReadUserDictionary() <= 0)
            {
                return 0;
            }

            return DicUsers.ContainsKey(Ticket.Name) ? 1 : 0;
        }

        public int CheckUserInfo(LoginInfo Login)
        {
            if (Login.ID == null || Login.PassWord == null)
            {
                return 0;
            }
            if (ReadUserDictionary() <= 0)
            {
                return 0;
            }

            if (DicUsers == null)
            {
                return 0;
            }

            string Password;

            // Returns 1 only for a known ID whose stored text equals the entered password exactly,
            // using ordinal, case-sensitive comparison.
            if (DicUsers.TryGetValue(Login.ID, out Password))
            {
                if (Password == Login.PassWord)
                {
                    return 1;
                }
            }
            return 0;
        }

        protected int IsUserInfo()
        {
            if (File.Exists(UserDicFilePath))
            {
                return 1;
            }

            return 0;
        }

        protected int ReadUserDictionary()
        {
            // The dictionary is rebuilt from scratch on each read. Lines without exactly one comma
            // are skipped, and a repeated ID keeps the value from its last line.
            DicUsers = new Dictionary<string, string>();

            using (System.IO.StreamReader fs = new System.IO.StreamReader(UserDicFilePath, System.Text.Encoding.GetEncoding("shift-jis")))
            {
                while (fs.EndOfStream == false)
                {
                    string[] str = fs.ReadLine().Split(',');
                    if (str.Length == 2)
                    {
                        DicUsers[str[0]] = str[1];
                    }
                }
            }
            return 1;
        }

        protected void SaveLoginLog(LoginInfo Login)
        {
            //ログファイルパス
            string LogPath = "";
            // Only the first line of the path file is used; a missing file or an empty first line
            // turns logging off.
            if (File.Exists(UserLogFilePath))
            {
                string[] PathStrs = File.ReadAllLines(UserLogFilePath);
                if (PathStrs.Length >= 1)
                {
                    LogPath = PathStrs[0];
                }
            }
            if (LogPath == "")
            {
                return;
            }

            //書き込みデータ
            string WriteLog = System.DateTime.Now.ToString() + "," + Login.ID;
            //ログリード
            string[] WriredDate = null;
            int foot = 0;

            if (LogPath != "")
            {
                //既存ログ
                WriredDate = System.IO.File.Exists(LogPath) ? System.IO.File.ReadAllLines(LogPath) : new string[0];
                foot = WriredDate.Length;
                int head = 0;
                // Once the log has more than 1000 lines, its oldest line is dropped on each write,
                // so a 1001-line log stays at 1001 lines.
                if (foot > 1000)
                {
                    head = 1;
                }
                try
                {
                    // The whole file is rewritten rather than appended to, and exceptions while
                    // writing are swallowed.
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(LogPath, false, System.Text.Encoding.GetEncoding("shift-jis"));

                    for (int i = head; i < foot; i++)
                    {
                        sw.WriteLine(WriredDate[i]);
                    }
                    sw.WriteLine(WriteLog);
                    sw.Close();
                }
                catch
                {

                }
            }

        }
    }
}
